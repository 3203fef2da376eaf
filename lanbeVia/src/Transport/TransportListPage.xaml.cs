/*
 * Code-behind for a transport list page that passes itself, and optionally a delivery unit, to the
 * view model in its BindingContext, then forwards item taps to it.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using lanbeVia.Common;
using BRATEDOR.Stockyard.Common.Data;

namespace lanbeVia.Transport
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TransportListPage : BaseContentPage, ITransportListPage, ISessionViewModelPage
    {
        /// <summary>
        /// Standard constructor, the InitializeComponent() is required for Xaml Controls. Is the BackEnd for the View
        /// </summary>
        public TransportListPage()
        {
            InitializeComponent();

            TransportListViewModel.Initialize(this);
        }

        public TransportListPage(IDeliveryUnit deliveryUnit)
        {
            InitializeComponent();

            TransportListViewModel.Initialize(this, deliveryUnit);
        }

        private TransportListViewModel TransportListViewModel
        {
            // The as-cast yields null when BindingContext is not a TransportListViewModel, so the
            // constructors' Initialize calls would then throw.
            get { return BindingContext as TransportListViewModel; }
        }

        private void _transportList_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            // A tapped item that is not an IStoreCommissTransportDetail reaches the command as
            // null.
            TransportListViewModel.CommandOnItemTap(e.Item as IStoreCommissTransportDetail);
        }
    }
}
