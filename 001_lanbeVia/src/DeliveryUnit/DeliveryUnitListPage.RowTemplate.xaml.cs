using System.Collections.Generic;

using Xamarin.Forms;
using Xamarin.Essentials;

using BRATEDOR.Stockyard.Common.Data;

using lanbeVia.Common;
using lanbeVia.ScanInput;
using lanbeVia.Converter;
using BRATEDOR.Common.Globalization.Date;

namespace lanbeVia.DeliveryUnit
{
	public partial class DeliveryUnitListPage : BaseContentPage, IDeliveryUnitListPage, ISessionViewModelPage
	{
		private DataTemplate LoadDataTemplate()
		{
			var template = new DataTemplate(() =>
			{
				var viewCell = new ViewCell();

				var menuItem_1 = new MenuItem();
				// The command is bound through the list view's BindingContext because the cell's
				// own BindingContext is the row item, which has no commands; the list's context is
				// the page's view model.
				menuItem_1.SetBinding(MenuItem.CommandProperty, new Binding("BindingContext.OpenDeliveryUnitRecheckCommand", source: _deliveryUnitList));
				// The row item itself is passed as the command parameter, so each command receives
				// the delivery unit whose menu was opened.
				menuItem_1.SetBinding(MenuItem.CommandParameterProperty, new Binding("."));
				// The menu text is looked up by key in the view model's Strings indexer, so the
				// caption follows the same localisation as the rest of the page.
				menuItem_1.SetBinding(MenuItem.TextProperty, new Binding("BindingContext.Strings[DeliveryUnitListOpenRecheck]", source: _deliveryUnitList));
				viewCell.ContextActions.Add(menuItem_1);

				var menuItem_2 = new MenuItem();
				menuItem_2.SetBinding(MenuItem.CommandProperty, new Binding("BindingContext.OpenDeliveryUnitCheckCommand", source: _deliveryUnitList));
				menuItem_2.SetBinding(MenuItem.CommandParameterProperty, new Binding("."));
				menuItem_2.SetBinding(MenuItem.TextProperty, new Binding("BindingContext.Strings[DeliveryUnitListOpenCheck]", source: _deliveryUnitList));
				viewCell.ContextActions.Add(menuItem_2);

				var menuItem_3 = new MenuItem();
				menuItem_3.SetBinding(MenuItem.CommandProperty, new Binding("BindingContext.ShowDeliveryUnitDetailsCommand", source: _deliveryUnitList));
				menuItem_3.SetBinding(MenuItem.CommandParameterProperty, new Binding("."));
				menuItem_3.SetBinding(MenuItem.TextProperty, new Binding("BindingContext.Strings[DeliveryUnitListShowDetails]", source: _deliveryUnitList));
				viewCell.ContextActions.Add(menuItem_3);

				var menuItem_4 = new MenuItem();
				menuItem_4.SetBinding(MenuItem.CommandProperty, new Binding("BindingContext.OpenTransportListCommand", source: _deliveryUnitList));
				menuItem_4.SetBinding(MenuItem.CommandParameterProperty, new Binding("."));
				menuItem_4.SetBinding(MenuItem.TextProperty, new Binding("BindingContext.Strings[DeliveryUnitListOpenTransportList]", source: _deliveryUnitList));
				viewCell.ContextActions.Add(menuItem_4);

				var grid_1 = new Grid();
				grid_1.Margin = new Thickness(6, 0);
				grid_1.RowSpacing = 0;
				// Both rows size to their content; the right-hand column spans both rows, so the
				// row height is set by whichever side is taller.
				grid_1.RowDefinitions = new RowDefinitionCollection
				{
					new RowDefinition { Height = GridLength.Auto },
					new RowDefinition { Height = GridLength.Auto },
				};
				grid_1.ColumnDefinitions = new ColumnDefinitionCollection
				{
					new ColumnDefinition { Width = GridLength.Star },
					new ColumnDefinition { Width = GridLength.Star },
				};

				var label_1 = new Label();
				Grid.SetRow(label_1, 0);
				Grid.SetColumn(label_1, 0);
				label_1.SetBinding(Label.TextProperty, new Binding(nameof(IDeliveryUnit.Key)));
				label_1.Style = GetStyle("styleValue");
				label_1.FontSize = Device.GetNamedSize(NamedSize.Large, typeof(Label));
				label_1.FontAttributes = FontAttributes.Bold;
				grid_1.Children.Add(label_1);

				var stackLayout_1 = new StackLayout();
				Grid.SetRow(stackLayout_1, 0);
				Grid.SetColumn(stackLayout_1, 1);
				// Spanning both rows lets the state boxes and date stack beside the key and the
				// address details without forcing the left-hand rows apart.
				Grid.SetRowSpan(stackLayout_1, 2);
				stackLayout_1.Spacing = 1;

				var frame_1 = new Frame();
				frame_1.SetBinding(VisualElement.BackgroundColorProperty, new Binding("State.BackColor"));
				frame_1.Style = GetStyle("styleStateBox");
				var label_2 = new Label();
				label_2.SetBinding(Label.TextProperty, new Binding("State.ValueText"));
				label_2.Style = GetStyle("styleLabel");
				label_2.LineBreakMode = LineBreakMode.TailTruncation;
				label_2.SetBinding(Label.TextColorProperty, new Binding("State.ForeColor"));
				frame_1.Content = label_2;
				stackLayout_1.Children.Add(frame_1);

				var frame_2 = new Frame();
				frame_2.SetBinding(VisualElement.BackgroundColorProperty, new Binding("ActionState.BackColor"));
				// The action-state box is hidden when the unit has no defined action state, so an
				// empty coloured box is never shown.
				frame_2.SetBinding(VisualElement.IsVisibleProperty, new Binding("ActionState.IsDefined"));
				frame_2.Style = GetStyle("styleStateBox");
				var label_3 = new Label();
				label_3.SetBinding(Label.TextProperty, new Binding("ActionState.ValueText"));
				label_3.Style = GetStyle("styleLabel");
				label_3.LineBreakMode = LineBreakMode.TailTruncation;
				label_3.SetBinding(Label.TextColorProperty, new Binding("ActionState.ForeColor"));
				frame_2.Content = label_3;
				stackLayout_1.Children.Add(frame_2);

				var label_4 = new Label();
				// The date goes through the page's converter rather than the default ToString, so
				// its format follows the converter.
				label_4.SetBinding(Label.TextProperty, new Binding(nameof(IDeliveryUnit.DeliveryDate), converter: DateTimeToStringConverter));
				label_4.Style = GetStyle("styleLabel");
				stackLayout_1.Children.Add(label_4);
				grid_1.Children.Add(stackLayout_1);

				var stackLayout_2 = new StackLayout();
				Grid.SetRow(stackLayout_2, 1);
				Grid.SetColumn(stackLayout_2, 0);

				var label_5 = new Label();
				label_5.SetBinding(Label.TextProperty, new Binding(nameof(IDeliveryUnit.Address)));
				// Each optional detail line has its own validity flag; when the flag is false the
				// label collapses and the lines below move up.
				label_5.SetBinding(VisualElement.IsVisibleProperty, new Binding(nameof(IDeliveryUnit.IsAddressValid)));
				label_5.Style = GetStyle("styleLabel");
				label_5.LineBreakMode = LineBreakMode.TailTruncation;
				stackLayout_2.Children.Add(label_5);

				var label_6 = new Label();
				label_6.SetBinding(Label.TextProperty, new Binding(nameof(IDeliveryUnit.FreighterName)));
				label_6.SetBinding(VisualElement.IsVisibleProperty, new Binding(nameof(IDeliveryUnit.IsFreighterNameValid)));
				label_6.Style = GetStyle("styleLabel");
				stackLayout_2.Children.Add(label_6);

				var label_7 = new Label();
				// The binding path reads a property of StoreResource, so it depends on the
				// IsStoreResourceValid flag below to hide the line when there is no usable
				// resource.
				label_7.SetBinding(Label.TextProperty, new Binding("StoreResource.IdentificationNumber"));
				label_7.SetBinding(VisualElement.IsVisibleProperty, new Binding(nameof(IDeliveryUnit.IsStoreResourceValid)));
				label_7.Style = GetStyle("styleLabel");
				stackLayout_2.Children.Add(label_7);
				grid_1.Children.Add(stackLayout_2);

				viewCell.View = grid_1;
				return viewCell;
			});
			return template;
		}

		/// <summary>
		/// Looks up a style first in the page's own resources, then in the application's, so a
		/// page-level style overrides an application one with the same key. A missing key throws
		/// instead of returning null, so a misspelt style name fails when the first row is built
		/// rather than leaving rows unstyled.
		/// </summary>
		private Style GetStyle(string key)
		{
			if (Resources != null && Resources.TryGetValue(key, out object value))
				return (Style)value;
			if (Application.Current != null && Application.Current.Resources.TryGetValue(key, out value))
				return (Style)value;
			throw new KeyNotFoundException($"StaticResource not found for key {key}");
		}
	}
}
