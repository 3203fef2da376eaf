/*
 * Lets the user rebook by scanning a store position. The constructor passes the type, scancode and
 * carrier flag to the view model, limits the scan view to the view model's position types and
 * preloads the scancode. Scan results go to the view model, which uses the two interfaces for
 * alerts and navigation.
 */
using lanbeVia.Common;
using lanbeVia.ScanInput;
using static BRATEDOR.Barcode.Definitions.ElectronicId;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace lanbeVia.Rebook {

	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class RebookByPositionsPage : BaseContentPage, IRebookByPositionsPage, ISessionViewModelPage {

		public RebookByPositionsPage(Type? type, string scancode, bool? keepCarrier = null) {
			InitializeComponent();
			// This must run after InitializeComponent, because the view model is read from
			// BindingContext, and the as-cast gives null if the context is any other type.
			RebookByPositionsViewModel.Initialize(this, type, scancode, keepCarrier);
			_scanInput.SetValidTypes(RebookByPositionsViewModel.GetValidStorePositionElectronicIdTypes(), false);
			_scanInput.SetInitBarcode(scancode);
		}

		private RebookByPositionsViewModel RebookByPositionsViewModel => BindingContext as RebookByPositionsViewModel;

		protected override void OnAppearing() {
			base.OnAppearing();
			// The scanner is active only while the page is shown and is turned off again in
			// OnDisappearing.
			_scanInput.ActivateScanner();
		}

		protected override void OnDisappearing() {
			base.OnDisappearing();
			_scanInput.DeactivateScanner();
		}

		private void _scanInput_ScancodeInputDone(object sender, ScanInputView.ScancodeInputDoneEventArgs e) {
			RebookByPositionsViewModel.ScancodeInputDone(e.IsValid, e.Type, e.Scancode);
		}

		Task<bool> IRebookByPositionsPage.DisplayAlert(string title, string message, string accept, string cancel) {
			return DisplayAlert(title, message, accept, cancel);
		}

		INavigation ISessionViewModelPage.Navigation => Navigation;

	}

}
