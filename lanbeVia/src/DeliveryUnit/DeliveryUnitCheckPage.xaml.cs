using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using BRATEDOR.Stockyard.Common.Data;
using lanbeVia.Common;
using lanbeVia.ScanInput;
using BRATEDOR.Common.UI.Tools;
using BRATEDOR.Common.Globalization;

namespace lanbeVia.DeliveryUnit
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class DeliveryUnitCheckPage : BaseContentPage, IDeliveryUnitCheckPage, ISessionViewModelPage
	{
		public DeliveryUnitCheckPage (IDeliveryUnit deliveryUnit, bool recheck)
		{
			InitializeComponent();

			// The view model is read from BindingContext, so it must already be set by
			// InitializeComponent; otherwise this call throws a NullReferenceException.
			DeliveryUnitCheckViewModel.Initialize(this, deliveryUnit, recheck);

			_scanInput.SetValidTypes(DeliveryUnitCheckViewModel.GetValidArticleElectronicIdTypes(), false);
		}

		public DeliveryUnitCheckPage (string scancode)
		{
			InitializeComponent();

			DeliveryUnitCheckViewModel.Initialize(this, scancode);

			_scanInput.SetValidTypes(DeliveryUnitCheckViewModel.GetValidArticleElectronicIdTypes(), false);

			// Set after SetValidTypes so the initial scancode is checked against the article types
			// just configured.
			_scanInput.SetInitBarcode(scancode);
		}

		DeliveryUnitCheckViewModel DeliveryUnitCheckViewModel
		{
            get
            {
				// Null when the BindingContext is not a DeliveryUnitCheckViewModel, so every
				// handler below depends on the XAML setting it.
				return BindingContext as DeliveryUnitCheckViewModel;
            }
		}

		protected override void OnAppearing()
		{
			base.OnAppearing();

			// The scanner runs only while the page is visible; OnDisappearing turns it off again.
			_scanInput.ActivateScanner();
		}

		protected override void OnDisappearing()
		{
			base.OnDisappearing();

			_scanInput.DeactivateScanner();
		}

		void _deliveryUnitItemList_ItemTapped(object sender, ItemTappedEventArgs e)
		{
			DeliveryUnitCheckViewModel.CommandOnItemTap(e.Item as IDeliveryUnitItem);
		}

		void _scanInput_ScancodeInputDone(object sender, ScanInputView.ScancodeInputDoneEventArgs e)
		{
			DeliveryUnitCheckViewModel.ScancodeInputDone(e.IsValid, e.Type, e.Scancode);
		}

		/// <summary>
		/// Disables the scanner for this page, so that the value on this page can no longer be changed
		/// (e.g. with a keyboard-scanner that sends it as numeric key presses).
		/// Additionally the scanner-related controls are made invisible.
		/// </summary>
		public void DeactivateScanner()
		{
			// Null valid types leaves no accepted barcode type, so later scans cannot change the
			// page's value.
			_scanInput.SetValidTypes(null, false);
			_scanInput.IsVisible = false;
		}
	}
}
