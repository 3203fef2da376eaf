using lanbeVia.Common;
using BRATEDOR.Common.UI.Tools;
using BRATEDOR.Common.UI.Tools.Commands;
using BRATEDOR.Stockyard.Common.Data;
using BRATEDOR.Stockyard.Common.Enum;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace lanbeVia.StorePosition
{
    #region StorePosListPage: code behind (XAML)

    /// <summary>
    /// A page to show all stores and store pos of a selected store (and search for store pos).
    /// </summary>
    public partial class StorePosListPage : BaseContentPage, IStorePosListPage, Common.ISessionViewModelPage, Common.IModalPage<IStorePosition>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="StorePosListPage"/> class.
        /// </summary>
        public StorePosListPage()
        {
            InitializeComponent();
        }
    }

    #endregion

    #region StorePosListViewModel

    /// <summary>
    /// The viewmodel for the StorePosListPage.
    /// </summary>
    /// <seealso cref="BRATEDOR.Common.UI.Tools.ViewModel" />
    public class StorePosListViewModel : SessionViewModel, Common.ISearchParent
    {
        #region ctor

        /// <summary>
        /// Gets the error info.
        /// </summary>
        public override ErrorSituationInfo ErrorInfo { get; } = new ErrorSituationInfo(null, null);

        /// <summary>
        /// Initializes a new instance of the <see cref="StorePosListViewModel"/> class.
        /// </summary>
        public StorePosListViewModel()
        {
            // lists
            StoreList = new ReadOnlyObservableCollection<IStore>(InnerStoreList);
            // The read-only wrappers show changes to the inner lists. Only this view model changes
            // them, except InnerSearchStorePositions, which is public.
            StorePositions = new ReadOnlyObservableCollection<IStorePositionWithPackages>(InnerStorePositions);
            SearchStorePositions = new ReadOnlyObservableCollection<IStorePositionWithPackages>(InnerSearchStorePositions);

            // other
            ErrorInfo.Init(ShowErrorDetailsCommand);

            // commands
            RefreshCommand = new RelayAsyncCommand(_ => RefreshAsync(), _ => CanRefresh);
            // The tap handler and the bindings use the same Can* checks, so both paths share one
            // rule.
            ShowStorePosDetailsCommand = new RelayAsyncCommand<IStorePositionWithPackages>(p => ShowStorePosDetailsAsync(p), p => CanShowStorePosDetails(p));
            OpenArticleQualityCheckForPositionCommand = new RelayAsyncCommand<IStorePositionWithPackages>(p => OpenArticleQualityCheckForPositionAsync(p), p => CanOpenArticleQualityCheckForPosition(p));
            OpenArticleQualityCheckForStoreCommand = new RelayAsyncCommand<IStore>(s => OpenArticleQualityCheckForStoreAsync(s), s => CanOpenArticleQualityCheckForStore(s));
            OpenArticleStoreInCommand = new RelayAsyncCommand<IStorePositionWithPackages>(p => OpenArticleStoreInAsync(p), p => CanOpenArticleStoreIn(p));
            PerformSearchCommand = new RelayCommand<string>(s => PerformSearch(s), s => CanPerformSearch(s));
            CancelAndCloseCommand = new RelayAsyncCommand(_ => CancelAndCloseAsync(), _ => CanCancelAndClose);
        }

        #endregion

        #region Initialize

        /// <summary>
        /// The parent page.
        /// </summary>
        public IStorePosListPage ParentPage { get; private set; }

        /// <summary>
        /// Initializes with the specified selected store identifier. And notifies all important properties of changes.
        /// </summary>
        /// <param name="parentPage">The parent page.</param>
        /// <param name="selectedStoreId">The selected store identifier.</param>
        /// <param name="markByTextList">The mark by text list.</param>
        public async void Initialize(IStorePosListPage parentPage, int? selectedStoreId, string[] markByTextList)
        {
            ParentPage = parentPage;
            // ParentPage is set first because the title, the search flag and the remembered store
            // id all depend on its Type.
            Initialize(parentPage);
            // These must be stored before the picker loads. The search page's store id and the
            // mark texts are read during loading.
            _initSelectedStoreId = selectedStoreId;
            _markByTextList = markByTextList;

            NotifyPropertyChanged(() => PageTitle);
            NotifyPropertyChanged(() => IsSearchEnabled);
            NotifyPropertyChanged(() => IsPositionSearchPage);

            // This is called while SelectedStore may still be null. The extension method receives
            // null and gives the default text, as the field initializer does.
            UpdateAllStorePositions();

            // initialize store picker (only if not wait until session is valid)
            if (!IsSessionValidationOnStart)
            {
                // When no startup validation is needed, the picker is filled right away. Otherwise
                // OnSessionValidationDone does it, so the stores are never loaded twice on start.
                await InitializeStorePickerAsync();
            }
        }

        /// <summary>
        /// OnAppearing: Reloads the store pos list (if already initialized).
        /// </summary>
        protected override async void OnAppearing()
        {
            base.OnAppearing();

            // When the page waits for session validation, nothing is loaded here until the user is
            // logged in. The store picker is then filled from OnSessionValidationDone instead.
            if (IsSessionValidationOnStart && !IsLoggedIn)
            {
                // don't load next data if still starting up, wait for validation
                return;
            }

            // initialize store pos list (if page is initialized, first store pos list initialization is needed here, if store picker is already initialized)
            if (_isStorePosListInitialized && SelectedStore != null)
            {
                // The first load of positions for a picked store goes through the SelectedStore
                // setter. This call only reloads once a load has finished at least once, so
                // returning from a pushed details or check page shows current data, read from
                // cache when available.
                await InitializeStorePosListAsync(SelectedStore?.Id);
            }
        }

        /// <summary>
        /// Called when session validation is done.
        /// </summary>
        protected override async void OnSessionValidationDone()
        {
            base.OnSessionValidationDone();

            // initialize store picker
            if (!_storePickerInitialized)
            {
                // The flag is set in a finally block, so a failed load still counts as done. A
                // later validation callback will then not load the stores again.
                await InitializeStorePickerAsync();
            }
        }

        /// <summary>
        /// Defines whether session infos are validated on start or not. For some pages it makes sense to wait until validated (e.g. entire barcode database output pages), for others not (e.g. logon page).
        /// </summary>
        /// <returns></returns>
        protected override bool IsSessionValidationOnStart => MobileClientService.IsStorePosListSessionValidation;

        /// <summary>
        /// Gets the page title.
        /// </summary>
        public string PageTitle
        {
            get
            {
                // Pages without a type, and the position search, show the placeholder title.
                switch (ParentPage?.Type)
                {
                    case StorePosListViewType.View: return Properties.Resources.StorePosListTitle;
                    case StorePosListViewType.ArticleQualityCheck: return Properties.Resources.ArticleQualityCheckTitle;
                    case StorePosListViewType.StoreIn: return Properties.Resources.StoreInTitle;
                    // This fallback text is not localized.
                    default: return "?StorePos-List?";
                }
            }
        }

        #endregion

        #region loading data

        /// <summary>
        /// Gets a value indicating whether data is currently being loaded.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is loading data; otherwise, <c>false</c>.
        /// </value>
        public bool IsLoadingData
        {
            get => _isLoadingData;
            private set
            {
                if (_isLoadingData == value) return;
                _isLoadingData = value;
                NotifyPropertyChanged(() => IsLoadingData);
                // Every command's CanExecute is re-evaluated, because refresh and the quality
                // check for a store are disabled while loading.
                BaseCommand.InvalidateCanExecuteChanged();
            }
        }
        private bool _isLoadingData;

        #endregion

        #region StorePicker

        private async Task InitializeStorePickerAsync()
        {
            // initialized in finally part because also after exceptions try again
            try
            {
                ErrorInfo.Reset();
                IsLoadingData = true;
                InnerStoreList.Clear();
                // The false argument is passed unchanged to the service. The store list is cleared
                // before the request, so a failure leaves it empty.
                foreach (var store in await MobileClientService.GetStoreListAsync(false))
                {
                    InnerStoreList.Add(store);
                }
                // Loading is set to false here before the selection, because the selection starts
                // its own load that sets the flag again.
                IsLoadingData = false;

                // initialize selected store dependent on list type and set selection
                var selStoreId = GetStoreIdFromSettings();
                // Without a remembered id, or when that store no longer exists in the list,
                // nothing is preselected and the position list stays empty.
                if (selStoreId is null) return;
                var store1 = InnerStoreList.FirstOrDefault(s => s.Id == selStoreId.Value);
                if (store1 is null) return;
                // Setting the property persists the id, notifies the view and starts loading that
                // store's positions.
                SelectedStore = store1;
            }
            catch (Exception ex)
            {
                ErrorInfo.Set(() => Properties.Resources.StorePosListErrorLoadingStores, ex);
                IsLoadingData = false;
            }
            finally
            {
                // This is set even after an exception, so the validation callback does not repeat
                // a failed load.
                _storePickerInitialized = true;
            }
        }

        private int? GetStoreIdFromSettings()
        {
            switch (ParentPage?.Type)
            {
                case StorePosListViewType.View: return Settings.AppSettings.StorePosList_SelectedStoreId;
                case StorePosListViewType.ArticleQualityCheck: return Settings.AppSettings.ArticleListQC_SelectedStoreId;
                case StorePosListViewType.StoreIn: return Settings.AppSettings.StoreIn_SelectedStoreId;
                // The search dialog takes its store from the caller and never from settings. The
                // setter below also never writes it back to settings.
                case StorePosListViewType.PositionSearch: return _initSelectedStoreId;
                default: return null;
            }
        }

        /// <summary>
        /// Gets or sets the selected store.
        /// </summary>
        public IStore SelectedStore
        {
            get => _selectedStore;
            set
            {
                // don't select same again
                if (ReferenceEquals(_selectedStore, value)) return;

                // remember store id
                _selectedStore = value;
                // Only a non-null store is stored in settings. Clearing the selection keeps the
                // last remembered id.
                if (_selectedStore != null)
                {
                    switch (ParentPage?.Type)
                    {
                        case StorePosListViewType.View:
                            Settings.AppSettings.StorePosList_SelectedStoreId = _selectedStore.Id;
                            break;
                        case StorePosListViewType.ArticleQualityCheck:
                            Settings.AppSettings.ArticleListQC_SelectedStoreId = _selectedStore.Id;
                            break;
                        case StorePosListViewType.StoreIn:
                            Settings.AppSettings.StoreIn_SelectedStoreId = _selectedStore.Id;
                            break;
                    }
                }
                NotifyPropertyChanged(() => SelectedStore);

                // update other lists / props
                UpdateAllStorePositions();

                // load store pos of store
                InitializeStorePosListAsync(_selectedStore);
            }
        }

        /// <summary>
        /// This is an async void bridge, so the synchronous setter can start the load.
        /// </summary>
        private async void InitializeStorePosListAsync(IStore selectedStore)
        {
            await InitializeStorePosListAsync(selectedStore?.Id);
        }

        // fields
        private IStore _selectedStore;
        private bool _storePickerInitialized;
        private int? _initSelectedStoreId;
        private string[] _markByTextList;

        /// <summary>
        /// Gets a value indicating whether this instance is position search page.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is position search page; otherwise, <c>false</c>.
        /// </value>
        public bool IsPositionSearchPage => ParentPage?.Type == StorePosListViewType.PositionSearch;

        #endregion

        #region list data

        /// <summary>
        /// Gets the store list.
        /// </summary>
        public ReadOnlyObservableCollection<IStore> StoreList { get; }

        private ObservableCollection<IStore> InnerStoreList { get; } =
            new ObservableCollection<IStore>();

        /// <summary>
        /// Initializes the store pos list path data.
        /// </summary>
        /// <param name="storeId">The selected store identifier.</param>
        /// <param name="forceGetStorePosFromServer">if set to <c>true</c> gets data from server, otherwise take data from cache - if available.</param>
        /// <returns></returns>
        private async Task InitializeStorePosListAsync(int? storeId, bool forceGetStorePosFromServer = false)
        {
            var loadVersion = ++_storePosLoadVersion;
            try
            {
                ErrorInfo.Reset();
                // Both lists are cleared first, so a null store id or a failed request leaves an
                // empty list and never a stale one.
                InnerStorePositions.Clear();
                InnerSearchStorePositions.Clear();
                // This returns before IsLoadingData is set. The finally block still marks the list
                // as initialized and ends pull-to-refresh.
                if (storeId is null) return;
                IsLoadingData = true;
                var data = await MobileClientService.GetStorePackageShortListAsync(storeId.Value, forceGetStorePosFromServer);
                // A newer load has started meanwhile; its data is the one to show.
                if (loadVersion != _storePosLoadVersion) return;
                foreach (var pos in data)
                {
                    // The mark texts passed to Initialize are applied to every position before it
                    // is shown.
                    pos.SetMarked(_markByTextList);
                    InnerStorePositions.Add(pos);
                }
                // Reapplies the current search text to the new data, so the results match the
                // reloaded positions.
                InitializeSearchResult();
            }
            catch (Exception ex)
            {
                if (loadVersion == _storePosLoadVersion)
                    ErrorInfo.Set(() => Properties.Resources.StorePosListErrorLoadingPosPackages, ex);
            }
            finally
            {
                if (loadVersion == _storePosLoadVersion)
                {
                    IsLoadingData = false;
                    _isStorePosListInitialized = true;
                    // This ends the pull-to-refresh indicator whether the load succeeded, failed or
                    // had no store.
                    IsRefreshing = false;
                }
            }
        }
        private bool _isStorePosListInitialized;
        private int _storePosLoadVersion;

        /// <summary>
        /// Gets a value indicating whether [show all store positions].
        /// </summary>
        /// <value>
        ///   <c>true</c> if [show all store positions]; otherwise, <c>false</c>.
        /// </value>
        public bool ShowAllStorePositions
        {
            get => _showAllStorePositions;
            private set
            {
                if (_showAllStorePositions == value) return;
                _showAllStorePositions = value;
                NotifyPropertyChanged(() => ShowAllStorePositions);
            }
        }
        private bool _showAllStorePositions;

        private void UpdateAllStorePositions()
        {
            // The "all positions" entry is offered only for quality checks, and only once a store
            // is chosen.
            ShowAllStorePositions = ParentPage?.Type == StorePosListViewType.ArticleQualityCheck && SelectedStore != null;
            AllStorePositionsText = SelectedStore.GetAllStorePositionsText();
        }

        /// <summary>
        /// Gets the all store positions text.
        /// </summary>
        public string AllStorePositionsText
        {
            get => _allStorePositionsText;
            private set
            {
                if (_allStorePositionsText == value) return;
                _allStorePositionsText = value;
                NotifyPropertyChanged(() => AllStorePositionsText);
            }
        }
        /// <summary>
        /// The initial text comes from the same extension with a null store, so it matches the text
        /// shown after clearing the selection.
        /// </summary>
        private string _allStorePositionsText = ((IStore)null).GetAllStorePositionsText();

        /// <summary>
        /// Gets the store pos list.
        /// </summary>
        public ReadOnlyObservableCollection<IStorePositionWithPackages> StorePositions { get; }

        private ObservableCollection<IStorePositionWithPackages> InnerStorePositions { get; } =
            new ObservableCollection<IStorePositionWithPackages>();

        /// <summary>
        /// Called when the user taps an item (store pos).
        /// </summary>
        /// <param name="storePosition">The <see cref="IStorePosition"/> item (or null at end of list).</param>
        public async void CommandOnItemTap(IStorePositionWithPackages storePosition)
        {
            // switch by view type
            switch (ParentPage?.Type)
            {
                case StorePosListViewType.View:
                    // Each mode checks its command's CanExecute itself, because the command is
                    // executed directly and not through a binding.
                    if (!CanShowStorePosDetails(storePosition)) return;
                    await ShowStorePosDetailsCommand.ExecuteAsync(storePosition);
                    break;
                case StorePosListViewType.ArticleQualityCheck:
                    if (!CanOpenArticleQualityCheckForPosition(storePosition)) return;
                    await OpenArticleQualityCheckForPositionCommand.ExecuteAsync(storePosition);
                    break;
                case StorePosListViewType.StoreIn:
                    if (!CanOpenArticleStoreIn(storePosition)) return;
                    await OpenArticleStoreInCommand.ExecuteAsync(storePosition);
                    break;
                case StorePosListViewType.PositionSearch:
                    // In search mode a tap picks the position, returns it through Result and
                    // closes the modal page. A null tap, at the end of the list, is ignored.
                    if (storePosition is null) return;
                    Result = storePosition;
                    await CloseAsync();
                    break;
            }
        }

        #endregion

        #region Commands

        #region RefreshCommand

        /// <summary>
        /// Gets the command to refreshes the page.
        /// </summary>
        public IAsyncCommand RefreshCommand { get; }

        /// <summary>
        /// Refresh is blocked while loading, so two loads cannot clear and fill the same list at
        /// once.
        /// </summary>
        private bool CanRefresh => SelectedStore != null && !IsLoadingData;

        private async Task RefreshAsync()
        {
            // A manual refresh always goes to the server and skips the cache.
            await InitializeStorePosListAsync(SelectedStore?.Id, true);
        }
        #endregion

        #region ShowStorePosDetailsCommand

        /// <summary>
        /// Gets the command to show the store pos details.
        /// </summary>
        public IAsyncCommand ShowStorePosDetailsCommand { get; }

        private bool CanShowStorePosDetails(IStorePositionWithPackages pos) => pos != null;

        private async Task ShowStorePosDetailsAsync(IStorePositionWithPackages pos)
        {
            try
            {
                ErrorInfo.Reset();
                await ParentPage.Navigation.PushAsync(new StorePosDetailsPage(pos));
            }
            catch (Exception ex)
            {
                ErrorInfo.Set(() => Properties.Resources.StorePosListErrorOpeningDetails, ex);
            }
        }
        #endregion

        #region OpenArticleQualityCheckForPositionCommand

        /// <summary>
        /// Gets the command to open the article quality check for store pos.
        /// </summary>
        public IAsyncCommand OpenArticleQualityCheckForPositionCommand { get; }

        private bool CanOpenArticleQualityCheckForPosition(IStorePositionWithPackages pos) => pos != null;

        private async Task OpenArticleQualityCheckForPositionAsync(IStorePositionWithPackages pos)
        {
            try
            {
                ErrorInfo.Reset();
                await ParentPage.Navigation.PushAsync(new Article.ArticleListPage(ArticleListViewType.QualityCheck, pos));
            }
            catch (Exception ex)
            {
                ErrorInfo.Set(() => Properties.Resources.MainErrorOpeningArticleQualityCheck, ex);
            }
        }

        #endregion

        #region OpenArticleQualityCheckForStoreCommand

        /// <summary>
        /// Gets the command to open article quality check for store.
        /// </summary>
        public IAsyncCommand OpenArticleQualityCheckForStoreCommand { get; }

        /// <summary>
        /// Determines whether the article quality check can be opened for the specified store.
        /// </summary>
        /// <param name="store">The store.</param>
        /// <returns>
        ///   <c>true</c> if the article quality check can be opened for the specified store; otherwise, <c>false</c>.
        /// </returns>
        private bool CanOpenArticleQualityCheckForStore(IStore store) => store != null && !IsLoadingData;

        private async Task OpenArticleQualityCheckForStoreAsync(IStore store)
        {
            try
            {
                ErrorInfo.Reset();
                await ParentPage.Navigation.PushAsync(new Article.ArticleListPage(ArticleListViewType.QualityCheck, store));
            }
            catch (Exception ex)
            {
                ErrorInfo.Set(() => Properties.Resources.MainErrorOpeningArticleQualityCheck, ex);
            }
        }
        #endregion

        #region OpenArticleStoreInCommand

        /// <summary>
        /// Gets the command to open the article store in page.
        /// </summary>
        public IAsyncCommand OpenArticleStoreInCommand { get; }

        private bool CanOpenArticleStoreIn(IStorePositionWithPackages pos) => pos != null;

        private async Task OpenArticleStoreInAsync(IStorePositionWithPackages pos)
        {
            try
            {
                ErrorInfo.Reset();
                await ParentPage.Navigation.PushAsync(new Article.ArticleListPage(ArticleListViewType.StoreIn, pos));
            }
            catch (Exception ex)
            {
                ErrorInfo.Set(() => Properties.Resources.MainErrorOpeningStoreIn, ex);
            }
        }
        #endregion

        #region Cmd: CancelAndClose

        /// <summary>
        /// Gets the cancel and close command.
        /// </summary>
        /// <remarks>
        /// Will cancel the dialog, nothing will be selected (<see cref="Result"/> will be null).
        /// </remarks>
        public IAsyncCommand CancelAndCloseCommand { get; }

        private bool CanCancelAndClose => true;
        private async Task CancelAndCloseAsync()
        {
            // A cancelled dialog always returns null, so callers can tell it apart from a picked
            // position.
            Result = null;
            await CloseAsync();
        }

        #endregion

        #region search

        /// <summary>
        /// Gets or sets a value indicating whether search is enabled in combination with current search list type.
        /// </summary>
        public bool IsSearchEnabled => ParentPage != null && MobileClientService.IsStorePosListSearchEnabled(ParentPage.Type);

        /// <summary>
        /// Gets or sets the search text.
        /// </summary>
        public string SearchText
        {
            get => _searchText;
            set
            {
                if (_searchText == value) return;
                _searchText = value;

                // Clearing the text resets the results at once. A non-empty text only searches
                // when PerformSearchCommand runs.
                if (string.IsNullOrEmpty(value)) InitializeSearchResult();
                NotifyPropertyChanged(() => SearchText);
            }
        }
        private string _searchText;

        /// <summary>
        /// Gets a value indicating whether search is active.
        /// </summary>
        public bool IsSearchActive => !string.IsNullOrEmpty(SearchText);

        /// <summary>
        /// Performs a search with a specified text.
        /// </summary>
        public ICommand PerformSearchCommand { get; }

        /// <summary>
        /// Search depends only on the page type and the service setting, not on the text. An empty
        /// text simply clears the results.
        /// </summary>
        private bool CanPerformSearch(string searchText) => IsSearchEnabled;

        private void PerformSearch(string searchText)
        {
            InitializeSearchResult();
        }

        private void InitializeSearchResult()
        {
            try
            {
                // empty search -> clear all temp search settings
                if (!IsSearchActive)
                {
                    // The items are told about the search before they are removed, so any
                    // search-dependent display is reset on an empty search.
                    foreach (var p in InnerSearchStorePositions)
                        ((ISearchableItem)p).UpdatePropsAfterSearch();
                    InnerSearchStorePositions.Clear();
                    return;
                }

                // search with a search text
                InnerSearchStorePositions.Clear();
                // The search always runs over the full list. For example, "bolt" matches any
                // position that has a package whose description contains "Bolt", ignoring case.
                foreach (var p in StorePositions.Where(p => IsFoundInStorePosList(p, SearchText)))
                {
                    ((ISearchableItem)p).UpdatePropsAfterSearch();
                    InnerSearchStorePositions.Add(p);
                }
            }
            finally
            {
                // This is in finally, so the view switches between the full and the search list
                // even if an item's update throws.
                NotifyPropertyChanged(() => IsSearchActive);
            }
        }

        internal static bool IsFoundInStorePosList(IStorePositionWithPackages position, string searchText)
        {
            if (position is null) return false;
            // An empty text matches every position that is not null.
            if (string.IsNullOrEmpty(searchText)) return true;
            return position.Packages.Any(p => IsFoundInStorePosList(p, searchText));
        }

        internal static bool IsFoundInStorePosList(IPackage package, string searchText)
        {
            // Description must not be null, or IndexOf throws. The comparison uses the current
            // culture and ignores case.
            return package.Description.IndexOf(searchText, StringComparison.CurrentCultureIgnoreCase) >= 0;
        }

        /// <summary>
        /// Gets the search store pos list.
        /// </summary>
        public ReadOnlyObservableCollection<IStorePositionWithPackages> SearchStorePositions { get; }

        /// <summary>
        /// Gets the editable search store pos list.
        /// </summary>
        public ObservableCollection<IStorePositionWithPackages> InnerSearchStorePositions { get; } =
            new ObservableCollection<IStorePositionWithPackages>();

        #endregion

        #endregion

        #region Result
        
        /// <summary>
        /// Gets the result (after picking / cancelling the dialog).
        /// </summary>
        /// <remarks>
        /// If null, no result was selected (e.g. dialog was cancelled).
        /// </remarks>
        public IStorePosition Result { get; private set; }

        #endregion
    }

    #endregion
}
