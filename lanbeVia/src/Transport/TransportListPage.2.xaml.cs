using BRATEDOR.Stockyard.Common.Data;
using System;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using lanbeVia.Common;
using lanbeVia.Converter;
using lanbeVia.Controls;

namespace lanbeVia.Transport
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TransportListPage : BaseContentPage, ITransportListPage, ISessionViewModelPage
    {
        public TransportListPage()
        {
            InitializeComponent();
        }

        /// <summary>
        /// SelectionMode is None, so each tap raises this handler. The tapped row is a transport
        /// detail, so the Transport it holds is selected.
        /// </summary>
        async void _transportList_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            ((TransportListViewModel)BindingContext).SelectedTransport = (e.Item as IStoreCommissTransport)?.Transport as BRATEDOR.Stockyard.Common.Data.Transport;

            if (((TransportListViewModel)BindingContext).HasSelectedTransport)
            {
                // Saving runs off the UI thread; awaiting it keeps failures inside this async void
                // handler.
                await Task.Run(() => ((TransportListViewModel)BindingContext).SaveUserSettings());
            }
        }
    }
}
