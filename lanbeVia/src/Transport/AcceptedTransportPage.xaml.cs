namespace lanbeVia.Transport {

[global::Xamarin.Forms.Xaml.XamlCompilationAttribute(global::Xamarin.Forms.Xaml.XamlCompilationOptions.Compile)]
public partial class AcceptedTransportPage : global::lanbeVia.Common.BaseContentPage, global::lanbeVia.Transport.IAcceptedTransportPage, global::lanbeVia.Common.ISessionViewModelPage {

	public AcceptedTransportPage(global::BRATEDOR.Stockyard.Common.Data.IStoreCommissTransportDetail transport) {
		this.InitializeComponent();
		this.AcceptedTransportViewModel.Initialize(this, transport);
		// One scanner field accepts both article and store-position codes, and the view model
		// decides from the scanned type which one a scan is.
		this._scanInput.SetValidTypes(global::System.Linq.Enumerable.Union<global::BRATEDOR.Barcode.Definitions.ElectronicId.Type>(this.AcceptedTransportViewModel.GetValidArticleElectronicIdTypes(), this.AcceptedTransportViewModel.GetValidStorePositionElectronicIdTypes()), false);
	}
	
	private global::lanbeVia.Transport.AcceptedTransportViewModel AcceptedTransportViewModel {
		get {
			return this.BindingContext as global::lanbeVia.Transport.AcceptedTransportViewModel;
		}
	}
	
	protected override void OnAppearing() {
		base.OnAppearing();
		// The scanner runs only while this page is visible, so scans made on other pages never
		// reach this view model.
		this._scanInput.ActivateScanner();
	}
	
	protected override void OnDisappearing() {
		base.OnDisappearing();
		this._scanInput.DeactivateScanner();
	}

	private void _scanInput_ScancodeInputDone(object sender, global::lanbeVia.ScanInput.ScanInputView.ScancodeInputDoneEventArgs e) {
		this.AcceptedTransportViewModel.ScancodeInputDone(e.IsValid, e.Type, e.Scancode);
	}
}

}
