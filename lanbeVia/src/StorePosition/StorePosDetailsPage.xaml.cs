/*
 * Shows one store position by building the page's components and then handing the page itself and
 * the position to the view model it reads from its binding context.
 */
using lanbeVia.Common;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace lanbeVia.StorePosition
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class StorePosDetailsPage : BaseContentPage, IStorePosDetailsPage
    {
        /// <inheritdoc cref="ISessionViewModelPage.Navigation"/>
        INavigation ISessionViewModelPage.Navigation => Navigation;

        /// <summary>
        /// Yields null when the binding context is unset or of another type.
        /// </summary>
        private StorePosDetailsViewModel StorePosDetailsViewModel => BindingContext as StorePosDetailsViewModel;

        public StorePosDetailsPage(BRATEDOR.Stockyard.Common.Data.IStorePositionWithPackages storePos)
        {
            InitializeComponent();

            // Must follow InitializeComponent; if no StorePosDetailsViewModel is bound by then,
            // this call throws a NullReferenceException.
            StorePosDetailsViewModel.Initialize(this, storePos);
        }

        private void _storePosItemList_ItemTapped(object sender, ItemTappedEventArgs e)
        {
        }
    }
}
