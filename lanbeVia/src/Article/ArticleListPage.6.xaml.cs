/*
 * Builds the article list's row template: each row is a ViewCell whose yellow two-row,
 * three-column grid shows a bold truncated description, a selection checkbox, the article key and
 * an operation-state colour strip. Each control binds to the row item's Description, IsSelected,
 * Key and OperationState. Styles and the description converter are looked up by key in the page's
 * Resources whenever a cell is built.
 */
using System;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using BRATEDOR.Stockyard.Common.Data;

using lanbeVia.Common;
using lanbeVia.Converter;

namespace lanbeVia.Article
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ArticleListPage : BaseContentPage, IArticleListPage, ISessionViewModelPage
    {
        #region Constructors

        public ArticleListPage()
        {
            // Loads the XAML, which fills Resources with the keys the template reads.
            InitializeComponent();

            // The factory runs once per created cell, so each resource lookup and the _articleList
            // value below are read at that moment, not when the constructor runs.
            Template = new DataTemplate(() =>
                {
                    // Row 0 spans columns 0 and 1, so a long description stops at the state strip
                    // and is cut with an ellipsis.
                    Label lblDescription = new Label()
                    {
                        Style = (Style)Resources["styleValue"],
                        FontAttributes = FontAttributes.Bold,
                        LineBreakMode = LineBreakMode.TailTruncation
                    };
                    Grid.SetRow(lblDescription, 0);
                    Grid.SetColumn(lblDescription, 0);
                    Grid.SetColumnSpan(lblDescription, 2);

                    // The converter gets _articleList as its parameter, as the field stood when
                    // this cell was built.
                    lblDescription.SetBinding(Label.FormattedTextProperty, new Binding()
                    {
                        Converter = (IValueConverter)Resources["convArticleDescrToString"],
                        ConverterParameter = _articleList,
                        Path = "Description"
                    });

                    CheckBox chkSelected = new CheckBox();
                    Grid.SetRow(chkSelected, 1);
                    Grid.SetColumn(chkSelected, 0);

                    // With no Mode set, this uses IsChecked's default binding mode.
                    chkSelected.SetBinding(CheckBox.IsCheckedProperty, new Binding()
                    {
                        Path = "IsSelected"
                    });

                    Label lblKey = new Label()
                    {
                        HorizontalOptions = LayoutOptions.CenterAndExpand,
                        Style = (Style)Resources["styleValue"]
                    };
                    Grid.SetRow(lblKey, 1);
                    Grid.SetColumn(lblKey, 1);

                    lblKey.SetBinding(Label.TextProperty, new Binding()
                    {
                        Path = "Key"
                    });

                    // No row is set, so it starts in row 0 and spans both rows in the right-hand
                    // Auto column.
                    Label lblOperationState = new Label()
                    {
                        Style = (Style)Resources["styleOperationState"]
                    };
                    Grid.SetColumn(lblOperationState, 2);
                    Grid.SetRowSpan(lblOperationState, 2);

                    // The converter turns the item's OperationState into the strip's background
                    // colour.
                    lblOperationState.SetBinding(Label.BackgroundColorProperty, new Binding()
                    {
                        Converter = OperationStateToBackColorConverter.Default,
                        Path = "OperationState"
                    });

                    // Columns are Auto, Star and Auto, so the key column takes the leftover width
                    // between the checkbox and the state strip.
                    Grid gridCell = new Grid()
                    {
                        Margin = new Thickness(6, 0, 0, 0),
                        RowSpacing = 0,
                        BackgroundColor = Color.Yellow,
                        RowDefinitions = { new RowDefinition() { Height = GridLength.Auto }, new RowDefinition() { Height = GridLength.Auto } },
                        ColumnDefinitions = { new ColumnDefinition() { Width = GridLength.Auto }, new ColumnDefinition() { Width = GridLength.Star }, new ColumnDefinition() { Width = GridLength.Auto } },
                        Children =
                        {
                            lblDescription,

                            chkSelected,

                            lblKey,

                            lblOperationState
                        }
                    };

                    ViewCell cell = new ViewCell()
                    {
                        View = gridCell
                    };

                    return cell;
                }
            );
        }

        #endregion
    }
}
