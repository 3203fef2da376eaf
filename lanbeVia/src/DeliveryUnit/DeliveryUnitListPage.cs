/*
 * Builds, in code, the row view for each delivery unit in the page's list. LoadDataTemplate first
 * finds the named list element through parentValues, and then creates a ViewCell holding a
 * four-column grid with labels, two buttons, a state box and context-menu items. Every command and
 * caption binding uses that list as its source, so it resolves against the list's BindingContext
 * rather than the row. Each CommandParameter binds to "." so the command receives the row's own
 * item. Styles are looked up on the same parentValues chain and then on the application's
 * resources.
 */
namespace lanbeVia.DeliveryUnit
{
	public partial class DeliveryUnitListPage : lanbeVia.Common.BaseContentPage, IDeliveryUnitListPage, lanbeVia.Common.ISessionViewModelPage
	{
		private sealed partial class CheckButtonsRowTemplate
		{
			internal object LoadDataTemplate()
			{
				// Located before any control is built because every command and caption binding
				// below needs it as its source.
				object deliveryUnitList = FindDeliveryUnitList();

				global::Xamarin.Forms.ViewCell cell = new global::Xamarin.Forms.ViewCell();

				// Context actions appear in the order they are added: recheck, check, details,
				// transport list. The first two repeat the row's visible buttons.
				AddContextAction(cell, deliveryUnitList, "BindingContext.OpenDeliveryUnitRecheckCommand", "BindingContext.Strings[DeliveryUnitListOpenRecheck]");
				AddContextAction(cell, deliveryUnitList, "BindingContext.OpenDeliveryUnitCheckCommand", "BindingContext.Strings[DeliveryUnitListOpenCheck]");
				AddContextAction(cell, deliveryUnitList, "BindingContext.ShowDeliveryUnitDetailsCommand", "BindingContext.Strings[DeliveryUnitListShowDetails]");
				AddContextAction(cell, deliveryUnitList, "BindingContext.OpenTransportListCommand", "BindingContext.Strings[DeliveryUnitListOpenTransportList]");

				global::Xamarin.Forms.Grid grid = new global::Xamarin.Forms.Grid();
				grid.SetValue(global::Xamarin.Forms.View.MarginProperty, new global::Xamarin.Forms.Thickness(6, 0));
				grid.SetValue(global::Xamarin.Forms.Grid.RowSpacingProperty, 0d);
				// Four auto-height rows give label rows 0 to 2, with the buttons spanning rows 0
				// and 1. Columns 0 and 1 (Auto and star) hold the texts, and the two Auto columns
				// 2 and 3 hold one button each.
				grid.SetValue(global::Xamarin.Forms.Grid.RowDefinitionsProperty, new global::Xamarin.Forms.RowDefinitionCollectionTypeConverter().ConvertFromInvariantString("Auto,Auto,Auto,Auto"));
				grid.SetValue(global::Xamarin.Forms.Grid.ColumnDefinitionsProperty, new global::Xamarin.Forms.ColumnDefinitionCollectionTypeConverter().ConvertFromInvariantString("Auto,*,Auto,Auto"));

				global::Xamarin.Forms.Label keyLabel = new global::Xamarin.Forms.Label();
				global::Xamarin.Forms.Grid.SetRow(keyLabel, 0);
				global::Xamarin.Forms.Grid.SetColumn(keyLabel, 0);
				// Spanning columns 0 and 1 lets the text use the star column, so it takes whatever
				// width the buttons leave.
				global::Xamarin.Forms.Grid.SetColumnSpan(keyLabel, 2);
				keyLabel.SetBinding(global::Xamarin.Forms.Label.TextProperty, new global::Xamarin.Forms.Binding("Key"));
				keyLabel.Style = FindStyle("styleValue");
				keyLabel.FontSize = global::Xamarin.Forms.Device.GetNamedSize(global::Xamarin.Forms.NamedSize.Large, typeof(global::Xamarin.Forms.Label));
				keyLabel.FontAttributes = global::Xamarin.Forms.FontAttributes.Bold;
				grid.Children.Add(keyLabel);

