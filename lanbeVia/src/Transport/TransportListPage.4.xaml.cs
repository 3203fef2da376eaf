/*
 * Builds the transport list's row layout in code: each row is a four-row grid with the article
 * key, a colored transport state, the package dimensions, a source-to-destination route, accept
 * and done buttons, and an operation-state strip on the right. Each row binds its data to its own
 * item, but commands and localized captions bind through the list's BindingContext, which is the
 * page-level view model. The view model therefore has to supply AcceptTransportCommand,
 * SetTransportDoneCommand and a Strings indexer. The explicit interface members let that view
 * model select a row, show or hide the gate lane indicator, and get back the view model.
 */
using System.Windows.Input;
using lanbeVia.Common;
using lanbeVia.Converter;
using BRATEDOR.Common.Formatting;
using BRATEDOR.Stockyard.Common;
using BRATEDOR.Stockyard.Common.Client;
using BRATEDOR.Stockyard.Common.Data;
using BRATEDOR.Stockyard.Common.Enum;
using BRATEDOR.Stockyard.Common.Extensions;
using BRATEDOR.Stockyard.Common.Services;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace lanbeVia.Transport
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TransportListPage : BaseContentPage, ITransportListPage, ISessionViewModelPage
    {
        public TransportListPage()
        {
            // Must run before the template is assigned, because _transportList is created from the
            // XAML here; the resource keys read inside the template also come from the page's
            // resources.
            InitializeComponent();

            // The factory runs once for each cell the list creates, so every control below is
            // built anew for each row; a missing resource key makes the Resources indexer throw at
            // that point.
            _transportList.ItemTemplate = new DataTemplate(() =>
            {
                var contextActions = new Xamarin.Forms.MenuItem();
                // The cell's own BindingContext is the row item, so Source: _transportList with a
                // BindingContext. path reaches the page view model instead.
                contextActions.SetBinding(Xamarin.Forms.MenuItem.CommandProperty, new Binding("BindingContext.AcceptTransportCommand", source: _transportList));
                // The "." path passes the whole row item as the command parameter, so the command
                // knows which transport was chosen.
                contextActions.SetBinding(Xamarin.Forms.MenuItem.CommandParameterProperty, new Binding("."));
                // The bracketed path calls the Strings indexer with the literal key, so the
                // caption follows whatever that indexer returns.
                contextActions.SetBinding(Xamarin.Forms.MenuItem.TextProperty, new Binding("BindingContext.Strings[TransportListAcceptTransport]", source: _transportList));

                var setTransportDone = new Xamarin.Forms.MenuItem();
                setTransportDone.SetBinding(Xamarin.Forms.MenuItem.CommandProperty, new Binding("BindingContext.SetTransportDoneCommand", source: _transportList));
                setTransportDone.SetBinding(Xamarin.Forms.MenuItem.CommandParameterProperty, new Binding("."));
                setTransportDone.SetBinding(Xamarin.Forms.MenuItem.TextProperty, new Binding("BindingContext.Strings[TransportListSetTransportDone]", source: _transportList));

                // Sits in the star-width column 0 and truncates at the tail, so long keys never
                // push the buttons off the row.
                var articleKey = new Label
                {
                    Style = (Style)this.Resources["styleValue"],
                    FontAttributes = FontAttributes.Bold,
                    LineBreakMode = LineBreakMode.TailTruncation,
                };
                Grid.SetRow(articleKey, 0);
                Grid.SetColumn(articleKey, 0);
                articleKey.SetBinding(Label.TextProperty, "ArticleInfo.Key");

                var transportState = new Label
                {
                    Style = (Style)this.Resources["styleLabel"],
                    LineBreakMode = LineBreakMode.TailTruncation,
                    Margin = new Thickness(3, 0),
                };
                // Text and foreground color both come from the transport's State, so the state
                // label changes as the state value changes.
                transportState.SetBinding(Label.TextProperty, "Transport.State.ValueText");
                transportState.SetBinding(Label.TextColorProperty, "Transport.State.ForeColor");

                // The Frame carries the state's BackColor behind the label, giving the state a
                // colored box instead of only colored text.
                var transportStateFrame = new Frame { Content = transportState };
                Grid.SetRow(transportStateFrame, 1);
                Grid.SetColumn(transportStateFrame, 0);
                transportStateFrame.SetBinding(VisualElement.BackgroundColorProperty, "Transport.State.BackColor");

                // Spans rows 0 and 1 in the auto-width column 1. It invokes the same command as
                // the first context action, so a tap and the menu both reach the view model with
                // the same row item.
                var acceptButton = new Button { BackgroundColor = Color.Tomato };
                Grid.SetRow(acceptButton, 0);
                Grid.SetColumn(acceptButton, 1);
                Grid.SetRowSpan(acceptButton, 2);
                acceptButton.SetBinding(Button.CommandProperty, new Binding("BindingContext.AcceptTransportCommand", source: _transportList));
                acceptButton.SetBinding(Button.CommandParameterProperty, new Binding("."));
                acceptButton.SetBinding(Button.TextProperty, new Binding("BindingContext.Strings[TransportListAcceptTransport]", source: _transportList));

                // Mirrors the accept button in column 2 and uses the second context action's
                // command and caption.
                var doneButton = new Button { BackgroundColor = Color.ForestGreen };
                Grid.SetRow(doneButton, 0);
                Grid.SetColumn(doneButton, 2);
                Grid.SetRowSpan(doneButton, 2);
                doneButton.SetBinding(Button.CommandProperty, new Binding("BindingContext.SetTransportDoneCommand", source: _transportList));
                doneButton.SetBinding(Button.CommandParameterProperty, new Binding("."));
                doneButton.SetBinding(Button.TextProperty, new Binding("BindingContext.Strings[TransportListSetTransportDone]", source: _transportList));

                var sizeLabel = new Label { Style = (Style)this.Resources["styleLabel"] };
                sizeLabel.SetBinding(Label.TextProperty, new Binding("BindingContext.Strings[PackageSizeShortLabel]", source: _transportList));

                var lengthValue = new Label { Style = (Style)this.Resources["styleValue"] };
                // The same convLengthValue converter formats length, width and height alike, so
                // all three dimensions appear in one format.
                lengthValue.SetBinding(Label.TextProperty, new Binding("Package.Length", converter: (Resources["convLengthValue"] as IValueConverter)));

                var widthValue = new Label { Style = (Style)this.Resources["styleValue"] };
                widthValue.SetBinding(Label.TextProperty, new Binding("Package.Width", converter: (Resources["convLengthValue"] as IValueConverter)));

                var heightValue = new Label { Style = (Style)this.Resources["styleValue"] };
                heightValue.SetBinding(Label.TextProperty, new Binding("Package.Height", converter: (Resources["convLengthValue"] as IValueConverter)));

                // The children read as caption, length, "x", width, "x", height; for example 120,
                // 80 and 60 become "120 x 80 x 60" after the caption.
                var packageSize = new StackLayout
                {
                    Orientation = StackOrientation.Horizontal,
                    HorizontalOptions = LayoutOptions.CenterAndExpand,
                    Children = {
                        sizeLabel,
                        lengthValue,
                        new Label { Text = "x", Style = (Style)this.Resources["styleLabel"] },
                        widthValue,
                        new Label { Text = "x", Style = (Style)this.Resources["styleLabel"] },
                        heightValue,
                    }
                };
                Grid.SetRow(packageSize, 2);
                Grid.SetColumn(packageSize, 0);
                // Spans columns 0 to 2 only, leaving column 3 to the operation-state strip.
                Grid.SetColumnSpan(packageSize, 3);

                var sourceLabel = new Label { Style = (Style)this.Resources["styleValue"], FontSize = Device.GetNamedSize(NamedSize.Large, typeof(Label)), FontAttributes = FontAttributes.Bold, HorizontalOptions = LayoutOptions.CenterAndExpand, LineBreakMode = LineBreakMode.TailTruncation };
                Grid.SetColumn(sourceLabel, 0);
                sourceLabel.SetBinding(Label.TextProperty, "Transport.Source.Description");

                // The arrow sits in the auto column between two star columns, so source and
                // destination split the remaining width equally.
                var arrow = new lanbeVia.Controls.SvgImage { HeightRequest = 30 };
                Grid.SetColumn(arrow, 1);
                arrow.SetValue(lanbeVia.Controls.SvgImage.ResourceNameProperty, "lanbeVia.Resources.IkTransportRight.svg");

                var destinationLabel = new Label { Style = (Style)this.Resources["styleValue"], FontSize = Device.GetNamedSize(NamedSize.Large, typeof(Label)), FontAttributes = FontAttributes.Bold, HorizontalOptions = LayoutOptions.CenterAndExpand, LineBreakMode = LineBreakMode.TailTruncation };
                Grid.SetColumn(destinationLabel, 2);
                destinationLabel.SetBinding(Label.TextProperty, "Transport.Destination.Description");

                // No rows are defined, so all three children share one row and differ only by
                // column.
                var route = new Grid
                {
                    ColumnDefinitions = new ColumnDefinitionCollection
                    {
                        new ColumnDefinition { Width = GridLength.Star },
                        new ColumnDefinition { Width = GridLength.Auto },
                        new ColumnDefinition { Width = GridLength.Star },
                    },
                    Children = { sourceLabel, arrow, destinationLabel }
                };
                Grid.SetRow(route, 3);
                Grid.SetColumn(route, 0);
                Grid.SetColumnSpan(route, 3);

                var operationState = new Label { Style = (Style)this.Resources["styleOperationState"] };
                // Column 3 spans all four rows, forming a vertical strip on the right edge whose
                // color comes from OperationState through OperationStateToBackColorConverter.
                Grid.SetColumn(operationState, 3);
                Grid.SetRowSpan(operationState, 4);
                operationState.SetBinding(VisualElement.BackgroundColorProperty, new Binding("OperationState", converter: OperationStateToBackColorConverter.Default));

                // The context actions repeat the two buttons' commands, so both actions are also
                // reachable from the row's context menu.
                return new ViewCell
                {
                    ContextActions = { contextActions, setTransportDone },
                    View = new Grid
                    {
                        Margin = new Thickness(6, 0, 0, 0),
                        RowSpacing = 0,
                        RowDefinitions = new RowDefinitionCollection
                        {
                            new RowDefinition { Height = GridLength.Auto },
                            new RowDefinition { Height = GridLength.Auto },
                            new RowDefinition { Height = GridLength.Auto },
                            new RowDefinition { Height = GridLength.Auto },
                        },
                        ColumnDefinitions = new ColumnDefinitionCollection
                        {
                            new ColumnDefinition { Width = GridLength.Star },
                            new ColumnDefinition { Width = GridLength.Auto },
                            new ColumnDefinition { Width = GridLength.Auto },
                            new ColumnDefinition { Width = GridLength.Auto },
                        },
                        Children = {
                            articleKey,
                            transportStateFrame,
                            acceptButton,
                            doneButton,
                            packageSize,
                            route,
                            operationState,
                        }
                    }
                };
            });
        }


        /// <summary>
        /// The page offers no refresh command through this interface; callers get null.
        /// </summary>
        ICommand ITransportListPage.RefreshCommand => null;

        /// <summary>
        /// Setting SelectedItem lets the view model move the list's selection from code without the
        /// user tapping a row.
        /// </summary>
        void ITransportListPage.SelectItem(IStoreCommissTransportDetail item)
        {
            _transportList.SelectedItem = item;
        }
        void ITransportListPage.ShowGateLaneIndicator()
        {
            // The indicator is made visible before Focus is called, because an element that is not
            // visible cannot take focus.
            gateLaneIndicator.IsVisible = true;
            gateLaneIndicator.Focus();
        }
        void ITransportListPage.HideGateLaneIndicator()
        {
            // Only visibility changes here; focus is not moved elsewhere.
            gateLaneIndicator.IsVisible = false;
        }

        /// <summary>
        /// The as-cast yields null when the BindingContext is unset or is not an ISessionViewModel,
        /// so callers must handle a null view model.
        /// </summary>
        ISessionViewModel ISessionViewModelPage.ViewModel => this.BindingContext as ISessionViewModel;
    }
}
