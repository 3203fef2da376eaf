/*
 * Part of the store-position list page that gives XAML a static converter for package counts and
 * lets session view-model code reach the page's navigation through ISessionViewModelPage.
 */
using lanbeVia.Common;
using lanbeVia.Converter;
using lanbeVia.Dashboard;
using lanbeVia.MaterialLoad;
using lanbeVia.MatLoadUnloadComplete;
using lanbeVia.Transport;
using BRATEDOR.Stockyard.Common;
using BRATEDOR.Stockyard.Common.Client;
using BRATEDOR.Stockyard.Common.Client.ViewModels;
using BRATEDOR.Stockyard.Common.Data;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace lanbeVia.StorePosition
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class StorePosListPage : BaseContentPage, IStorePosListPage, ISessionViewModelPage, IModalPage<IStorePosition>
	{
		/// <summary>
		/// One shared instance, created once; each int-to-string conversion is done by
		/// PackageCountText.
		/// </summary>
		public static IValueConverter PackageCountToStringConverter { get; } =
			new GenericConverter<int, string>(PackageCountText);

		/// <summary>
		/// Explicit implementation, so callers holding the page as ISessionViewModelPage get the
		/// page's own INavigation.
		/// </summary>
		INavigation ISessionViewModelPage.Navigation => Navigation;
	}
}
