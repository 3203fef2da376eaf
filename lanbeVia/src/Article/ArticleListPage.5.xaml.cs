/*
 * Builds the row template for the article list. Each item becomes a two-row grid with a selection
 * checkbox and a colored state marker spanning both rows, the description above the key in the
 * middle, and state and operation texts on the right. Every view's bindings resolve against the
 * item and its State sub-object.
 */
using BRATEDOR.Stockyard.Common.Data;
using lanbeVia.Common;
using Xamarin.Forms;

namespace lanbeVia.Article
{
	public partial class ArticleListPage : BaseContentPage, IArticleListPage, ISessionViewModelPage
	{
		#region → Layout

		private DataTemplate CreateArticleItemTemplate()
		{
			return new DataTemplate(() =>
			{
				// Only column 2 is Star, so the description and key take the leftover width while
				// the other columns size to their content; Children.Add takes column first, then
				// row.
				var itemGrid = new Grid
				{
					ColumnDefinitions =
					{
						new ColumnDefinition { Width = GridLength.Auto },
						new ColumnDefinition { Width = GridLength.Auto },
						new ColumnDefinition { Width = GridLength.Star },
						new ColumnDefinition { Width = GridLength.Auto }
					},
					RowDefinitions =
					{
						new RowDefinition { Height = GridLength.Auto },
						new RowDefinition { Height = GridLength.Auto }
					}
				};
				// Binding the context to "." hands the item itself to every child view.
				itemGrid.SetBinding(BindableObject.BindingContextProperty, ".");

				var selectionCheckBox = new CheckBox();
				// TwoWay writes each checkbox toggle back to the item's IsSelected.
				selectionCheckBox.SetBinding(CheckBox.IsCheckedProperty, nameof(IArticleProductInfo.IsSelected), BindingMode.TwoWay);
				Grid.SetRowSpan(selectionCheckBox, 2);
				itemGrid.Children.Add(selectionCheckBox, 0, 0);

				var stateMarker = new BoxView { WidthRequest = 6 };
				stateMarker.SetBinding(BoxView.ColorProperty, "State.BackColor");
				// The marker and the state text both hide when State.IsDefined is false.
				stateMarker.SetBinding(VisualElement.IsVisibleProperty, "State.IsDefined");
				Grid.SetRowSpan(stateMarker, 2);
				itemGrid.Children.Add(stateMarker, 1, 0);

				var descriptionLabel = new Label { FontAttributes = FontAttributes.Bold };
				descriptionLabel.SetBinding(Label.TextProperty, nameof(IArticleProductInfo.Description));
				itemGrid.Children.Add(descriptionLabel, 2, 0);

				var keyLabel = new Label();
				keyLabel.SetBinding(Label.TextProperty, nameof(IArticleProductInfo.Key));
				itemGrid.Children.Add(keyLabel, 2, 1);

				var stateLabel = new Label { HorizontalTextAlignment = TextAlignment.End };
				stateLabel.SetBinding(Label.TextProperty, "State.ValueText");
				stateLabel.SetBinding(Label.TextColorProperty, "State.ForeColor");
				stateLabel.SetBinding(VisualElement.IsVisibleProperty, "State.IsDefined");
				itemGrid.Children.Add(stateLabel, 3, 0);

				var operationStateLabel = new Label { HorizontalTextAlignment = TextAlignment.End };
				operationStateLabel.SetBinding(Label.TextProperty, nameof(IArticleProductInfo.OperationState), BindingMode.TwoWay);
				itemGrid.Children.Add(operationStateLabel, 3, 1);

				// The grid is wrapped in a ViewCell because the template must yield a cell, not a
				// bare view.
				return new ViewCell { View = itemGrid };
			});
		}

		#endregion
	}
}
