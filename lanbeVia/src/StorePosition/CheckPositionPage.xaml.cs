/*
 * Page for checking a store position: it passes the start-up type and scancode to its view model,
 * then forwards each scan result from the scan input to it, with the scanner running only while
 * the page is shown.
 */
using static BRATEDOR.Barcode.Definitions.ElectronicId;
using System;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Type = BRATEDOR.Barcode.Definitions.ElectronicId.Type;

namespace lanbeVia.StorePosition
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class CheckPositionPage : Common.BaseContentPage, ICheckPositionPage, Common.ISessionViewModelPage
	{
		public CheckPositionPage(Type? type, String scancode)
		{
			InitializeComponent();

			CheckPositionViewModel.Initialize(this, type, scancode);

			// Both article and store-position id types are accepted, and Union drops any type
			// present in both sets.
			_scanInput.SetValidTypes(CheckPositionViewModel.GetValidArticleElectronicIdTypes().Union(CheckPositionViewModel.GetValidStorePositionElectronicIdTypes()), false);
			_scanInput.SetInitBarcode(scancode);
		}

		/// <summary>
		/// Yields null whenever BindingContext is not a CheckPositionViewModel.
		/// </summary>
		private CheckPositionViewModel CheckPositionViewModel => BindingContext as CheckPositionViewModel;

		protected override void OnAppearing()
		{
			base.OnAppearing();
			_scanInput.ActivateScanner();
		}

		protected override void OnDisappearing()
		{
			base.OnDisappearing();
			_scanInput.DeactivateScanner();
		}

		private void _scanInput_ScancodeInputDone(object sender, ScanInput.ScanInputView.ScancodeInputDoneEventArgs e)
		{
			// Invalid scans are forwarded too, with the flag left for the view model to check.
			CheckPositionViewModel.ScancodeInputDone(e.IsValid, e.Type, e.Scancode);
		}
	}
}
