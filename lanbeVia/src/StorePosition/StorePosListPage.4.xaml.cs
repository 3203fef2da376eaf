/*
 * Builds the row template for the store-position list in code, with no XAML. Each row is a
 * ViewCell that has three context-menu actions and a two-row grid of labels bound to the row's
 * item. The menu actions bind their commands and captions through _storePosList's BindingContext.
 * The labels bind to the item's own properties. Styles and converters are looked up by
 * GetStaticResource, which checks page resources before application resources.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using BRATEDOR.Stockyard.Common.Data;
using lanbeVia.Common;

namespace lanbeVia.StorePosition
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class StorePosListPage : BaseContentPage, IStorePosListPage, ISessionViewModelPage, IModalPage<IStorePosition>
	{

		#region Item template

		/// <summary>
		/// Each read of this property returns a new DataTemplate; CreateStorePosItemCell runs for
		/// every cell the list creates from it.
		/// </summary>
		private DataTemplate StorePosItemTemplate => new DataTemplate(CreateStorePosItemCell);

		private object CreateStorePosItemCell()
		{
			ViewCell cell = new ViewCell();

			// The actions appear in the context menu in the order they are added here: details,
			// quality check, store-in.
			cell.ContextActions.Add(CreateContextAction("BindingContext.ShowStorePosDetailsCommand", "BindingContext.Strings[StorePosListShowDetails]"));
			cell.ContextActions.Add(CreateContextAction("BindingContext.OpenArticleQualityCheckForPositionCommand", "BindingContext.Strings[ArticleQualityCheckTitle]"));
			cell.ContextActions.Add(CreateContextAction("BindingContext.OpenArticleStoreInCommand", "BindingContext.Strings[ArticleStoreInTitle]"));

			Grid grid = new Grid
			{
				Margin = new Thickness(6d, 0d),
				RowSpacing = 0d,
				RowDefinitions =
				{
					new RowDefinition { Height = GridLength.Auto },
					new RowDefinition { Height = GridLength.Auto }
				},
				ColumnDefinitions =
				{
					new ColumnDefinition { Width = GridLength.Auto },
					new ColumnDefinition { Width = GridLength.Star },
					new ColumnDefinition { Width = GridLength.Star }
				}
			};

			Label keyLabel = new Label();
			Grid.SetRow(keyLabel, 0);
			Grid.SetColumn(keyLabel, 0);
			keyLabel.SetBinding(Label.TextProperty, new Binding("Key"));
			keyLabel.Style = (Style)GetStaticResource("styleLabel");
			// The key is shown in the micro font size, so the description in the column beside it
			// stands out as the main text.
			keyLabel.FontSize = Device.GetNamedSize(NamedSize.Micro, typeof(Label));
			grid.Children.Add(keyLabel);

			Label descriptionLabel = new Label();
			Grid.SetRow(descriptionLabel, 0);
			Grid.SetColumn(descriptionLabel, 1);
			descriptionLabel.SetBinding(Label.TextProperty, new Binding("Description"));
			descriptionLabel.Style = (Style)GetStaticResource("styleLabel");
			descriptionLabel.FontSize = Device.GetNamedSize(NamedSize.Large, typeof(Label));
			// While the item's ExistPackage binding matches "True", the description switches to
			// styleValue and bold; otherwise it keeps styleLabel.
			DataTrigger existPackageTrigger = new DataTrigger(typeof(Label))
			{
				Binding = new Binding("ExistPackage"),
				Value = "True"
			};
			existPackageTrigger.Setters.Add(new Setter { Property = VisualElement.StyleProperty, Value = GetStaticResource("styleValue") });
			existPackageTrigger.Setters.Add(new Setter { Property = Label.FontAttributesProperty, Value = FontAttributes.Bold });
			descriptionLabel.Triggers.Add(existPackageTrigger);
			grid.Children.Add(descriptionLabel);

			Label packageCountLabel = new Label();
			Grid.SetRow(packageCountLabel, 0);
			Grid.SetColumn(packageCountLabel, 2);
			packageCountLabel.SetBinding(Label.TextProperty, new Binding("PackageCount", converter: PackageCountToStringConverter));
			packageCountLabel.Style = (Style)GetStaticResource("styleLabel");
			grid.Children.Add(packageCountLabel);

			Label packagesLabel = new Label();
			Grid.SetRow(packagesLabel, 1);
			Grid.SetColumn(packagesLabel, 1);
			Grid.SetColumnSpan(packagesLabel, 2);
			// The packages text sits in row 1 across the two star columns. The converter receives
			// _storePosList as its parameter, and its result is set as FormattedText, truncated at
			// the tail.
			packagesLabel.SetBinding(Label.FormattedTextProperty, new Binding("Packages", converter: (IValueConverter)GetStaticResource("convPackagesToString"), converterParameter: _storePosList));
			packagesLabel.Style = (Style)GetStaticResource("styleLabel");
			packagesLabel.LineBreakMode = LineBreakMode.TailTruncation;
			grid.Children.Add(packagesLabel);

			cell.View = grid;
			return cell;
		}

		private MenuItem CreateContextAction(string commandPath, string textPath)
		{
			MenuItem menuItem = new MenuItem();
			// The command and caption bind with _storePosList as their source, so they resolve on
			// the list's BindingContext and not on the row item. The "." binding passes the row's
			// item as the command parameter.
			menuItem.SetBinding(MenuItem.CommandProperty, new Binding(commandPath, source: _storePosList));
			menuItem.SetBinding(MenuItem.CommandParameterProperty, new Binding("."));
			menuItem.SetBinding(MenuItem.TextProperty, new Binding(textPath, source: _storePosList));
			return menuItem;
		}

		private object GetStaticResource(string key)
		{
			object value;
			if (Resources != null && Resources.TryGetValue(key, out value))
			{
				return value;
			}
			if (Application.Current != null && Application.Current.Resources != null && Application.Current.Resources.TryGetValue(key, out value))
			{
				return value;
			}
			// If the key exists in neither dictionary, null is returned and the casts at the call
			// sites pass that null on.
			return null;
		}

		#endregion
	}
}
