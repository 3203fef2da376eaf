/*
 * Builds, in code, the row layout for the article list: a ViewCell with four context-menu actions
 * and a four-column grid showing the description, key, selection checkbox, state badge, a state
 * button and an operation-state strip. Row controls bind to the row's item, while commands, menu
 * texts and the button column's visibility bind through _articleList's BindingContext, so they
 * reach the list's view model instead. Styles and converters come from FindStaticResource, which
 * checks page resources before application resources.
 */
using lanbeVia.Common;
using lanbeVia.Converter;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace lanbeVia.Article
{
    public partial class ArticleListPage : BaseContentPage, IArticleListPage
    {
        private DataTemplate LoadDataTemplate()
        {
            // The lambda is stored here, not run; Xamarin.Forms calls it whenever it needs a new
            // cell, so each cell gets its own set of controls and bindings.
            var template = new DataTemplate(() =>
            {
                var viewCell = new ViewCell();
                var onCollectMenuItem = new MenuItem();
                // Setting source to _articleList makes the path "BindingContext.X" resolve on the
                // list's view model, not on the row item; the parameter bound to "." then hands
                // the row's item to the command so it knows which article to act on.
                onCollectMenuItem.SetBinding(MenuItem.CommandProperty, new Binding("BindingContext.SetArticleFabricationHoldCommand", source: _articleList));
                onCollectMenuItem.SetBinding(MenuItem.CommandParameterProperty, new Binding("."));
                // The menu text is read from the view model's Strings indexer with a fixed key;
                // the same pattern repeats for the other three menu items.
                onCollectMenuItem.SetBinding(MenuItem.TextProperty, new Binding("BindingContext.Strings[ArticleListSetFabHold]", source: _articleList));
                viewCell.ContextActions.Add(onCollectMenuItem);
                var onLoadedMenuItem = new MenuItem();
                onLoadedMenuItem.SetBinding(MenuItem.CommandProperty, new Binding("BindingContext.SetArticleQualityCheckHoldCommand", source: _articleList));
                onLoadedMenuItem.SetBinding(MenuItem.CommandParameterProperty, new Binding("."));
                onLoadedMenuItem.SetBinding(MenuItem.TextProperty, new Binding("BindingContext.Strings[ArticleListSetQCHold]", source: _articleList));
                viewCell.ContextActions.Add(onLoadedMenuItem);
                var onUnloadedMenuItem = new MenuItem();
                onUnloadedMenuItem.SetBinding(MenuItem.CommandProperty, new Binding("BindingContext.ResetArticleQualityCheckCommand", source: _articleList));
                onUnloadedMenuItem.SetBinding(MenuItem.CommandParameterProperty, new Binding("."));
                onUnloadedMenuItem.SetBinding(MenuItem.TextProperty, new Binding("BindingContext.Strings[ArticleListResetQC]", source: _articleList));
                viewCell.ContextActions.Add(onUnloadedMenuItem);
                var onScrapMenuItem = new MenuItem();
                onScrapMenuItem.SetBinding(MenuItem.CommandProperty, new Binding("BindingContext.ScrapArticleCommand", source: _articleList));
                onScrapMenuItem.SetBinding(MenuItem.CommandParameterProperty, new Binding("."));
                onScrapMenuItem.SetBinding(MenuItem.TextProperty, new Binding("BindingContext.Strings[ArticleListScrapArticle]", source: _articleList));
                viewCell.ContextActions.Add(onScrapMenuItem);

                // If the key is found in neither resource dictionary, FindStaticResource returns
                // null and the cast yields a null Style.
                var descriptionLabel = new Label { Style = (Style)FindStaticResource("styleValue"), FontAttributes = FontAttributes.Bold, LineBreakMode = LineBreakMode.TailTruncation };
                Grid.SetRow(descriptionLabel, 0);
                Grid.SetColumn(descriptionLabel, 0);
                // Spanning columns 0 and 1 lets the description use the checkbox column's width as
                // well as the star-sized key column.
                Grid.SetColumnSpan(descriptionLabel, 2);
                // The list view itself is passed as the converter parameter.
                descriptionLabel.SetBinding(Label.FormattedTextProperty, new Binding("Description", converter: (IValueConverter)FindStaticResource("convArticleDescrToString"), converterParameter: _articleList));

                var stateButtonLayout = new StackLayout();
                Grid.SetRow(stateButtonLayout, 0);
                Grid.SetColumn(stateButtonLayout, 2);
                Grid.SetRowSpan(stateButtonLayout, 2);
                // One view-model flag shows or hides the button column in every row at once.
                stateButtonLayout.SetBinding(VisualElement.IsVisibleProperty, new Binding("BindingContext.ShowStateButton", source: _articleList));
                var qualityCheckHoldButton = new Button();
                // Uses the same State.IsDefined condition as the state frame, so the button (rows
                // 0–1) and the badge (row 2) in column 2 appear together.
                qualityCheckHoldButton.SetBinding(VisualElement.IsVisibleProperty, new Binding("State.IsDefined"));
                qualityCheckHoldButton.SetBinding(Button.CommandParameterProperty, new Binding("."));
                qualityCheckHoldButton.SetBinding(Button.TextProperty, new Binding("BindingContext.Strings[ArticleListSetQCHold]", source: _articleList));
                qualityCheckHoldButton.SetBinding(Button.CommandProperty, new Binding("BindingContext.SetArticleQualityCheckHoldCommand", source: _articleList));
                stateButtonLayout.Children.Add(qualityCheckHoldButton);

                // Spans rows 1 and 2 beside the checkbox; column 1 is the only star-sized column,
                // so the key takes the remaining width.
                var keyLabel = new Label { Style = (Style)FindStaticResource("styleValue"), HorizontalOptions = LayoutOptions.StartAndExpand, VerticalOptions = LayoutOptions.Center };
                Grid.SetRow(keyLabel, 1);
                Grid.SetColumn(keyLabel, 1);
                Grid.SetRowSpan(keyLabel, 2);
                keyLabel.SetBinding(Label.TextProperty, new Binding("Key"));

                var selectCheckBox = new CheckBox();
                Grid.SetRow(selectCheckBox, 1);
                Grid.SetColumn(selectCheckBox, 0);
                Grid.SetRowSpan(selectCheckBox, 2);
                // The binding has no explicit mode, so whether unchecking writes back to
                // IsSelected depends on IsCheckedProperty's default binding mode.
                selectCheckBox.SetBinding(CheckBox.IsCheckedProperty, new Binding("IsSelected"));

                var stateLabel = new Label { Style = (Style)FindStaticResource("styleLabel"), LineBreakMode = LineBreakMode.TailTruncation };
                stateLabel.SetBinding(Label.TextProperty, new Binding("State.ValueText"));
                stateLabel.SetBinding(Label.TextColorProperty, new Binding("State.ForeColor"));
                // The fixed width of 120 keeps badges the same size across rows; the frame carries
                // the background colour while the inner label carries the text colour.
                var stateFrame = new Frame { Style = (Style)FindStaticResource("styleStateBox"), WidthRequest = 120, Content = stateLabel };
                Grid.SetRow(stateFrame, 2);
                Grid.SetColumn(stateFrame, 2);
                stateFrame.SetBinding(VisualElement.BackgroundColorProperty, new Binding("State.BackColor"));
                stateFrame.SetBinding(VisualElement.IsVisibleProperty, new Binding("State.IsDefined"));

                var operationStateLabel = new Label { Style = (Style)FindStaticResource("styleOperationState") };
                // No row is set, so it starts in row 0; spanning all four rows gives a full-height
                // strip at the right edge coloured by OperationState.
                Grid.SetColumn(operationStateLabel, 3);
                Grid.SetRowSpan(operationStateLabel, 4);
                operationStateLabel.SetBinding(VisualElement.BackgroundColorProperty, new Binding("OperationState", converter: OperationStateToBackColorConverter.Default));

                // The left margin of 6 and zero row spacing apply to the whole row; row 3 holds no
                // control of its own and is only covered by the operation-state strip's span.
                viewCell.View = new Grid
                {
                    Margin = new Thickness(6, 0, 0, 0),
                    RowSpacing = 0,
                    RowDefinitions =
                    {
                        new RowDefinition { Height = GridLength.Auto },
                        new RowDefinition { Height = GridLength.Auto },
                        new RowDefinition { Height = GridLength.Auto },
                        new RowDefinition { Height = GridLength.Auto }
                    },
                    ColumnDefinitions =
                    {
                        new ColumnDefinition { Width = GridLength.Auto },
                        new ColumnDefinition { Width = GridLength.Star },
                        new ColumnDefinition { Width = GridLength.Auto },
                        new ColumnDefinition { Width = GridLength.Auto }
                    },
                    Children =
                    {
                        descriptionLabel,
                        stateButtonLayout,
                        keyLabel,
                        selectCheckBox,
                        stateFrame,
                        operationStateLabel
                    }
                };
                return viewCell;
            });
            return template;
        }

        private object FindStaticResource(string key)
        {
            // Page resources are checked first, so a page entry with the same key overrides the
            // application-wide one.
            if (Resources != null && Resources.TryGetValue(key, out var value))
                return value;
            // The null-conditional guards against there being no current Application.
            var appResources = Application.Current?.Resources;
            if (appResources != null && appResources.TryGetValue(key, out value))
                return value;
            // Callers cast the result without a check, so a missing key leaves the control with no
            // style or converter rather than raising an error here.
            return null;
        }

    }
}
