/*
 * Adds two static value converters for this page's bindings and exposes the page's own Navigation
 * through the session page interface.
 */
using lanbeVia.Common;
using lanbeVia.Converter;
using System.Diagnostics.CodeAnalysis;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace lanbeVia.DeliveryUnit {
	[SuppressMessage("Performance Rule", "CA1812:Avoid uninstantiated internal classes", Justification = "Incorrectly detected as not instantiated, see issue for further details.")]
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class DeliveryUnitCheckPage: BaseContentPage, IDeliveryUnitCheckPage, ISessionViewModelPage {
		public static IValueConverter LayoutTypeToStackOrientationConverter { get; } =
			new GenericConverter<LayoutType, StackOrientation>(
				layoutType => {
					switch(layoutType) {
						// Idle and both best-fitting match layouts give horizontal stacking; every
						// other LayoutType falls to the default and stacks vertically.
						case LayoutType.Idle:
						case LayoutType.BestFittingMatchPid:
						case LayoutType.BestFittingMatchOther:
							return StackOrientation.Horizontal;
						default:
							return StackOrientation.Vertical;
				}
			});
		/// <summary>
		/// A valid size anchors content at the start, an invalid one centers it; both expand.
		/// </summary>
		public static IValueConverter IsSizeValidToHorOptConverter { get; } =
			new GenericConverter<bool, LayoutOptions>(
				isSizeValid => isSizeValid ? LayoutOptions.StartAndExpand : LayoutOptions.CenterAndExpand);

		/// <summary>
		/// Explicit implementation returns the page's inherited Navigation.
		/// </summary>
		INavigation ISessionViewModelPage.Navigation {
			get {
				return Navigation;
			}
		}
	}
}
