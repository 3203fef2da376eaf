/*
 * Xamarin.Forms settings page that loads its compiled XAML, offers two static converters mapping a
 * delivery unit filter type to localized text or to a by-state flag, and passes culture changes on
 * to the view model held in its binding context.
 */
using BRATEDOR.BELRAVEL.Common.Client.Converter;
using BRATEDOR.Stockyard.Common;
using BRATEDOR.Stockyard.Common.Settings;
using BRATEDOR.BELRAVEL.Common.Client.Properties;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BRATEDOR.BELRAVEL.Common.Client.Settings
{
	#region BELRAVELSettingsPage

	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class BELRAVELSettingsPage : ContentPage, ISettingsPage
	{
		#region Constructor

		public BELRAVELSettingsPage( )
		{
			// Builds the XAML-defined controls, so it must run before any of them are used.
			this.InitializeComponent( );
		}

		#endregion

		#region Public converters

		public static IValueConverter DUFilterTypeToTextConverter { get; } = new GenericConverter<DeliveryUnitList.FilterType, string>( ( d ) =>
		{
			switch ( d )
			{
			case DeliveryUnitList.FilterType.DeliveryDate: return Client.Properties.Resources.DeliveryUnitListFilterTypeDeliveryDate;
			case DeliveryUnitList.FilterType.ByState: return Client.Properties.Resources.DeliveryUnitListFilterTypeByState;
			// Any other enum value shows as its name wrapped in question marks, e.g. "?Foo?",
			// instead of throwing.
			default: return $@"?{d}?";
			}
		} );

		public static IValueConverter DUFilterTypeStateToBoolConverter { get; } = new GenericConverter<DeliveryUnitList.FilterType, bool>( ( d ) =>
		{
			// Gives true only for ByState, so DeliveryDate gives false.
			return d == DeliveryUnitList.FilterType.ByState;
		} );

		#endregion

		#region Properties

		BELRAVELSettingsViewModel BELRAVELSettingsViewModel { get => BindingContext as BELRAVELSettingsViewModel; }

		#endregion

		#region Public methods

		public void ResourceCultureChanged( )
		{
			// Requires BindingContext to be a BELRAVELSettingsViewModel, otherwise the property
			// yields null and this call throws NullReferenceException.
			this.BELRAVELSettingsViewModel.ResourceCultureChanged( );
		}

		#endregion
	}

	#endregion
}
