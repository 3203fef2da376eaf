/*
 * Shows one delivery unit's details, built from either a unit object or a scanned code, and passes
 * setup and item taps to the view model held in the binding context.
 */
using lanbeVia.Common;
using BRATEDOR.Stockyard.Common.Data;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace lanbeVia.DeliveryUnit
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DeliveryUnitDetailsPage : BaseContentPage, IDeliveryUnitDetailsPage, ISessionViewModelPage
    {
        #region instance methods

        public DeliveryUnitDetailsPage(IDeliveryUnit deliveryUnit)
        {
            // Runs before Initialize, which acts on whatever BindingContext holds once the XAML is
            // loaded.
            InitializeComponent();

            DeliveryUnitDetailsViewModel.Initialize(this, deliveryUnit);
        }

        public DeliveryUnitDetailsPage(string scancode)
        {
            InitializeComponent();

            DeliveryUnitDetailsViewModel.Initialize(this, scancode);
        }

        #endregion instance methods

        #region properties

        private DeliveryUnitDetailsViewModel DeliveryUnitDetailsViewModel
        {
            get
            {
                // The as cast yields null when the binding context is unset or of another type.
                return BindingContext as DeliveryUnitDetailsViewModel;
            }
        }

        /// <summary>
        /// Gives the view model the page's own navigation stack through the interface.
        /// </summary>
        INavigation ISessionViewModelPage.Navigation
        {
            get
            {
                return base.Navigation;
            }
        }

        #endregion properties

        #region events

        private void _deliveryUnitItemList_ItemTapped(object sender, Xamarin.Forms.ItemTappedEventArgs e)
        {
            // A tapped item that isn't an IDeliveryUnitItem reaches the view model as null.
            DeliveryUnitDetailsViewModel.CommandOnItemTap(e.Item as IDeliveryUnitItem);
        }

        #endregion events

    }
}
