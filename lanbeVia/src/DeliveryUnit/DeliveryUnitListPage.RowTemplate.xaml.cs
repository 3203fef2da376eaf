/*
 * Builds the row template for the delivery unit list. Each row is a ViewCell with four context
 * menu actions and a two-column grid showing the unit's key, its state badges, its delivery date
 * and optional address, freighter and store resource lines. The menu items take their commands and
 * captions from the BindingContext of _deliveryUnitList and pass the row's own item as the command
 * parameter. The visual parts bind directly to properties of the row item. Styles come from
 * GetStyle, which looks in page resources first, then application resources, and throws if the key
 * is in neither.
 */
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
		/// <summary>
		/// The factory lambda runs each time the list asks the template for a new cell, so every
		/// row gets its own controls and bindings, while styles and the converter are shared.
		/// </summary>
		private DataTemplate LoadDataTemplate()
		{
			var template = new DataTemplate(() =>
			{
				var viewCell = new ViewCell();

				var recheckMenuItem = new MenuItem();
				// The cell's BindingContext is the row item, so the binding uses _deliveryUnitList
				// as its source and goes through its BindingContext to reach the page-level
				// command.
				recheckMenuItem.SetBinding(MenuItem.CommandProperty, new Binding("BindingContext.OpenDeliveryUnitRecheckCommand", source: _deliveryUnitList));
				// The "." path binds to the row item itself, which tells the command which
				// delivery unit was chosen.
				recheckMenuItem.SetBinding(MenuItem.CommandParameterProperty, new Binding("."));
				// The caption is read by key through the Strings indexer on the list's
				// BindingContext, not from the row item.
				recheckMenuItem.SetBinding(MenuItem.TextProperty, new Binding("BindingContext.Strings[DeliveryUnitListOpenRecheck]", source: _deliveryUnitList));
				viewCell.ContextActions.Add(recheckMenuItem);

				var checkMenuItem = new MenuItem();
				checkMenuItem.SetBinding(MenuItem.CommandProperty, new Binding("BindingContext.OpenDeliveryUnitCheckCommand", source: _deliveryUnitList));
				checkMenuItem.SetBinding(MenuItem.CommandParameterProperty, new Binding("."));
				checkMenuItem.SetBinding(MenuItem.TextProperty, new Binding("BindingContext.Strings[DeliveryUnitListOpenCheck]", source: _deliveryUnitList));
				viewCell.ContextActions.Add(checkMenuItem);

				var detailsMenuItem = new MenuItem();
				detailsMenuItem.SetBinding(MenuItem.CommandProperty, new Binding("BindingContext.ShowDeliveryUnitDetailsCommand", source: _deliveryUnitList));
				detailsMenuItem.SetBinding(MenuItem.CommandParameterProperty, new Binding("."));
				detailsMenuItem.SetBinding(MenuItem.TextProperty, new Binding("BindingContext.Strings[DeliveryUnitListShowDetails]", source: _deliveryUnitList));
				viewCell.ContextActions.Add(detailsMenuItem);

				var transportListMenuItem = new MenuItem();
				transportListMenuItem.SetBinding(MenuItem.CommandProperty, new Binding("BindingContext.OpenTransportListCommand", source: _deliveryUnitList));
				transportListMenuItem.SetBinding(MenuItem.CommandParameterProperty, new Binding("."));
				transportListMenuItem.SetBinding(MenuItem.TextProperty, new Binding("BindingContext.Strings[DeliveryUnitListOpenTransportList]", source: _deliveryUnitList));
				viewCell.ContextActions.Add(transportListMenuItem);

				// Two auto-height rows and two equal star columns: the key goes top-left, the
				// details go bottom-left, and the state and date stack goes on the right.
				var grid = new Grid();
				grid.Margin = new Thickness(6, 0);
				grid.RowSpacing = 0;
				grid.RowDefinitions = new RowDefinitionCollection
				{
					new RowDefinition { Height = GridLength.Auto },
					new RowDefinition { Height = GridLength.Auto },
				};
				grid.ColumnDefinitions = new ColumnDefinitionCollection
				{
					new ColumnDefinition { Width = GridLength.Star },
					new ColumnDefinition { Width = GridLength.Star },
				};

				var keyLabel = new Label();
				Grid.SetRow(keyLabel, 0);
				Grid.SetColumn(keyLabel, 0);
				keyLabel.SetBinding(Label.TextProperty, new Binding(nameof(IDeliveryUnit.Key)));
				keyLabel.Style = GetStyle("styleValue");
				keyLabel.FontSize = Device.GetNamedSize(NamedSize.Large, typeof(Label));
				keyLabel.FontAttributes = FontAttributes.Bold;
				grid.Children.Add(keyLabel);

				var stateAndDateStack = new StackLayout();
				Grid.SetRow(stateAndDateStack, 0);
				Grid.SetColumn(stateAndDateStack, 1);
				// Spanning both rows keeps the state badges and date beside both the key and the
				// details, so a taller right side does not push the details into a separate band.
				Grid.SetRowSpan(stateAndDateStack, 2);
				stateAndDateStack.Spacing = 1;

				var stateBox = new Frame();
				stateBox.SetBinding(VisualElement.BackgroundColorProperty, new Binding("State.BackColor"));
				stateBox.Style = GetStyle("styleStateBox");
				var stateLabel = new Label();
				stateLabel.SetBinding(Label.TextProperty, new Binding("State.ValueText"));
				stateLabel.Style = GetStyle("styleLabel");
				stateLabel.LineBreakMode = LineBreakMode.TailTruncation;
				stateLabel.SetBinding(Label.TextColorProperty, new Binding("State.ForeColor"));
				stateBox.Content = stateLabel;
				stateAndDateStack.Children.Add(stateBox);

				var actionStateBox = new Frame();
				actionStateBox.SetBinding(VisualElement.BackgroundColorProperty, new Binding("ActionState.BackColor"));
				// The action state badge appears only when ActionState.IsDefined is true. The main
				// state badge has no such binding and always shows.
				actionStateBox.SetBinding(VisualElement.IsVisibleProperty, new Binding("ActionState.IsDefined"));
				actionStateBox.Style = GetStyle("styleStateBox");
				var actionStateLabel = new Label();
				actionStateLabel.SetBinding(Label.TextProperty, new Binding("ActionState.ValueText"));
				actionStateLabel.Style = GetStyle("styleLabel");
				actionStateLabel.LineBreakMode = LineBreakMode.TailTruncation;
				actionStateLabel.SetBinding(Label.TextColorProperty, new Binding("ActionState.ForeColor"));
				actionStateBox.Content = actionStateLabel;
				stateAndDateStack.Children.Add(actionStateBox);

				var deliveryDateLabel = new Label();
				// The DateTime value is turned into text by DateTimeToStringConverter before it
				// reaches the label.
				deliveryDateLabel.SetBinding(Label.TextProperty, new Binding(nameof(IDeliveryUnit.DeliveryDate), converter: DateTimeToStringConverter));
				deliveryDateLabel.Style = GetStyle("styleLabel");
				stateAndDateStack.Children.Add(deliveryDateLabel);
				grid.Children.Add(stateAndDateStack);

				var detailsStack = new StackLayout();
				Grid.SetRow(detailsStack, 1);
				Grid.SetColumn(detailsStack, 0);

				var addressLabel = new Label();
				addressLabel.SetBinding(Label.TextProperty, new Binding(nameof(IDeliveryUnit.Address)));
				// Each detail label's visibility follows its matching Is...Valid flag on the item,
				// so a hidden label leaves no gap in the stack.
				addressLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding(nameof(IDeliveryUnit.IsAddressValid)));
				addressLabel.Style = GetStyle("styleLabel");
				addressLabel.LineBreakMode = LineBreakMode.TailTruncation;
				detailsStack.Children.Add(addressLabel);

				var freighterNameLabel = new Label();
				freighterNameLabel.SetBinding(Label.TextProperty, new Binding(nameof(IDeliveryUnit.FreighterName)));
				freighterNameLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding(nameof(IDeliveryUnit.IsFreighterNameValid)));
				freighterNameLabel.Style = GetStyle("styleLabel");
				detailsStack.Children.Add(freighterNameLabel);

				var storeResourceLabel = new Label();
				storeResourceLabel.SetBinding(Label.TextProperty, new Binding("StoreResource.IdentificationNumber"));
				storeResourceLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding(nameof(IDeliveryUnit.IsStoreResourceValid)));
				storeResourceLabel.Style = GetStyle("styleLabel");
				detailsStack.Children.Add(storeResourceLabel);
				grid.Children.Add(detailsStack);

				viewCell.View = grid;
				return viewCell;
			});
			return template;
		}

		/// <summary>
		/// Resolves a named Style in the same order a StaticResource lookup would: the page first,
		/// then the application.
		/// </summary>
		private Style GetStyle(string key)
		{
			// The page's own resources are checked first, so a page style overrides an application
			// style with the same key.
			if (Resources != null && Resources.TryGetValue(key, out object value))
				return (Style)value;
			if (Application.Current != null && Application.Current.Resources.TryGetValue(key, out value))
				return (Style)value;
			// A missing key throws inside the template factory, so the cell cannot be built.
			throw new KeyNotFoundException($"StaticResource not found for key {key}");
		}
	}
}
