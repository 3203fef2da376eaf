/*
 * Defines an empty interface and a XAML-compiled content page whose constructor only builds the
 * page from its markup.
 */
using lanbeVia.Common;
using BRATEDOR.Stockyard.Common.Data;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace lanbeVia.DeliveryUnit
{
	public interface IDeliveryUnitCheckPage
	{

	}

	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class DeliveryUnitCheckPage : BaseContentPage, IDeliveryUnitCheckPage, ISessionViewModelPage
	{
		public DeliveryUnitCheckPage()
		{
			// Creates the controls declared in the page's XAML, so named elements stay null until
			// this call runs.
			InitializeComponent();
		}
	}
}
