/*
 * Backs a page that lists a store's or store position's articles, lets the user select them, and
 * runs hold, quality-check, scrap and rebook calls through MobileClientService. InitializeAsync is
 * the central load path. It restores the saved selection ids from Application.Current.Properties,
 * resolves the filter, refills InnerArticles with each article pre-marked as selected or not, and
 * then re-applies any active search. Selection changes come back from SelectionParent through
 * SelectionChanged, which rewrites the saved ids so a later reload keeps them. A version counter
 * lets only the newest of overlapping loads fill the list and clear the loading flags.
 * Initialize(page, store, position) is expected first, because CommandOnItemTap and RebookAsync
 * dereference ParentPage without a null check.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using BRATEDOR.Barcode.Definitions;
using BRATEDOR.Common.UI.Tools;
using BRATEDOR.Common.UI.Tools.Commands;
using BRATEDOR.Stockyard.Common.Data;
using BRATEDOR.Stockyard.Common.Enum;
using lanbeVia.Common;
using lanbeVia.Properties;
using lanbeVia.Rebook;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace lanbeVia.Article
{
    /// <summary>
    /// As ISearchParent, the page's search box drives SearchText and PerformSearchCommand, and the
    /// hits land in SearchArticles.
    /// </summary>
    public class ArticleListViewModel : SessionViewModel, ISearchParent
    {
        #region Fields

        /// <summary>
        /// Holds the single error shown on the page. Most operations reset it before they start and
        /// set it on failure, so only the latest failure stays visible.
        /// </summary>
        public override ErrorSituationInfo ErrorInfo { get; } = new ErrorSituationInfo();

        /// <summary>
        /// _isInitialized turns true only after the first load started by Initialize has finished.
        /// _isAppeared turns true after the first OnAppearing. OnAppearing reloads only when both
        /// are already true, so the first appearance does not start a second load on top of the one
        /// Initialize runs.
        /// </summary>
        private bool _isInitialized;
        private bool _isAppeared;

        /// <summary>
        /// Selected ids are kept per article kind because the saved string tags each id with its
        /// kind letter, and IsSelectedInSettings matches on kind and id together.
        /// </summary>
        private readonly List<int> _selectedMaterialIds = new List<int>();
        private readonly List<int> _selectedProductIds = new List<int>();
        private readonly List<int> _selectedResourceIds = new List<int>();

        /// <summary>
        /// Incremented at the start of every InitializeAsync. A run whose captured version is no
        /// longer current drops its result and leaves the flags alone. Example: load 1 is awaiting
        /// the service when a refresh starts load 2. When load 1 returns, 1 != 2, so it adds
        /// nothing and its finally does not clear IsLoadingData.
        /// </summary>
        private int _loadVersion;


        #endregion Fields

        #region Constructors

        public ArticleListViewModel()
        {
            // These read-only wrappers reflect every Clear and Add on the inner collections, so
            // bound lists follow InitializeAsync and InitializeSearchResult without being
            // reassigned.
            Articles = new ReadOnlyObservableCollection<IArticleInfo>(InnerArticles);
            SearchArticles = new ReadOnlyObservableCollection<IArticleInfo>(InnerSearchArticles);
            ErrorInfo.Init(ShowErrorDetailsCommand);

            // SelectionParent reports every selection change to SelectionChanged. It starts on the
            // still-empty InnerArticles and is re-pointed after each load and whenever search
            // switches between the full list and the hits.
            SelectionParent = new SelectionParent<IArticleInfo>(SelectionChanged);
            SelectionParent.Initialize(InnerArticles);

            // These predicates read IsLoadingData, Filter and the selection. The IsLoadingData
            // setter and SelectionChanged call BaseCommand.InvalidateCanExecuteChanged after
            // changing them.
            RefreshCommand = new RelayAsyncCommand(_ => RefreshAsync(), _ => CanRefresh);
            SelectFilterPrevCommand = new RelayAsyncCommand(_ => SelectFilterPrevAsync(), _ => CanSelectFilterPrev);
            SelectFilterNextCommand = new RelayAsyncCommand(_ => SelectFilterNextAsync(), _ => CanSelectFilterNext);

            // Single-article commands receive the article as their command parameter. Their checks
            // require a product article whose State allows the step, so material and resource
            // articles never enable them.
            SetArticleFabricationHoldCommand = new RelayAsyncCommand<IArticleInfo>(SetArticleFabricationHoldAsync, CanSetArticleFabricationHold);
            SetArticleQualityCheckHoldCommand = new RelayAsyncCommand<IArticleInfo>(SetArticleQualityCheckHoldAsync, CanSetArticleQualityCheckHold);
            ResetArticleQualityCheckCommand = new RelayAsyncCommand<IArticleInfo>(ResetArticleQualityCheckAsync, CanResetArticleQualityCheck);
            // Selection-wide commands are enabled when at least one selected article is a product
            // whose State allows the step.
            SetSelArticlesFabricationHoldCommand = new RelayAsyncCommand(_ => SetSelArticlesFabricationHoldAsync(), _ => CanSetSelArticlesFabricationHold);
            SetSelArticlesQualityCheckHoldCommand = new RelayAsyncCommand(_ => SetSelArticlesQualityCheckHoldAsync(), _ => CanSetSelArticlesQualityCheckHold);
            ResetSelArticlesQualityCheckCommand = new RelayAsyncCommand(_ => ResetSelArticlesQualityCheckAsync(), _ => CanResetSelArticlesQualityCheck);
            ScrapArticleCommand = new RelayAsyncCommand<IArticleInfo>(ScrapArticleAsync, CanScrapArticle);

            RebookCommand = new RelayAsyncCommand(_ => RebookAsync(), _ => CanRebook);

            // The typed text passed as the parameter is ignored. PerformSearch works from the
            // SearchText property.
            PerformSearchCommand = new RelayCommand<string>(s => PerformSearch(s), s => CanPerformSearch(s));
        }

        /// <summary>
        /// async void, so callers cannot await it. The page, store and position are set first,
        /// because the filter lookup and PageTitle, IsSearchEnabled and ShowStateButton all derive
        /// from them. Those three properties are re-raised before the first load runs.
        /// _isInitialized is set only after that load completes, and InitializeAsync catches its
        /// own errors, so it does complete.
        /// </summary>
        public async void Initialize(IArticleListPage parentPage, IStore store, IStorePosition storePosition)
        {
            ParentPage = parentPage;

            SelectedStore = store;
            SelectedStorePosition = storePosition;

            NotifyPropertyChanged(nameof(PageTitle));
            NotifyPropertyChanged(nameof(IsSearchEnabled));
            NotifyPropertyChanged(nameof(ShowStateButton));

            Initialize(parentPage);
            await InitializeAsync();

            _isInitialized = true;
        }

        #endregion Constructors

        #region Overrides

        /// <summary>
        /// On each appearance it may discard the filter, refreshes the rebook permission and, from
        /// the second appearance on, reloads the list.
        /// </summary>
        protected override async void OnAppearing()
        {
            base.OnAppearing();

            if (MobileClientService.IsArticleListFilterChanged(ViewType))
            {
                // Clearing Filter also empties FilterList and the selected filter. The next
                // InitializeAsync then fetches a fresh filter through its ?? fallback.
                Filter = null;
            }

            // Feeds CanRebook.
            IsMultiRebookPossible = await MobileClientService.IsMultiRebookPossibleAsync();

            if (_isInitialized && _isAppeared)
            {
                await InitializeAsync();
            }

            _isAppeared = true;
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
        }

        /// <summary>
        /// The title and filter texts are re-raised so bindings reread them in the new culture.
        /// </summary>
        protected override void ResourceCultureChanged()
        {
            base.ResourceCultureChanged();

            NotifyPropertyChanged(nameof(PageTitle));
            NotifyPropertyChanged(nameof(Filter));
            NotifyPropertyChanged(nameof(SelectedFilter));
        }

        protected override bool IsSessionValidationOnStart => true;

        #endregion Overrides

        #region Page

        public IArticleListPage ParentPage { get; private set; }

        protected IStore SelectedStore { get; private set; }
        protected IStorePosition SelectedStorePosition { get; private set; }

        protected bool IsMultiRebookPossible { get; private set; }

        #endregion Page

        #region Data

        /// <summary>
        /// Falls back to QualityCheck when no page is set, so filter lookups still get a type.
        /// PageTitle does not use this fallback.
        /// </summary>
        private ArticleListViewType ViewType => ParentPage?.Type ?? ArticleListViewType.QualityCheck;

        public string PageTitle
        {
            get
            {
                switch (ParentPage?.Type)
                {
                    case ArticleListViewType.StoreIn:
                        return Resources.StoreInTitle;
                    case ArticleListViewType.QualityCheck:
                        return Resources.ArticleQualityCheckTitle;
                    default:
                        // Reached when ParentPage is null or has another type.
                        return @"?Article-List?";
                }
            }
        }

        private bool _isLoadingData;
        /// <summary>
        /// The setter invalidates command state because CanRefresh, CanSelectFilterPrev,
        /// CanSelectFilterNext and CanRebook all read this flag.
        /// </summary>
        public bool IsLoadingData
        {
            get
            {
                return _isLoadingData;
            }
            private set
            {
                if (_isLoadingData == value) return;
                _isLoadingData = value;
                NotifyPropertyChanged(nameof(IsLoadingData));
                BaseCommand.InvalidateCanExecuteChanged();
            }
        }

        private IArticleListFilter _filter;
        /// <summary>
        /// Assigning a filter recomputes the list and the prev/next flags from it. _selectedFilter
        /// is written to the field directly, which bypasses the SelectedFilter setter, so no
        /// SaveAsSelected call and no reload happen here. Example: GetFilterList yields three
        /// entries and the second has IsSelected set. FilterList then holds three, IsFilterWithList
        /// is true and SelectedFilter is the second. A null list gives an empty array and a null
        /// SelectedFilter.
        /// </summary>
        public IArticleListFilter Filter
        {
            get
            {
                return _filter;
            }
            private set
            {
                if (_filter == value) return;
                _filter = value;
                var filterList = _filter?.GetFilterList();
                IsFilterWithList = filterList?.Any() ?? false;
                // With a null filter both comparisons are false, because null == true is false.
                IsFilterWithPrevNext = _filter?.CanSelectNext == true || _filter?.CanSelectPrev == true;
                FilterList = filterList?.ToArray() ?? Array.Empty<IArticleListFilter>();
                _selectedFilter = FilterList.FirstOrDefault(f => f.IsSelected);
                NotifyPropertyChanged(nameof(Filter));
                NotifyPropertyChanged(nameof(SelectedFilter));
            }
        }

        private bool _isFilterWithPrevNext;
        public bool IsFilterWithPrevNext
        {
            get
            {
                return _isFilterWithPrevNext;
            }
            private set
            {
                if (_isFilterWithPrevNext == value) return;
                _isFilterWithPrevNext = value;
                NotifyPropertyChanged(nameof(IsFilterWithPrevNext));
            }
        }

        private bool _isFilterWithList;
        public bool IsFilterWithList
        {
            get
            {
                return _isFilterWithList;
            }
            private set
            {
                if (_isFilterWithList == value) return;
                _isFilterWithList = value;
                NotifyPropertyChanged(nameof(IsFilterWithList));
            }
        }

        private IArticleListFilter[] _filterList;
        public IArticleListFilter[] FilterList
        {
            get
            {
                return _filterList;
            }
            private set
            {
                if (_filterList == value) return;
                _filterList = value;
                NotifyPropertyChanged(nameof(FilterList));
            }
        }

        private IArticleListFilter _selectedFilter;
        public IArticleListFilter SelectedFilter
        {
            get
            {
                return _selectedFilter;
            }
            // Picking from the list saves the choice and starts a fire-and-forget reload. Setting
            // it to null also reloads, and that load falls back to Filter.
            set
            {
                if (_selectedFilter == value) return;
                _selectedFilter = value;
                _selectedFilter?.SaveAsSelected();
                StartInitialize();
                NotifyPropertyChanged(nameof(SelectedFilter));
            }
        }

        /// <summary>
        /// Lets a property setter start a load without awaiting it. InitializeAsync wraps its work
        /// in a catch-all, so a failure ends up in ErrorInfo rather than escaping this async void.
        /// </summary>
        private async void StartInitialize()
        {
            await InitializeAsync();
        }

        /// <summary>
        /// The order matters. The saved selection is read before the list is filled so
        /// IsSelectedInSettings sees it. Articles get their IsSelected flag before SelectionParent
        /// is re-initialized. The search is re-applied last, so it filters the freshly loaded
        /// items.
        /// </summary>
        private async Task InitializeAsync()
        {
            var version = ++_loadVersion;
            try
            {
                ErrorInfo.Reset();
                ReadSelectionFromSettings();

                // An existing Filter is kept across reloads. The service is asked only when Filter
                // is null, that is, on the first load or after OnAppearing cleared it.
                Filter = Filter ?? MobileClientService.GetArticleListFilter(ViewType, SelectedStore, SelectedStorePosition);

                IsLoadingData = true;

                // Both lists are emptied before the await, so during the fetch, and after a failed
                // fetch, the page shows no articles.
                InnerArticles.Clear();
                InnerSearchArticles.Clear();

                // A filter chosen from the list takes precedence over the base filter.
                var articles = await MobileClientService.GetArticleListAsync(SelectedFilter ?? Filter);
                // A newer load has started. Its result wins, so this one stops before touching the
                // list.
                if (version != _loadVersion) return;

                foreach (var article in articles)
                {
                    article.IsSelected = IsSelectedInSettings(article);
                    InnerArticles.Add(article);
                }

                // Re-points SelectionParent at the refilled list so its counts and AllSelected
                // reflect the restored flags.
                SelectionParent.Initialize(InnerArticles);

                // Passing false re-applies an active search. With no search it leaves
                // SelectionParent on the full list set just above.
                InitializeSearchResult(false);
            }
            catch (Exception ex)
            {
                ErrorInfo.Set(() => Resources.ArticleListErrorLoading, ex);
            }
            finally
            {
                // Only the newest run clears the flags. Otherwise a stale run finishing first
                // would end the loading state while the current fetch is still running.
                if (version == _loadVersion)
                {
                    IsLoadingData = false;
                    IsRefreshing = false;
                }
            }
        }

        #endregion Data

        #region SelectionParent

        private SelectionParent<IArticleInfo> SelectionParent { get; }

        /// <summary>
        /// Copying AllSelected back does not loop. The AllSelected setter acts only when
        /// SelectionParent disagrees, and here the two values match. The ids are then persisted and
        /// command availability is re-evaluated.
        /// </summary>
        private void SelectionChanged()
        {
            AllSelected = SelectionParent.AllSelected;
            NotifyPropertyChanged(nameof(SelectedItemsCount));

            UpdateSelectionSettings();

            BaseCommand.InvalidateCanExecuteChanged();
        }

        /// <summary>
        /// Rebuilds the saved ids from whatever list SelectionParent currently tracks. While a
        /// search is active, that is only the selected hits. Product is tested first, so an article
        /// matching several kinds counts as a product. Articles of no listed kind are not saved.
        /// </summary>
        private void UpdateSelectionSettings()
        {
            _selectedMaterialIds.Clear();
            _selectedProductIds.Clear();
            _selectedResourceIds.Clear();

            foreach (var article in SelectionParent.SelectedItems)
            {
                if (article is IArticleProductInfo)
                {
                    _selectedProductIds.Add(article.Id);
                }
                else if (article is IArticleMaterialInfo)
                {
                    _selectedMaterialIds.Add(article.Id);
                }
                else if (article is IArticleResourceInfo)
                {
                    _selectedResourceIds.Add(article.Id);
                }
            }

            WriteSelectionFromSettings();
        }

        /// <summary>
        /// Uses the same kind order as UpdateSelectionSettings. Articles of any other kind are
        /// never restored as selected.
        /// </summary>
        private bool IsSelectedInSettings(IArticleInfo article)
        {
            if (article is IArticleProductInfo)
            {
                return _selectedProductIds.Contains(article.Id);
            }
            else if (article is IArticleMaterialInfo)
            {
                return _selectedMaterialIds.Contains(article.Id);
            }
            else if (article is IArticleResourceInfo)
            {
                return _selectedResourceIds.Contains(article.Id);
            }

            return false;
        }

        /// <summary>
        /// Key in Application.Current.Properties. Its value is comma-joined tokens of a kind letter
        /// followed by the id, for example "M12,P7,R3".
        /// </summary>
        private const string KeySelectedArticleIds = "articlelist_selection_articleids";

        /// <summary>
        /// Example: material ids [12], product ids [7, 9] and no resources give "M12,P7,P9". An
        /// empty selection writes an empty string, which ReadSelectionFromSettings treats as
        /// nothing selected.
        /// </summary>
        private void WriteSelectionFromSettings()
        {
            var list = new List<string>();
            list.AddRange(_selectedMaterialIds.Select(a => $"M{a}"));
            list.AddRange(_selectedProductIds.Select(a => $"P{a}"));
            list.AddRange(_selectedResourceIds.Select(a => $"R{a}"));
            Xamarin.Forms.Application.Current.Properties[KeySelectedArticleIds] = string.Join(",", list);
        }

        /// <summary>
        /// The lists are cleared first, so a missing key, a non-string value or a blank value leave
        /// nothing selected. Malformed tokens are skipped one by one. Example: "M12,,P7,X5,R" gives
        /// material 12 and product 7. The empty entry is removed by the split, X is not a known
        /// kind, and R is too short.
        /// </summary>
        private void ReadSelectionFromSettings()
        {
            _selectedMaterialIds.Clear();
            _selectedProductIds.Clear();
            _selectedResourceIds.Clear();

            // read selected article ids from settings
            if (!Xamarin.Forms.Application.Current.Properties.ContainsKey(KeySelectedArticleIds)) return;
            {
                var storedValue = Xamarin.Forms.Application.Current.Properties[KeySelectedArticleIds] as string;
                if (string.IsNullOrWhiteSpace(storedValue)) return;

                var split = storedValue.Split(new[] { @"," }, StringSplitOptions.RemoveEmptyEntries);
                foreach (var s in split)
                {
                    if (s.Length >= 2)
                    {
                        var type = s.Substring(0, 1);
                        if (int.TryParse(s.Substring(1), out var id))
                        {
                            switch (type)
                            {
                                case @"M":
                                    _selectedMaterialIds.Add(id);
                                    break;
                                case @"P":
                                    _selectedProductIds.Add(id);
                                    break;
                                case @"R":
                                    _selectedResourceIds.Add(id);
                                    break;
                            }
                        }
                    }
                }
            }
        }

        private bool _allSelected;

        /// <summary>
        /// SelectAll or UnselectAll is called only when SelectionParent disagrees. That stops the
        /// round trip when SelectionChanged or InitializeSearchResult copies the value back in.
        /// </summary>
        public bool AllSelected
        {
            get
            {
                return _allSelected;
            }
            set
            {
                if (_allSelected == value) return;
                _allSelected = value;
                if (value && !SelectionParent.AllSelected)
                {
                    SelectionParent.SelectAll();
                }
                else if (!value && SelectionParent.AllSelected)
                {
                    SelectionParent.UnselectAll();
                }
                NotifyPropertyChanged(nameof(AllSelected));
            }
        }

        /// <summary>
        /// Counts the selection of whichever list SelectionParent currently tracks, so while
        /// searching it is the selected hits.
        /// </summary>
        public int SelectedItemsCount => SelectionParent.SelectedItemsCount;

        #endregion SelectionParent

        #region Slots

        /// <summary>
        /// The state button is shown only on quality-check pages.
        /// </summary>
        public bool ShowStateButton => ParentPage?.Type == ArticleListViewType.QualityCheck;

        #endregion Slots

        #region Items

        private ObservableCollection<IArticleInfo> InnerArticles { get; } = new ObservableCollection<IArticleInfo>();

        public ReadOnlyObservableCollection<IArticleInfo> Articles { get; }

        /// <summary>
        /// On store-in and quality-check pages a tap toggles the article's selection. Any other
        /// page type ignores the tap.
        /// </summary>
        public void CommandOnItemTap(IArticleInfo articleInfo)
        {
            switch (ParentPage.Type)
            {
                case ArticleListViewType.StoreIn:
                case ArticleListViewType.QualityCheck:
                    if (articleInfo != null)
                    {
                        articleInfo.IsSelected = !articleInfo.IsSelected;
                    }
                    break;
            }
        }

        #endregion Items

        #region ScancodeInputParent

        /// <summary>
        /// No electronic id type is accepted for this list.
        /// </summary>
        public IEnumerable<ElectronicId.Type> GetValidArticleListElectronicIdTypes()
        {
            return Array.Empty<ElectronicId.Type>();
        }

        /// <summary>
        /// Invalid scans are ignored. A valid scan only shows the no-action message, without an
        /// exception.
        /// </summary>
        public void ScancodeInputDone(bool isValid, ElectronicId.Type type, string scancode)
        {
            if (!isValid) return;

            ErrorInfo.Set(() => Resources.MainErrorNoAction, null);
        }

        #endregion ScancodeInputParent

        #region Commands

        public IAsyncCommand RefreshCommand { get; }

        private bool CanRefresh => !IsLoadingData;

        /// <summary>
        /// Reloads with the current Filter and SelectedFilter unchanged.
        /// </summary>
        private async System.Threading.Tasks.Task RefreshAsync()
        {
            await InitializeAsync();
        }

        public IAsyncCommand SelectFilterPrevCommand { get; }

        private bool CanSelectFilterPrev => Filter?.CanSelectPrev == true && !IsLoadingData;

        /// <summary>
        /// Replaces Filter with its neighbour. The setter also replaces SelectedFilter with the new
        /// filter's selected entry, so the reload uses that entry, not the old list choice.
        /// CanSelectFilterPrev guarantees Filter is not null here.
        /// </summary>
        private async System.Threading.Tasks.Task SelectFilterPrevAsync()
        {
            Filter = Filter.CreatePrev();
            await InitializeAsync();
        }

        public IAsyncCommand SelectFilterNextCommand { get; }

        private bool CanSelectFilterNext => Filter?.CanSelectNext == true && !IsLoadingData;

        /// <summary>
        /// Mirror of SelectFilterPrevAsync in the other direction.
        /// </summary>
        private async System.Threading.Tasks.Task SelectFilterNextAsync()
        {
            Filter = Filter.CreateNext();
            await InitializeAsync();
        }

        public IAsyncCommand SetArticleFabricationHoldCommand { get; }

        private bool CanSetArticleFabricationHold(IArticleInfo article)
        {
            return article is IArticleProductInfo productInfo && productInfo.State.IsPossibleSetFabricationHold;
        }

        /// <summary>
        /// The article's OperationState tracks the call: WaitingForResponse while running, then Done, or Error
        /// together with the shown error.
        /// </summary>
        private async System.Threading.Tasks.Task SetArticleFabricationHoldAsync(IArticleInfo article)
        {
            try
            {
                ErrorInfo.Reset();
                article.OperationState = OperationState.WaitingForResponse;
                await MobileClientService.SetArticleFabricationHoldAsync(article);
                article.OperationState = OperationState.Done;
            }
            catch (Exception ex)
            {
                ErrorInfo.Set(() => Resources.ArticleListErrorSetState, ex);
                article.OperationState = OperationState.Error;
            }
        }

        public IAsyncCommand SetArticleQualityCheckHoldCommand { get; }

        private bool CanSetArticleQualityCheckHold(IArticleInfo article)
        {
            return article is IArticleProductInfo productInfo && productInfo.State.IsPossibleSetQualityCheckHold;
        }

        /// <summary>
        /// Same state sequence as SetArticleFabricationHoldAsync. Only the service call differs.
        /// </summary>
        private async System.Threading.Tasks.Task SetArticleQualityCheckHoldAsync(IArticleInfo article)
        {
            try
            {
                ErrorInfo.Reset();
                article.OperationState = OperationState.WaitingForResponse;
                await MobileClientService.SetArticleQualityCheckHoldAsync(article);
                article.OperationState = OperationState.Done;
            }
            catch (Exception ex)
            {
                ErrorInfo.Set(() => Resources.ArticleListErrorSetState, ex);
                article.OperationState = OperationState.Error;
            }
        }

        public IAsyncCommand ResetArticleQualityCheckCommand { get; }

        private bool CanResetArticleQualityCheck(IArticleInfo article)
        {
            return article is IArticleProductInfo productInfo && productInfo.State.IsPossibleResetQualityCheckHold;
        }

        /// <summary>
        /// Same state sequence as SetArticleFabricationHoldAsync, with the reset call.
        /// </summary>
        private async System.Threading.Tasks.Task ResetArticleQualityCheckAsync(IArticleInfo article)
        {
            try
            {
                ErrorInfo.Reset();
                article.OperationState = OperationState.WaitingForResponse;
                await MobileClientService.ResetArticleQualityCheckAsync(article);
                article.OperationState = OperationState.Done;
            }
            catch (Exception ex)
            {
                ErrorInfo.Set(() => Resources.ArticleListErrorSetState, ex);
                article.OperationState = OperationState.Error;
            }
        }

        public IAsyncCommand SetSelArticlesFabricationHoldCommand { get; }

        private bool CanSetSelArticlesFabricationHold
        {
            get
            {
                var selectedItems = SelectionParent.SelectedItems;
                if (selectedItems == null) return false;
                return selectedItems.Any(a => a is IArticleProductInfo productInfo && productInfo.State.IsPossibleSetFabricationHold);
            }
        }

        /// <summary>
        /// Articles are processed one after another, each call awaited before the next. ErrorInfo
        /// is reset before each call and the first failure stops the loop. Example: selection A, B,
        /// C where B fails. A ends Done, B ends Error and C keeps its previous state.
        /// </summary>
        private async System.Threading.Tasks.Task SetSelArticlesFabricationHoldAsync()
        {
            var selectedItems = SelectionParent.SelectedItems;
            foreach (var article in selectedItems)
            {
                try
                {
                    ErrorInfo.Reset();
                    article.OperationState = OperationState.WaitingForResponse;
                    await MobileClientService.SetArticleFabricationHoldAsync(article);
                    article.OperationState = OperationState.Done;
                }
                catch (Exception ex)
                {
                    ErrorInfo.Set(() => Resources.ArticleListErrorSetState, ex);
                    article.OperationState = OperationState.Error;
                    return;
                }
            }
        }

        public IAsyncCommand SetSelArticlesQualityCheckHoldCommand { get; }

        private bool CanSetSelArticlesQualityCheckHold
        {
            get
            {
                var selectedItems = SelectionParent.SelectedItems;
                if (selectedItems == null) return false;
                return selectedItems.Any(a => a is IArticleProductInfo productInfo && productInfo.State.IsPossibleSetQualityCheckHold);
            }
        }

        /// <summary>
        /// Same sequential, stop-on-first-failure loop as SetSelArticlesFabricationHoldAsync, with
        /// the quality-check hold call.
        /// </summary>
        private async System.Threading.Tasks.Task SetSelArticlesQualityCheckHoldAsync()
        {
            var selectedItems = SelectionParent.SelectedItems;
            foreach (var article in selectedItems)
            {
                try
                {
                    ErrorInfo.Reset();
                    article.OperationState = OperationState.WaitingForResponse;
                    await MobileClientService.SetArticleQualityCheckHoldAsync(article);
                    article.OperationState = OperationState.Done;
                }
                catch (Exception ex)
                {
                    ErrorInfo.Set(() => Resources.ArticleListErrorSetState, ex);
                    article.OperationState = OperationState.Error;
                    return;
                }
            }
        }

        public IAsyncCommand ResetSelArticlesQualityCheckCommand { get; }

        private bool CanResetSelArticlesQualityCheck
        {
            get
            {
                var selectedItems = SelectionParent.SelectedItems;
                if (selectedItems == null) return false;
                return selectedItems.Any(a => a is IArticleProductInfo productInfo && productInfo.State.IsPossibleResetQualityCheckHold);
            }
        }

        /// <summary>
        /// Same sequential, stop-on-first-failure loop, with the quality-check reset call.
        /// </summary>
        private async System.Threading.Tasks.Task ResetSelArticlesQualityCheckAsync()
        {
            var selectedItems = SelectionParent.SelectedItems;
            foreach (var article in selectedItems)
            {
                try
                {
                    ErrorInfo.Reset();
                    article.OperationState = OperationState.WaitingForResponse;
                    await MobileClientService.ResetArticleQualityCheckAsync(article);
                    article.OperationState = OperationState.Done;
                }
                catch (Exception ex)
                {
                    ErrorInfo.Set(() => Resources.ArticleListErrorSetState, ex);
                    article.OperationState = OperationState.Error;
                    return;
                }
            }
        }

        public IAsyncCommand ScrapArticleCommand { get; }

        private bool CanScrapArticle(IArticleInfo article)
        {
            return article is IArticleProductInfo productInfo && productInfo.State.IsPossibleScrap;
        }

        /// <summary>
        /// Same state sequence as the hold calls, but with its own error message.
        /// </summary>
        private async System.Threading.Tasks.Task ScrapArticleAsync(IArticleInfo article)
        {
            try
            {
                ErrorInfo.Reset();
                article.OperationState = OperationState.WaitingForResponse;
                await MobileClientService.ScrapArticleAsync(article);
                article.OperationState = OperationState.Done;
            }
            catch (Exception ex)
            {
                ErrorInfo.Set(() => Resources.ArticleListErrorScrapArticle, ex);
                article.OperationState = OperationState.Error;
            }
        }

        public IAsyncCommand RebookCommand { get; }

        /// <summary>
        /// Needs the permission fetched in OnAppearing, at least one selected item, and no load
        /// running.
        /// </summary>
        private bool CanRebook => IsMultiRebookPossible && SelectedItemsCount > 0 && !IsLoadingData;

        /// <summary>
        /// Opens the rebook page with the current selection and view type. A navigation failure is
        /// shown as an error instead of being thrown.
        /// </summary>
        private async System.Threading.Tasks.Task RebookAsync()
        {
            try
            {
                ErrorInfo.Reset();
                await ParentPage.Navigation.PushAsync(new RebookMultiArticlePage(SelectionParent.SelectedItems, ViewType));
            }
            catch (Exception ex)
            {
                ErrorInfo.Set(() => Resources.MainErrorOpeningRebook, ex);
            }
        }

        #endregion Commands

        #region Search

        /// <summary>
        /// Search is available only once a page is attached.
        /// </summary>
        public bool IsSearchEnabled => ParentPage != null;

        private string _searchText;
        /// <summary>
        /// Clearing the text restores the full list at once. Non-empty text does not filter
        /// anything until PerformSearchCommand runs, and IsSearchActive is only re-raised inside
        /// InitializeSearchResult.
        /// </summary>
        public string SearchText
        {
            get
            {
                return _searchText;
            }
            set
            {
                if (_searchText == value) return;
                _searchText = value;

                if (string.IsNullOrEmpty(value))
                {
                    InitializeSearchResult(true);
                }

                NotifyPropertyChanged(nameof(SearchText));
            }
        }

        public bool IsSearchActive => !string.IsNullOrEmpty(SearchText);

        public ICommand PerformSearchCommand { get; }

        private bool CanPerformSearch(string searchText)
        {
            return IsSearchEnabled;
        }

        private void PerformSearch(string searchText)
        {
            InitializeSearchResult(true);
        }

        /// <summary>
        /// Covers three cases. With no active search and no reset requested, it changes nothing.
        /// With no active search and a reset requested, it lets the previous hits update their
        /// properties, empties the hit list and re-points SelectionParent at the full list. With an
        /// active search, it rebuilds the hits from Articles and re-points SelectionParent at them.
        /// In every case the finally block re-syncs the selection state.
        /// </summary>
        private void InitializeSearchResult(bool resetIfNotActive)
        {
            try
            {
                if (!IsSearchActive && !resetIfNotActive)
                {
                    return;
                }

                if (!IsSearchActive)
                {
                    foreach (var searchArticle in InnerSearchArticles)
                    {
                        searchArticle.UpdatePropsAfterSearch();
                    }

                    InnerSearchArticles.Clear();
                    SelectionParent.Initialize(InnerArticles);
                }
                else
                {
                    InnerSearchArticles.Clear();
                    // Matching is a case-insensitive substring test on Description. For example,
                    // "bolt" finds "Anchor Bolt".
                    foreach (var searchArticle in Articles.Where(p => IsFoundInStorePosList(p, SearchText)))
                    {
                        searchArticle.UpdatePropsAfterSearch();
                        InnerSearchArticles.Add(searchArticle);
                    }

                    SelectionParent.Initialize(InnerSearchArticles);
                }
            }
            finally
            {
                NotifyPropertyChanged(nameof(IsSearchActive));

                // SelectionParent may now point at another list, with another selection.
                AllSelected = SelectionParent.AllSelected;
                NotifyPropertyChanged(nameof(SelectedItemsCount));
            }
        }

        /// <summary>
        /// A null article never matches. Empty search text matches every article.
        /// </summary>
        internal static bool IsFoundInStorePosList(IArticleInfo article, string searchText)
        {
            if (article == null) return false;
            if (string.IsNullOrEmpty(searchText)) return true;
            return article.Description.IndexOf(searchText, StringComparison.CurrentCultureIgnoreCase) >= 0;
        }

        /// <summary>
        /// Filled only by InitializeSearchResult and emptied at the start of each InitializeAsync.
        /// </summary>
        public ObservableCollection<IArticleInfo> InnerSearchArticles { get; } = new ObservableCollection<IArticleInfo>();

        public ReadOnlyObservableCollection<IArticleInfo> SearchArticles { get; }

        #endregion Search
    }
}