				global::Xamarin.Forms.Label addressLabel = new global::Xamarin.Forms.Label();
				global::Xamarin.Forms.Grid.SetRow(addressLabel, 1);
				global::Xamarin.Forms.Grid.SetColumn(addressLabel, 0);
				global::Xamarin.Forms.Grid.SetColumnSpan(addressLabel, 2);
				addressLabel.SetBinding(global::Xamarin.Forms.Label.TextProperty, new global::Xamarin.Forms.Binding("Address"));
				addressLabel.Style = FindStyle("styleLabel");
				// Truncated at the end so a long address stays on one line and does not push the
				// row taller than the buttons beside it.
				addressLabel.LineBreakMode = global::Xamarin.Forms.LineBreakMode.TailTruncation;
				grid.Children.Add(addressLabel);

				global::Xamarin.Forms.Button recheckButton = new global::Xamarin.Forms.Button();
				global::Xamarin.Forms.Grid.SetRow(recheckButton, 0);
				global::Xamarin.Forms.Grid.SetColumn(recheckButton, 2);
				global::Xamarin.Forms.Grid.SetRowSpan(recheckButton, 2);
				// The command comes from the list's BindingContext, but the parameter on the next
				// line stays bound to the row's item, so the command knows which unit was tapped.
				recheckButton.SetBinding(global::Xamarin.Forms.Button.CommandProperty, new global::Xamarin.Forms.Binding("BindingContext.OpenDeliveryUnitRecheckCommand", source: deliveryUnitList));
				recheckButton.SetBinding(global::Xamarin.Forms.Button.CommandParameterProperty, new global::Xamarin.Forms.Binding("."));
				recheckButton.SetBinding(global::Xamarin.Forms.Button.TextProperty, new global::Xamarin.Forms.Binding("BindingContext.Strings[DeliveryUnitListOpenRecheck]", source: deliveryUnitList));
				grid.Children.Add(recheckButton);

				global::Xamarin.Forms.Button checkButton = new global::Xamarin.Forms.Button();
				global::Xamarin.Forms.Grid.SetRow(checkButton, 0);
				global::Xamarin.Forms.Grid.SetColumn(checkButton, 3);
				global::Xamarin.Forms.Grid.SetRowSpan(checkButton, 2);
				checkButton.SetBinding(global::Xamarin.Forms.Button.CommandProperty, new global::Xamarin.Forms.Binding("BindingContext.OpenDeliveryUnitCheckCommand", source: deliveryUnitList));
				checkButton.SetBinding(global::Xamarin.Forms.Button.CommandParameterProperty, new global::Xamarin.Forms.Binding("."));
				checkButton.SetBinding(global::Xamarin.Forms.Button.TextProperty, new global::Xamarin.Forms.Binding("BindingContext.Strings[DeliveryUnitListOpenCheck]", source: deliveryUnitList));
				grid.Children.Add(checkButton);

				global::Xamarin.Forms.Label deliveryDateLabel = new global::Xamarin.Forms.Label();
				global::Xamarin.Forms.Grid.SetRow(deliveryDateLabel, 2);
				global::Xamarin.Forms.Grid.SetColumn(deliveryDateLabel, 0);
				global::Xamarin.Forms.Grid.SetColumnSpan(deliveryDateLabel, 2);
				// The converter is a static member of the page, so every row uses the same
				// instance.
				deliveryDateLabel.SetBinding(global::Xamarin.Forms.Label.TextProperty, new global::Xamarin.Forms.Binding("DeliveryDate", converter: DeliveryUnitListPage.DateTimeToStringConverter));
				deliveryDateLabel.Style = FindStyle("styleLabel");
				grid.Children.Add(deliveryDateLabel);

