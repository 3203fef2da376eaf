/*
 * Sets up a rebooking page around a scan input. The constructor links the view model to this page,
 * limits the scanner to article and store-position ID types, and seeds it with the given scancode.
 * Scanning is active only while the page is shown, and each finished scan goes to the view model,
 * which reaches alerts and navigation through the page's interfaces.
 */
using lanbeVia.Common;
using lanbeVia.ScanInput;
using static BRATEDOR.Barcode.Definitions.ElectronicId;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace lanbeVia.Rebook
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RebookPage : BaseContentPage, IRebookPage, ISessionViewModelPage
    {
        public RebookPage(Type? type, string scancode, bool? keepCarrier = null)
        {
            InitializeComponent();

            RebookViewModel.Initialize(this, keepCarrier);
            // Union merges both type sets without duplicates, so one scan field accepts either an
            // article or a store position.
            _scanInput.SetValidTypes(RebookViewModel.GetValidArticleElectronicIdTypes().Union(RebookViewModel.GetValidStorePositionElectronicIdTypes()), false);
            RebookViewModel.InitializeInput(type, scancode, _scanInput.IsScanEnabled);
            _scanInput.SetInitBarcode(scancode);
        }

        /// <summary>
        /// This is null unless the BindingContext is a RebookViewModel, and every use below
        /// dereferences it directly.
        /// </summary>
        private RebookViewModel RebookViewModel => BindingContext as RebookViewModel;

        protected override void OnAppearing()
        {
            base.OnAppearing();
            _scanInput.ActivateScanner();
        }

       protected override void OnDisappearing()
        {
            base.OnDisappearing();
            // Mirrors the activation in OnAppearing, so the scanner stays off while another page
            // covers this one.
            _scanInput.DeactivateScanner();
        }

        private void _scanInput_ScancodeInputDone(object sender, ScanInputView.ScancodeInputDoneEventArgs e)
        {
            RebookViewModel.ScancodeInputDone(e.IsValid, e.Type, e.Scancode);
        }

        Task<bool> IRebookPage.DisplayAlert(string title, string message, string accept, string cancel)
        {
            return base.DisplayAlert(title, message, accept, cancel);
        }

        INavigation ISessionViewModelPage.Navigation => base.Navigation;

        public void SetFocusOnSearchBar()
        {
            // Only when the scan view is hidden and the search bar is visible; otherwise focus
            // stays where it is.
            if (!_scanInput.IsVisible && _searchBar.IsVisible)
            {
                _searchBar.Focus();
            }
        }
    }
}
