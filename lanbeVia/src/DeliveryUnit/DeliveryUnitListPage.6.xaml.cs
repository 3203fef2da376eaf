#region Imports

using lanbeVia.Common;
using lanbeVia.Element;
using BRATEDOR.Common.Globalization.Language.Xamarin;
using BRATEDOR.Common.UI.Data;
using BRATEDOR.Common.UI.Mobile;
using BRATEDOR.Common.UI.Tools;
using BRATEDOR.Common.UI.Tools.Mobile;
using BRATEDOR.Stockyard.Common.Data;
using BRATEDOR.Stockyard.Common.UI.Mobile;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

#endregion

namespace lanbeVia.DeliveryUnit
{
	#region DeliveryUnitListPage

	/// <summary>
	/// Class which represents the delivery unit list page component.
	/// </summary>
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class DeliveryUnitListPage : BaseContentPage, IDeliveryUnitListPage, ISessionViewModelPage
	{
		#region Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="DeliveryUnitListPage"/> class.
		/// </summary>
		/// <param name="language">Reference to a language object.</param>
		public DeliveryUnitListPage(ILanguageData language)
			: base(language)
		{
			this.InitializeComponent();
		}
		#endregion

		#region Methods

		/// <summary>
		/// Creates the template which displays a single delivery unit.
		/// </summary>
		/// <returns>The template for a delivery unit row.</returns>
		private static DataTemplate CreateDeliveryUnitTemplate()
		{
			// The factory runs once per created cell, so each row gets its own labels; labels
			// created outside the lambda would be shared between rows.
			return new DataTemplate(() =>
			{
				var keyLabel = new Label();
				keyLabel.SetBinding(Label.TextProperty, nameof(IDeliveryUnit.Key));

				var addressLabel = new Label();
				addressLabel.SetBinding(Label.TextProperty, nameof(IDeliveryUnit.Address));

				var deliveryDateLabel = new Label();
				deliveryDateLabel.SetBinding(Label.TextProperty, nameof(IDeliveryUnit.DeliveryDate));

				var stateLabel = new Label();
				// The state cell binds through the row's State object with path strings, so
				// renaming State, BackColor, ValueText or ForeColor is not caught at build time; a
				// wrong path leaves the label blank or uncoloured without an error.
				stateLabel.SetBinding(VisualElement.BackgroundColorProperty, "State.BackColor");
				stateLabel.SetBinding(Label.TextProperty, "State.ValueText");
				stateLabel.SetBinding(Label.TextColorProperty, "State.ForeColor");

				// Children are laid out left to right in this order: key, address, delivery date,
				// state.
				var layout = new StackLayout
				{
					Orientation = StackOrientation.Horizontal,
					Children =
					{
						keyLabel,
						addressLabel,
						deliveryDateLabel,
						stateLabel
					}
				};

				// A ListView needs a Cell, so the layout is wrapped in a ViewCell.
				return new ViewCell { View = layout };
			});
		}
		#endregion
	}

	#endregion
}
