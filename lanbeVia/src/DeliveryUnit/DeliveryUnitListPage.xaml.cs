/*
 * Builds a delivery-unit list screen in code and passes user input to its view model. The
 * constructor lays out the page, makes the view model its binding context, hands the page to it,
 * then limits the scan field to the ID types the view model accepts. Scans and row taps reach the
 * view model through handlers, while swipes and filter controls reach it through bindings. The
 * scanner runs only while the page is on screen.
 */
using System;

using lanbeVia.ScanInput;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using BRATEDOR.Stockyard.Common.Enum;
using BRATEDOR.Stockyard.Common.Data;
using lanbeVia.Common;
using lanbeVia.Controls;
using lanbeVia.Converter;

namespace lanbeVia.DeliveryUnit
{
  [XamlCompilation(XamlCompilationOptions.Compile)]
  public partial class DeliveryUnitListPage : BaseContentPage, IDeliveryUnitListPage, ISessionViewModelPage
  {
    private ScanInputView _scanInput;
    private ListView _deliveryUnitList;

    public DeliveryUnitListViewType Type
    {
      get;
    }

    private DeliveryUnitListViewModel DeliveryUnitListViewModel
    {
      get { return BindingContext as DeliveryUnitListViewModel; }
    }

    /// <summary>
    /// Order matters: InitializeComponent creates the view model and _scanInput, and Type is set
    /// before Initialize receives the page.
    /// </summary>
    public DeliveryUnitListPage(DeliveryUnitListViewType type)
    {
      InitializeComponent();
      Type = type;
      DeliveryUnitListViewModel.Initialize(this);

      _scanInput.SetValidTypes(DeliveryUnitListViewModel.GetValidDeliveryUnitElectronicIdTypes(), false);
    }

    protected override void OnAppearing()
    {
      base.OnAppearing();
      _scanInput.ActivateScanner();
    }

    protected override void OnDisappearing()
    {
      base.OnDisappearing();
      _scanInput.DeactivateScanner();
    }


    private void _deliveryUnitList_ItemTapped(object sender, ItemTappedEventArgs e)
    {
      // The as cast passes null for any tapped item that is not an IDeliveryUnit.
      DeliveryUnitListViewModel.CommandOnItemTap(e.Item as IDeliveryUnit);
    }

    public void ResetScanInput()
    {
      _scanInput.Reset();
    }

    private void _scanInput_ScancodeInputDone(object sender, ScanInputView.ScancodeInputDoneEventArgs e)
    {
      DeliveryUnitListViewModel.ScancodeInputDone(e.IsValid, e.Type, e.Scancode);
    }

    /// <summary>
    /// The page has no XAML; this builds it in code (from DeliveryUnitListPage.2). The plain list
    /// rows come from LoadDataTemplate, the rows with check buttons from CheckButtonsRowTemplate.
    /// </summary>
    private void InitializeComponent()
    {
      this.SetBinding(Page.TitleProperty, "PageTitle");
      this.BindingContext = new DeliveryUnitListViewModel();

      var settingsItem = new ToolbarItem();
      settingsItem.SetBinding(MenuItem.TextProperty, "Strings[OpenSettings]");
      settingsItem.SetBinding(MenuItem.CommandProperty, "OpenSettingsCommand");
      settingsItem.IconImageSource = Device.RuntimePlatform == Device.UWP
          ? SvgImage("lanbeVia.Resources.IkSettings.svg")
          : SvgImage("lanbeVia.Resources.IkSettingsW.svg");
      this.ToolbarItems.Add(settingsItem);

      this.Resources.Add("dtViewDU", LoadDataTemplate());
      this.Resources.Add("dtCheckButtonsDU", new DataTemplate(() => new CheckButtonsRowTemplate { parentValues = new object[] { this } }.LoadDataTemplate()));

      var grid = new Grid { RowSpacing = 0 };
      grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
      grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });

      var swipeRight = new SwipeGestureRecognizer { Direction = SwipeDirection.Right };
      swipeRight.SetBinding(SwipeGestureRecognizer.CommandProperty, "SelectFilterPrevCommand");
      grid.GestureRecognizers.Add(swipeRight);

      var swipeLeft = new SwipeGestureRecognizer { Direction = SwipeDirection.Left };
      swipeLeft.SetBinding(SwipeGestureRecognizer.CommandProperty, "SelectFilterNextCommand");
      grid.GestureRecognizers.Add(swipeLeft);

      var header = new StackLayout();
      Grid.SetRow(header, 0);

      _scanInput = new ScanInputView();
      _scanInput.ScancodeInputDone += _scanInput_ScancodeInputDone;
      header.Children.Add(_scanInput);