				global::Xamarin.Forms.Frame stateBox = new global::Xamarin.Forms.Frame();
				global::Xamarin.Forms.Grid.SetRow(stateBox, 2);
				global::Xamarin.Forms.Grid.SetColumn(stateBox, 2);
				// Spanning columns 2 and 3 puts the state box directly under both buttons.
				global::Xamarin.Forms.Grid.SetColumnSpan(stateBox, 2);
				// Background and text colours both come from the item's State, so each state
				// carries its own colour pair.
				stateBox.SetBinding(global::Xamarin.Forms.VisualElement.BackgroundColorProperty, new global::Xamarin.Forms.Binding("State.BackColor"));
				stateBox.Style = FindStyle("styleStateBox");

				global::Xamarin.Forms.Label stateLabel = new global::Xamarin.Forms.Label();
				stateLabel.Style = FindStyle("styleLabel");
				stateLabel.LineBreakMode = global::Xamarin.Forms.LineBreakMode.TailTruncation;
				stateLabel.SetBinding(global::Xamarin.Forms.Label.TextProperty, new global::Xamarin.Forms.Binding("State.ValueText"));
				stateLabel.SetBinding(global::Xamarin.Forms.Label.TextColorProperty, new global::Xamarin.Forms.Binding("State.ForeColor"));
				stateBox.Content = stateLabel;
				grid.Children.Add(stateBox);

				cell.View = grid;
				return cell;
			}

			/// <summary>
			/// Builds one context menu item whose command and text resolve on the list's
			/// BindingContext through the given paths, with the row's item as parameter.
			/// </summary>
			private static void AddContextAction(global::Xamarin.Forms.ViewCell cell, object deliveryUnitList, string commandPath, string textPath)
			{
				global::Xamarin.Forms.MenuItem menuItem = new global::Xamarin.Forms.MenuItem();
				menuItem.SetBinding(global::Xamarin.Forms.MenuItem.CommandProperty, new global::Xamarin.Forms.Binding(commandPath, source: deliveryUnitList));
				menuItem.SetBinding(global::Xamarin.Forms.MenuItem.CommandParameterProperty, new global::Xamarin.Forms.Binding("."));
				menuItem.SetBinding(global::Xamarin.Forms.MenuItem.TextProperty, new global::Xamarin.Forms.Binding(textPath, source: deliveryUnitList));
				cell.ContextActions.Add(menuItem);
			}

			/// <summary>
			/// Returns the "_deliveryUnitList" object from the name scope of the first Element in
			/// parentValues that has one. Non-Element entries are skipped. The result is null when
			/// parentValues is null or no scope holds that name.
			/// </summary>
			private object FindDeliveryUnitList()
			{
				if (parentValues == null)
					return null;
				foreach (object value in parentValues)
				{
					if (value is global::Xamarin.Forms.Element element)
					{
						object list = global::Xamarin.Forms.NameScopeExtensions.FindByName<object>(element, "_deliveryUnitList");
						if (list != null)
							return list;
					}
				}
				return null;
			}

			/// <summary>
			/// Returns the first match for the key, searching the resources of each VisualElement
			/// in parentValues in order and then Application.Current's resources. It returns null
			/// when nothing matches, and a match that is not a Style makes the cast throw.
			/// </summary>
			private global::Xamarin.Forms.Style FindStyle(string key)
			{
				if (parentValues != null)
				{
					foreach (object value in parentValues)
					{
						if (value is global::Xamarin.Forms.VisualElement element && element.Resources != null && element.Resources.TryGetValue(key, out object resource))
							return (global::Xamarin.Forms.Style)resource;
					}
				}
				// Application.Current is checked for null before its resources are read.
				global::Xamarin.Forms.Application application = global::Xamarin.Forms.Application.Current;
				if (application != null && application.Resources != null && application.Resources.TryGetValue(key, out object applicationResource))
					return (global::Xamarin.Forms.Style)applicationResource;
				return null;
			}
		}
	}
}
