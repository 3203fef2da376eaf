/*
 * Shows a scan input on the main page and passes each finished scan to the view model held in the
 * binding context. Valid scan types are set when the page is built and again each time it appears,
 * and the scanner runs only while the page is visible.
 */
using lanbeVia.Common;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace lanbeVia
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MainPage : BaseContentPage, IMainViewModelPage, ISessionViewModelPage
    {
        /// <summary>
        /// Create a new instance of <see cref="MainPage"/>
        /// </summary>
        public MainPage()
        {
            InitializeComponent();

            // BindingContext must already hold a MainPageViewModel here, because the property
            // below returns null for any other value.
            MainPageViewModel.Initialize(this);

            _scanInput.SetValidTypes(MainPageViewModel.GetValidMainElectronicIdTypes(),false);
        }


        /// <summary>
        ///     The underlying view model
        /// </summary>
        private MainPageViewModel MainPageViewModel => BindingContext as MainPageViewModel;

        #region overrides

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Reloading the types on each appearance applies any changes made while the page was
            // hidden.
            _scanInput.SetValidTypes(MainPageViewModel.GetValidMainElectronicIdTypes(), false);
            _scanInput.ActivateScanner();
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();

            _scanInput.DeactivateScanner();
        }

        #endregion

        #region IMainViewModelPage

        /// <summary>
        /// Gives the view model, through ISessionViewModelPage, this page's own navigation stack.
        /// </summary>
        Xamarin.Forms.INavigation ISessionViewModelPage.Navigation => Navigation;

        #endregion
        #region events

        private void _scanInput_ScancodeInputDone(object sender, ScanInput.ScanInputView.ScancodeInputDoneEventArgs e)
        {
            MainPageViewModel.ScancodeInputDone(e.IsValid, e.Type, e.Scancode);
        }

        #endregion

        #region methods

        public void ResetScanInput()
        {
            _scanInput.Reset();
        }

        #endregion
    }
}