      var filterGrid = new Grid();
      filterGrid.SetBinding(VisualElement.IsVisibleProperty, "IsFilterWithPrevNext");
      filterGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
      filterGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
      filterGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });

      var prevButton = new ImageButton
      {
        Source = SvgImage("lanbeVia.Resources.IkNavigateBefore.svg"),
        WidthRequest = 45,
        Padding = new Thickness(6)
      };
      Grid.SetColumn(prevButton, 0);
      prevButton.SetBinding(ImageButton.CommandProperty, "SelectFilterPrevCommand");
      filterGrid.Children.Add(prevButton);

      var filterTitle = new Label
      {
        Style = (Style)GetStaticResource("styleHeader"),
        VerticalOptions = LayoutOptions.Center
      };
      Grid.SetColumn(filterTitle, 1);
      filterTitle.SetBinding(Label.TextProperty, "Filter.Title");
      filterGrid.Children.Add(filterTitle);

      var nextButton = new ImageButton
      {
        Source = SvgImage("lanbeVia.Resources.IkNavigateNext.svg"),
        WidthRequest = 45,
        Padding = new Thickness(6)
      };
      Grid.SetColumn(nextButton, 2);
      nextButton.SetBinding(ImageButton.CommandProperty, "SelectFilterNextCommand");
      filterGrid.Children.Add(nextButton);

      header.Children.Add(filterGrid);

      var filterPicker = new Picker();
      filterPicker.SetBinding(VisualElement.IsVisibleProperty, "IsFilterWithList");
      filterPicker.SetBinding(Picker.TitleProperty, "Strings[SelectFilter]");
      filterPicker.SetBinding(Picker.ItemsSourceProperty, "FilterList");
      filterPicker.SetBinding(Picker.SelectedItemProperty, "SelectedFilter");
      filterPicker.ItemDisplayBinding = new Binding("Title");
      filterPicker.SetBinding(VisualElement.IsEnabledProperty, new Binding("IsLoadingData", converter: NegativeBoolValueConverter.Default));
      header.Children.Add(filterPicker);

      var errorBar = new TemplatedView { Style = (Style)GetStaticResource("styleErrorBar") };
      errorBar.SetBinding(BindableObject.BindingContextProperty, "ErrorInfo");
      header.Children.Add(errorBar);

      var loadingLabel = new Label { Style = (Style)GetStaticResource("styleLoadingData") };
      loadingLabel.SetBinding(Label.TextProperty, "Strings[LoadingData]");
      loadingLabel.SetBinding(VisualElement.IsVisibleProperty, "IsLoadingData");
      header.Children.Add(loadingLabel);

      grid.Children.Add(header);

      _deliveryUnitList = new ListView(ListViewCachingStrategy.RecycleElementAndDataTemplate)
      {
        IsPullToRefreshEnabled = true,
        SelectionMode = ListViewSelectionMode.None,
        HasUnevenRows = true,
        ItemTemplate = (DataTemplate)GetStaticResource("dtViewDU")
      };
      Grid.SetRow(_deliveryUnitList, 1);
      _deliveryUnitList.SetBinding(ListView.ItemsSourceProperty, "DeliveryUnits");
      _deliveryUnitList.SetBinding(ListView.RefreshCommandProperty, "RefreshCommand");
      _deliveryUnitList.SetBinding(ListView.IsRefreshingProperty, "IsRefreshing");
      _deliveryUnitList.ItemTapped += _deliveryUnitList_ItemTapped;
      _deliveryUnitList.SetBinding(VisualElement.IsEnabledProperty, new Binding("IsLoadingData", converter: NegativeBoolValueConverter.Default));

      var checkButtonsTrigger = new DataTrigger(typeof(ListView))
      {
        Binding = new Binding("IsShowCheckButtons"),
        Value = "True"
      };
      checkButtonsTrigger.Setters.Add(new Setter
      {
        Property = ListView.ItemTemplateProperty,
        Value = GetStaticResource("dtCheckButtonsDU")
      });
      _deliveryUnitList.Triggers.Add(checkButtonsTrigger);

      grid.Children.Add(_deliveryUnitList);

      // The check-buttons rows find the list by this name, as a XAML name would be found.
      Xamarin.Forms.Internals.NameScope.SetNameScope(this, new Xamarin.Forms.Internals.NameScope());
      Xamarin.Forms.Internals.NameScope.GetNameScope(this).RegisterName("_deliveryUnitList", _deliveryUnitList);

      this.Content = grid;
    }

    private static ImageSource SvgImage(string resourceName)
        => (ImageSource)new SvgImageSourceExtension { ResourceName = resourceName }.ProvideValue(null);

    private object GetStaticResource(string key)
    {
      // Page resources win over application resources; a key found in neither returns null.
      if (this.Resources.TryGetValue(key, out var value))
        return value;

      Application.Current?.Resources.TryGetValue(key, out value);
      return value;
    }

    private sealed partial class CheckButtonsRowTemplate
    {
      // The elements around the row, nearest first, searched for the list and the styles.
      internal object[] parentValues;
    }
  }
}
