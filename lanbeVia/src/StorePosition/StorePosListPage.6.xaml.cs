/*
 * Builds, in code, the row template for the page's list of store positions and finds the styles
 * and converters it needs by key. CreateStorePosItemTemplate returns a DataTemplate whose factory
 * makes a new ViewCell for each row. Each cell has labels bound to the item's Key, Description,
 * PackageCount and Packages, plus triggers driven by IsMarked and ExistPackage. Every style and
 * most converter lookups go through GetStaticResource, which checks the page's resources before
 * the application's. The Packages binding passes _storePosList as its converter parameter, taking
 * whatever value the field holds when each cell is built.
 */
using lanbeVia.Common;
using lanbeVia.Common.Data;
using lanbeVia.Controls;
using lanbeVia.Localization;
using BRATEDOR.Common.UI.Tools;
using BRATEDOR.Stockyard.Common.Data;
using BRATEDOR.Stockyard.Common.Data.UI;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace lanbeVia.StorePosition
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class StorePosListPage : BaseContentPage, IStorePosListPage, ISessionViewModelPage, IModalPage<IStorePosition>
    {
		int iListIndex = -1;

        DataTemplate CreateStorePosItemTemplate()
        {
            // The factory lambda runs once for each cell created, so no row shares its triggers or
            // labels with another.
            return new DataTemplate(() =>
            {
                // Paints the whole row yellow while the item's IsMarked matches "True". It goes on
                // the ContentView that wraps the grid, so the colour covers all four labels.
                var markedTrigger = new DataTrigger(typeof(ContentView))
                {
                    Binding = new Binding("IsMarked"),
                    Value = "True"
                };
                markedTrigger.Setters.Add(new Setter { Property = VisualElement.BackgroundColorProperty, Value = Color.Yellow });

                var grid = new Grid
                {
                    Margin = new Thickness(6, 0),
                    RowSpacing = 0
                };
                // The top auto-height row holds the key, description and count, and the second
                // holds the package text. Column 0 sizes to the key, and the two star columns
                // split the remaining width equally.
                grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });

                var keyLabel = new Label();
                Grid.SetRow(keyLabel, 0);
                Grid.SetColumn(keyLabel, 0);
                keyLabel.SetBinding(Label.TextProperty, "Key");
                keyLabel.Style = (Style)GetStaticResource("styleLabel");
                keyLabel.FontSize = Device.GetNamedSize(NamedSize.Micro, typeof(Label));
                grid.Children.Add(keyLabel);

                var descriptionLabel = new Label();
                Grid.SetRow(descriptionLabel, 0);
                Grid.SetColumn(descriptionLabel, 1);
                descriptionLabel.SetBinding(Label.TextProperty, "Description");
                descriptionLabel.Style = (Style)GetStaticResource("styleLabel");
                descriptionLabel.FontSize = Device.GetNamedSize(NamedSize.Large, typeof(Label));
                // While ExistPackage matches "True", the description switches from styleLabel to
                // styleValue and turns bold. When the trigger no longer matches, the values set
                // above come back.
                var existPackageTrigger = new DataTrigger(typeof(Label))
                {
                    Binding = new Binding("ExistPackage"),
                    Value = "True"
                };
                existPackageTrigger.Setters.Add(new Setter { Property = VisualElement.StyleProperty, Value = GetStaticResource("styleValue") });
                existPackageTrigger.Setters.Add(new Setter { Property = Label.FontAttributesProperty, Value = FontAttributes.Bold });
                descriptionLabel.Triggers.Add(existPackageTrigger);
                grid.Children.Add(descriptionLabel);

                var packageCountLabel = new Label();
                Grid.SetRow(packageCountLabel, 0);
                Grid.SetColumn(packageCountLabel, 2);
                packageCountLabel.SetBinding(Label.TextProperty, new Binding("PackageCount", converter: PackageCountToStringConverter));
                packageCountLabel.Style = (Style)GetStaticResource("styleLabel");
                grid.Children.Add(packageCountLabel);

                // Spans columns 1 and 2 in the second row, so the package text gets the full width
                // under the description and the count. Text that is too long is cut at its end.
                var packagesLabel = new Label();
                Grid.SetRow(packagesLabel, 1);
                Grid.SetColumn(packagesLabel, 1);
                Grid.SetColumnSpan(packagesLabel, 2);
                packagesLabel.SetBinding(Label.FormattedTextProperty, new Binding("Packages",
                    converter: (IValueConverter)GetStaticResource("convPackagesToString"),
                    converterParameter: _storePosList));
                packagesLabel.Style = (Style)GetStaticResource("styleLabel");
                packagesLabel.LineBreakMode = LineBreakMode.TailTruncation;
                grid.Children.Add(packagesLabel);

                var contentView = new ContentView();
                contentView.Triggers.Add(markedTrigger);
                contentView.Content = grid;

                return new ViewCell { View = contentView };
            });
        }

        /// <summary>
        /// Looks in the page's Resources first, then in Application.Current.Resources, so a page
        /// entry overrides an application entry with the same key. If neither has the key it
        /// returns null, so the casts at the call sites give a null style or converter rather than
        /// throwing.
        /// </summary>
        object GetStaticResource(string key)
        {
            object value;
            if (Resources != null && Resources.TryGetValue(key, out value))
                return value;
            if (Application.Current != null && Application.Current.Resources != null && Application.Current.Resources.TryGetValue(key, out value))
                return value;
            return null;
        }
    }
}
