/*
 * Builds a delivery-unit check page around a view model that is set once as both the field and the
 * BindingContext. Scans are forwarded to the view model. A correct-scan event raised by the view
 * model is subscribed in the constructor and unsubscribed in CloseOnCancel, so those two calls
 * must stay paired. Taps on list items become store-in, waiting-state or back-barcode actions,
 * chosen by the item's article state and validity. Toolbar handlers open an identifier entry page
 * or start printer sharing. The list cell is assembled in code, and its buttons reach the page
 * view model through the list's BindingContext.
 */
using lanbeVia.Common;
using lanbeVia.Converter;
using lanbeVia.Identification;
using lanbeVia.ScanInput;
using BRATEDOR.Barcode.Definitions;
using BRATEDOR.Stockyard.Common;
using BRATEDOR.Stockyard.Common.Data;
using BRATEDOR.Stockyard.Common.Enum;
using BRATEDOR.Stockyard.Common.Model;
using BRATEDOR.Stockyard.Common.Scan.Data;
using System;
using System.Threading.Tasks;
using TinyMessenger;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace lanbeVia.DeliveryUnit
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DeliveryUnitCheckPage : BaseContentPage, IDeliveryUnitCheckPage, ISessionViewModelPage
    {
        /// <summary>
        /// The view model becomes the BindingContext here, so every binding on the page resolves
        /// against it. Its title is copied once, so later changes to viewModel.Title do not reach
        /// the page.
        /// </summary>
        public DeliveryUnitCheckPage(IDeliveryUnitCheckViewModel viewModel)
        {
            InitializeComponent();
            _viewModel = viewModel;
            BindingContext = viewModel;
            Title = viewModel.Title;

            // The subscription keeps this page reachable from the view model until CloseOnCancel
            // removes the handler.
            viewModel.OnCorrectDeliveryUnitScanned += HandleCorrectDeliveryUnitScanned;
        }

        /// <summary>
        /// Detaches the correct-scan handler so a closed page no longer reacts to scans. It always
        /// reports true, so closing is never refused.
        /// </summary>
        public Task<bool> CloseOnCancel()
        {
            IDeliveryUnitCheckViewModel viewModel = _viewModel.AssertNotNull(nameof(_viewModel));
            viewModel.OnCorrectDeliveryUnitScanned -= HandleCorrectDeliveryUnitScanned;
            return Task.FromResult(true);
        }

        #region ContextActions

        private void ValueCell_OnTapped(object sender, EventArgs e)
        {
            // The tapped item is read from the ListView's SelectedItem. Nothing happens when the
            // BindingContext is not the concrete DeliveryUnitCheckViewModel or when no item is
            // selected.
            if (BindingContext is DeliveryUnitCheckViewModel vm && ((ListView)sender).SelectedItem != null)
            {
                DeliveryUnitItem deliveryUnitItem = (DeliveryUnitItem)((ListView)sender).SelectedItem;
                // The item handling is started on a thread-pool task and not awaited, so the tap
                // handler returns at once.
                _ = Task.Run(() => OnTappedDeliveryUnitItem_Async(deliveryUnitItem));
            }
        }

        /// <summary>
        /// At most one action runs per tap. The article-state branch acts only for Ordered, Noted
        /// or NotedProceed, while the later check acts only for Excess. For example, an item with a
        /// StockyardArticleState and ValidState Ordered opens store-in and then skips the Excess
        /// check.
        /// </summary>
        private async Task OnTappedDeliveryUnitItem_Async(IDeliveryUnitItem item)
        {
            IDeliveryUnitCheckViewModel model = _viewModel.AssertNotNull(nameof(_viewModel));

            // An item with no article product state skips straight to the Excess check.
            if (item.ArticleProductState != null)
            {
                switch (item.ArticleProductState)
                {
                    // Only stockyard article states lead to store-in or the waiting-state info.
                    // Every other state type falls to the default branch and does nothing.
                    case StockyardArticleState _:
                        if (item.ValidState == OperationState.Ordered)
                        {
                            await model.OpenArticleStoreInCommand(item);
                        }
                        else if (item.ValidState == OperationState.Noted || item.ValidState == OperationState.NotedProceed)
                        {
                            await model.ShowDeliveryUnitItemWaitingStateInfoAsync_Async(item);
                        }
                        break;
                    default:
                        //No Action for Box or Container, not navigable
                        break;
                }
            }

            // An excess item asks for a back barcode only while it has none and its document is
            // not marked unknown. Once BackBarcode is set, further taps no longer open the input.
            if (item.ValidState == OperationState.Excess && item.BackBarcode == null && item.DeliveryUnitDocument.IsUnknown == false)
            {
                await model.OpenBackBarcodeInputAsync(item);
            }
        }

        #endregion ContextActions

        private void OnToolbandClickedIdentifier(object sender, EventArgs e)
        {
            // The work is posted to the main thread because it creates a page and pushes it onto
            // the navigation stack.
            Device.BeginInvokeOnMainThread(async () =>
            {
                EntryDeliveryUnitIdentifierPage optionPage = new EntryDeliveryUnitIdentifierPage();
                IEntryDeliveryUnitIdentifierViewModel model = optionPage._viewModel.AssertNotNull(nameof(optionPage._viewModel));
                // The entry page's data is loaded from the current identification before the page
                // is pushed, so it appears already filled.
                _ = await optionPage.LoadDataAsync(_viewModel.SavelIdentification);
                // The UpdateState result is discarded and not awaited, so the push can happen
                // before the state update finishes.
                _ = model.UpdateState();
                await Navigation.PushAsync(optionPage);
            });
        }

        private void OnToolbandClickedShareWithPrinter(object sender, EventArgs e)
        {
            // Sharing runs without blocking the toolbar tap. The continuation fires only when the
            // task faults and hands it to HandleExceptions; successful or cancelled runs get no
            // continuation.
            _ = _viewModel.ShareWithPrinter_Async().ContinueWith((t) => HandleExceptions(t),
             TaskContinuationOptions.OnlyOnFaulted);
        }

        /// <summary>
        /// The server state is refreshed first so that the IsReported check that follows sees the
        /// updated value.
        /// </summary>
        private void NotifyServerStateChanged()
        {
            IDeliveryUnitCheckViewModel viewModel = _viewModel.AssertNotNull(nameof(_viewModel));
            viewModel.UpdateDeliveryServerState();
            CheckIfDocumentIsReportable();
        }

        /// <summary>
        /// This is async void, so the caller does not wait for the navigation. A reported document
        /// sends the user back to the root page.
        /// </summary>
        private async void CheckIfDocumentIsReportable()
        {
            IDeliveryUnitCheckViewModel viewModel = _viewModel.AssertNotNull(nameof(_viewModel));
            if (viewModel.IsReported)
            {
                await Navigation.PopToRootAsync();
            }
        }

        /// <summary>
        /// The scan is passed to the view model without awaiting it. True is returned immediately,
        /// whatever the outcome of the scan.
        /// </summary>
        public Task<bool> NotifyTriggerBarcodeScanned(ITriggerScanData scanData)
        {
            IDeliveryUnitCheckViewModel viewModel = _viewModel.AssertNotNull(nameof(_viewModel));
            _ = viewModel.Scan(scanData);

            return Task.FromResult(true);
        }

        /// <summary>
        /// The event may be raised off the UI thread, so the page work is marshalled to the main
        /// thread. The returned task is not awaited.
        /// </summary>
        private void HandleCorrectDeliveryUnitScanned(object sender, EventArgs e)
        {
            Device.InvokeOnMainThreadAsync(OpenDeliveryUnitPage);
        }

        private async Task OpenDeliveryUnitPage()
        {
            IDeliveryUnitCheckViewModel viewModel = _viewModel.AssertNotNull(nameof(_viewModel));
            //Top message only if we are on top and the number of pages in navigationstack are 1 number of page == 1(home page on initalization)
            if (Navigation.NavigationStack.Count == 1)
            {
                viewModel.ShowDeliveryUnitCorrectInfo();
            }
        }

        #region ItemTemplate

        /// <summary>
        /// Keys are looked up in the page resources first, then in the application resources, and
        /// null is returned when neither has them. The callers cast the result to Style or
        /// IValueConverter, so a missing key gives a null style or converter, while an entry of
        /// another type makes the cast throw.
        /// </summary>
        private object FindStaticResource(string key)
        {
            if (Resources != null && Resources.TryGetValue(key, out object value))
            {
                return value;
            }
            if (Application.Current != null && Application.Current.Resources.TryGetValue(key, out value))
            {
                return value;
            }
            return null;
        }

        /// <summary>
        /// Builds one list cell per item, with the item as the cell's BindingContext. Bindings with
        /// source _deliveryUnitItemList and a path starting with BindingContext reach the page view
        /// model through the list. That is how commands and localized Strings entries are found
        /// from inside a cell.
        /// </summary>
        private ViewCell LoadDeliveryUnitItemTemplate()
        {
            ViewCell cell = new ViewCell();

            MenuItem resetMenuItem = new MenuItem();
            resetMenuItem.SetBinding(MenuItem.CommandProperty, new Binding("BindingContext.ResetDeliveryUnitItemCommand", source: _deliveryUnitItemList));
            // The path "." binds the item itself, so each command receives the tapped item as its
            // parameter.
            resetMenuItem.SetBinding(MenuItem.CommandParameterProperty, new Binding("."));
            resetMenuItem.SetBinding(MenuItem.TextProperty, new Binding("BindingContext.Strings[DeliveryUnitItemReset]", source: _deliveryUnitItemList));
            // The context menu repeats the reset and set-checked commands of the in-cell buttons
            // below, with the same bindings.
            cell.ContextActions.Add(resetMenuItem);

            MenuItem checkedMenuItem = new MenuItem();
            checkedMenuItem.SetBinding(MenuItem.CommandProperty, new Binding("BindingContext.SetDeliveryUnitItemCheckedCommand", source: _deliveryUnitItemList));
            checkedMenuItem.SetBinding(MenuItem.CommandParameterProperty, new Binding("."));
            checkedMenuItem.SetBinding(MenuItem.TextProperty, new Binding("BindingContext.Strings[DeliveryUnitItemSetChecked]", source: _deliveryUnitItemList));
            cell.ContextActions.Add(checkedMenuItem);

            Grid grid = new Grid
            {
                Margin = new Thickness(6, 0, 0, 0),
                RowSpacing = 0,
                ColumnSpacing = 0,
            };
            // Three auto-height rows hold, in order, the description, the key and size, and the
            // amount, state and position.
            grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            // Five columns: column 0 is auto and column 1 takes the remaining width for the text.
            // Columns 2 and 3 hold the two buttons and the state box, and column 4 holds the
            // operation-state marker.
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });

            // Article description
            Label descriptionLabel = new Label();
            Grid.SetRow(descriptionLabel, 0);
            Grid.SetColumn(descriptionLabel, 0);
            // Spanning columns 0 and 1 keeps the description clear of the buttons in columns 2 and
            // 3.
            Grid.SetColumnSpan(descriptionLabel, 2);
            descriptionLabel.SetBinding(Label.TextProperty, new Binding("ArticleInfo.Description"));
            descriptionLabel.Style = (Style)FindStaticResource("styleValue");
            descriptionLabel.FontAttributes = FontAttributes.Bold;
            grid.Children.Add(descriptionLabel);

            // Article key and size
            StackLayout keyStack = new StackLayout
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Spacing = 0,
            };
            Grid.SetRow(keyStack, 1);
            Grid.SetColumn(keyStack, 0);
            Grid.SetColumnSpan(keyStack, 2);
            // The stack orientation follows the view model's LayoutType through the converter, so
            // the size can sit beside the key or below it.
            keyStack.SetBinding(StackLayout.OrientationProperty, new Binding("BindingContext.LayoutType", converter: LayoutTypeToStackOrientationConverter, source: _deliveryUnitItemList));

            Label keyLabel = new Label();
            keyLabel.SetBinding(Label.TextProperty, new Binding("ArticleInfo.Key"));
            keyLabel.Style = (Style)FindStaticResource("styleLabel");
            // The key's horizontal alignment depends on IsSizeValid, which also controls whether
            // the size stack is shown.
            keyLabel.SetBinding(View.HorizontalOptionsProperty, new Binding("IsSizeValid", converter: IsSizeValidToHorOptConverter));
            keyLabel.VerticalOptions = LayoutOptions.CenterAndExpand;
            keyLabel.FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label));
            keyLabel.LineBreakMode = LineBreakMode.TailTruncation;
            keyStack.Children.Add(keyLabel);

            StackLayout sizeStack = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.StartAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand,
            };
            // Length and width are hidden together whenever IsSizeValid is false.
            sizeStack.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsSizeValid"));

            Label lengthCaptionLabel = new Label();
            lengthCaptionLabel.SetBinding(Label.TextProperty, new Binding("BindingContext.Strings[DuItemLengthShortLabel]", source: _deliveryUnitItemList));
            lengthCaptionLabel.Style = (Style)FindStaticResource("styleLabel");
            sizeStack.Children.Add(lengthCaptionLabel);

            Label lengthLabel = new Label();
            lengthLabel.SetBinding(Label.TextProperty, new Binding("Length", converter: (IValueConverter)FindStaticResource("convLengthValue")));
            lengthLabel.Style = (Style)FindStaticResource("styleValue");
            sizeStack.Children.Add(lengthLabel);

            Label widthCaptionLabel = new Label();
            widthCaptionLabel.SetBinding(Label.TextProperty, new Binding("BindingContext.Strings[DuItemWidthShortLabel]", source: _deliveryUnitItemList));
            widthCaptionLabel.Style = (Style)FindStaticResource("styleLabel");
            sizeStack.Children.Add(widthCaptionLabel);

            Label widthLabel = new Label();
            widthLabel.SetBinding(Label.TextProperty, new Binding("Width", converter: (IValueConverter)FindStaticResource("convLengthValue")));
            widthLabel.Style = (Style)FindStaticResource("styleValue");
            sizeStack.Children.Add(widthLabel);

            keyStack.Children.Add(sizeStack);
            grid.Children.Add(keyStack);

            // Action buttons
            Button resetButton = new Button();
            Grid.SetRow(resetButton, 0);
            Grid.SetColumn(resetButton, 2);
            // Both buttons span rows 0 and 1, next to the description and the key; row 2 of those
            // columns holds the state box.
            Grid.SetRowSpan(resetButton, 2);
            resetButton.SetBinding(Button.CommandProperty, new Binding("BindingContext.ResetDeliveryUnitItemCommand", source: _deliveryUnitItemList));
            resetButton.SetBinding(Button.CommandParameterProperty, new Binding("."));
            resetButton.SetBinding(Button.TextProperty, new Binding("BindingContext.Strings[DeliveryUnitItemReset]", source: _deliveryUnitItemList));
            grid.Children.Add(resetButton);

            Button checkedButton = new Button();
            Grid.SetRow(checkedButton, 0);
            Grid.SetColumn(checkedButton, 3);
            Grid.SetRowSpan(checkedButton, 2);
            checkedButton.SetBinding(Button.CommandProperty, new Binding("BindingContext.SetDeliveryUnitItemCheckedCommand", source: _deliveryUnitItemList));
            checkedButton.SetBinding(Button.CommandParameterProperty, new Binding("."));
            checkedButton.SetBinding(Button.TextProperty, new Binding("BindingContext.Strings[DeliveryUnitItemSetChecked]", source: _deliveryUnitItemList));
            grid.Children.Add(checkedButton);

            // Amount, article state and position
            StackLayout bottomStack = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
            };
            Grid.SetRow(bottomStack, 2);
            Grid.SetColumn(bottomStack, 0);
            Grid.SetColumnSpan(bottomStack, 2);

            StackLayout amountStack = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.StartAndExpand,
                VerticalOptions = LayoutOptions.EndAndExpand,
            };

            Label amountCaptionLabel = new Label();
            amountCaptionLabel.SetBinding(Label.TextProperty, new Binding("BindingContext.Strings[AmountLabelShort]", source: _deliveryUnitItemList));
            amountCaptionLabel.Style = (Style)FindStaticResource("styleLabel");
            amountStack.Children.Add(amountCaptionLabel);

            Label currentAmountLabel = new Label();
            currentAmountLabel.SetBinding(Label.TextProperty, new Binding("CurrentAmount"));
            currentAmountLabel.Style = (Style)FindStaticResource("styleValue");
            currentAmountLabel.FontAttributes = FontAttributes.Bold;
            amountStack.Children.Add(currentAmountLabel);

            Label separatorLabel = new Label
            {
                Text = "/",
            };
            separatorLabel.Style = (Style)FindStaticResource("styleValue");
            separatorLabel.FontAttributes = FontAttributes.Bold;
            // The negative horizontal margin of 6 on each side pulls the current amount and the
            // total closer to the slash than the stack spacing would.
            separatorLabel.Margin = new Thickness(-6, 0);
            amountStack.Children.Add(separatorLabel);

            Label amountLabel = new Label();
            amountLabel.SetBinding(Label.TextProperty, new Binding("Amount"));
            amountLabel.Style = (Style)FindStaticResource("styleValue");
            amountStack.Children.Add(amountLabel);

            Label amountUnitLabel = new Label();
            amountUnitLabel.SetBinding(Label.TextProperty, new Binding("AmountUnit"));
            amountUnitLabel.Style = (Style)FindStaticResource("styleValue");
            amountStack.Children.Add(amountUnitLabel);

            bottomStack.Children.Add(amountStack);

            Frame articleStateFrame = new Frame
            {
                HorizontalOptions = LayoutOptions.StartAndExpand,
                VerticalOptions = LayoutOptions.EndAndExpand,
            };
            // The article state box takes its colours from the state and is hidden when the
            // state's IsDefined is false.
            articleStateFrame.SetBinding(VisualElement.BackgroundColorProperty, new Binding("ArticleProductState.BackColor"));
            articleStateFrame.SetBinding(VisualElement.IsVisibleProperty, new Binding("ArticleProductState.IsDefined"));
            articleStateFrame.Style = (Style)FindStaticResource("styleStateBox");

            Label articleStateLabel = new Label();
            articleStateLabel.SetBinding(Label.TextProperty, new Binding("ArticleProductState.ValueText"));
            articleStateLabel.SetBinding(Label.TextColorProperty, new Binding("ArticleProductState.ForeColor"));
            articleStateLabel.VerticalOptions = LayoutOptions.Center;
            articleStateLabel.Style = (Style)FindStaticResource("styleLabel");
            articleStateLabel.FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label));
            articleStateLabel.LineBreakMode = LineBreakMode.TailTruncation;
            articleStateFrame.Content = articleStateLabel;

            bottomStack.Children.Add(articleStateFrame);

            StackLayout positionStack = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.EndAndExpand,
                VerticalOptions = LayoutOptions.EndAndExpand,
            };

            TapGestureRecognizer storeInTapRecognizer = new TapGestureRecognizer();
            // A tap anywhere on the position area sends the item to the store-in command.
            storeInTapRecognizer.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("BindingContext.OpenArticleStoreInCommand", source: _deliveryUnitItemList));
            storeInTapRecognizer.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));
            positionStack.GestureRecognizers.Add(storeInTapRecognizer);

            Label positionLabel = new Label();
            positionLabel.SetBinding(Label.TextProperty, new Binding("CurrentPosition.Description"));
            positionLabel.Style = (Style)FindStaticResource("styleValue");
            positionLabel.FontSize = Device.GetNamedSize(NamedSize.Large, typeof(Label));
            positionLabel.FontAttributes = FontAttributes.Bold;

            // The position is underlined and shown in dark blue while the view model's
            // OpenStoreInEnable matches the value "True".
            DataTrigger storeInTrigger = new DataTrigger(typeof(Label))
            {
                Binding = new Binding("BindingContext.OpenStoreInEnable", source: _deliveryUnitItemList),
                Value = "True",
            };
            storeInTrigger.Setters.Add(new Setter { Property = Label.TextDecorationsProperty, Value = TextDecorations.Underline });
            storeInTrigger.Setters.Add(new Setter { Property = Label.TextColorProperty, Value = Color.DarkBlue });
            positionLabel.Triggers.Add(storeInTrigger);

            positionStack.Children.Add(positionLabel);
            bottomStack.Children.Add(positionStack);
            grid.Children.Add(bottomStack);

            // Item state
            Frame stateFrame = new Frame();
            // The item state box sits in row 2 below the two buttons and spans both of their
            // columns.
            Grid.SetRow(stateFrame, 2);
            Grid.SetColumn(stateFrame, 2);
            Grid.SetColumnSpan(stateFrame, 2);
            stateFrame.SetBinding(VisualElement.BackgroundColorProperty, new Binding("State.BackColor"));
            stateFrame.Style = (Style)FindStaticResource("styleStateBox");

            Label stateLabel = new Label();
            stateLabel.SetBinding(Label.TextProperty, new Binding("State.ValueText"));
            stateLabel.SetBinding(Label.TextColorProperty, new Binding("State.ForeColor"));
            stateLabel.Style = (Style)FindStaticResource("styleLabel");
            stateLabel.LineBreakMode = LineBreakMode.TailTruncation;
            stateLabel.VerticalOptions = LayoutOptions.CenterAndExpand;
            stateFrame.Content = stateLabel;

            grid.Children.Add(stateFrame);

            // Check operation state marker
            Label operationStateLabel = new Label();
            // With no row set, the marker starts at row 0 and spans all three rows, giving a
            // full-height colour strip in the last column.
            Grid.SetColumn(operationStateLabel, 4);
            Grid.SetRowSpan(operationStateLabel, 3);
            operationStateLabel.Style = (Style)FindStaticResource("styleOperationState");
            // The strip's colour comes from CheckOperationState through the shared default
            // converter instance.
            operationStateLabel.SetBinding(VisualElement.BackgroundColorProperty, new Binding("CheckOperationState", converter: OperationStateToBackColorConverter.Default));
            grid.Children.Add(operationStateLabel);

            cell.View = grid;
            return cell;
        }

        #endregion ItemTemplate
    }
}
