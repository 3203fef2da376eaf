/*
 * Shows an error's display text as the page title label and its details as body text.
 */
using BRATEDOR.Common.UI.Tools;


using Xamarin.Forms;
using Xamarin.Forms.Xaml;


namespace lanbeVia.Common {
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class ErrorDetailsPage: ContentPage {

		public ErrorDetailsPage(ErrorSituationInfo error) {
			InitializeComponent();
			_lblTitle.Text = error.DisplayText;
			// A null Details, or a null ToString result, falls back to the placeholder text.
			_lblDetailsText.Text = error.Details?.ToString() ?? "<no details>";
		}

	}
}
