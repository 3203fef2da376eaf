/*
 * View model for a screen that moves ("rebooks") an article to a new store position. It gathers an
 * article, an optional store commission with its transport, and a destination, then sends them to
 * MobileClientService.RebookAsync. The article comes from a scan, sorted by electronic id type, or
 * from a modal search page; the destination is handled by a StorePositionViewModel, which is given
 * a callback into CheckPlannedDestinationAsync. That check can send the move on its own or ask the
 * user when the commission's planned destination differs from the chosen one.
 * Initialize(parentPage, keepCarrier) must run before InitializeInput, because search, alerts and
 * navigation use ParentPage.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading.Tasks;
using System.Windows.Input;
using BRATEDOR.Barcode.Definitions;
using BRATEDOR.Common.UI.Tools;
using BRATEDOR.Common.UI.Tools.Commands;
using BRATEDOR.Stockyard.Common.Data;
using BRATEDOR.Stockyard.Common.Enum;
using lanbeVia.Article;
using lanbeVia.Common;
using lanbeVia.Properties;
using lanbeVia.Settings;
using lanbeVia.StorePosition;

namespace lanbeVia.Rebook
{
    /// <summary>
    /// Besides the screen logic, the class supplies the store and store-position settings for its
    /// Destination; the last region maps them straight onto the Rebook_* app settings.
    /// </summary>
    public class RebookViewModel : SessionViewModel, IStorePositionSettingsParent, IStoreSettingsParent
    {
        #region Private Fields

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private bool _isLoadingData;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private OperationState _articleOperationState;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private IArticleInfo _articleInfo;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private IStoreCommissTransport _storeCommiss;
        /// <summary>
        /// True while an article lookup or an article search is running. While it is set, a
        /// carrier-storage-position scan goes to the destination, and PerformSearchCommand cannot
        /// run.
        /// </summary>
        private bool _isInitializingArticle;
        /// <summary>
        /// Only a value of true changes the page title. Null, false and true are all passed
        /// unchanged to both RebookAsync calls.
        /// </summary>
        private bool? _keepCarrier;

        #endregion

        #region Constructor

        public RebookViewModel()
        {
            // The delegates let the destination run the planned-destination check, drive
            // IsLoadingData, and read whether the chosen position differs from the commission's
            // planned one; `this` supplies the store settings below.
            Destination = new StorePositionViewModel(
                ShowErrorDetailsCommand,
                MobileClientService,
                Strings,
                async () => await CheckPlannedDestinationAsync(),
                isLoading => IsLoadingData = isLoading,
                () => !IsSameDestinationOrNotDefined,
                null,
                null,
                this);
            ArticleErrorInfo.Init(ShowErrorDetailsCommand);
            StoreCommissErrorInfo.Init(ShowErrorDetailsCommand);
            RebookErrorInfo.Init(ShowErrorDetailsCommand);
            // The can-execute predicates are evaluated again whenever
            // BaseCommand.InvalidateCanExecuteChanged is called, for example by the
            // ArticleOperationState setter.
            RebookCommand = new RelayAsyncCommand(_ => RebookAsync(), _ => CanRebook);
            PerformSearchCommand = new RelayAsyncCommand<string>(PerformSearchAsync, CanPerformSearch);
            ToggleScanSearchCommand = new RelayCommand(_ => ToggleScanSearch(), _ => CanToggleScanSearch);
        }

        /// <summary>
        /// ParentPage is set first because the Destination setup below reads its Navigation.
        /// PageTitle is re-notified because it depends on _keepCarrier, which is only known here.
        /// </summary>
        public void Initialize(IRebookPage parentPage, bool? keepCarrier)
        {
            ParentPage = parentPage;
            Initialize(parentPage);
            Destination.Initailize(ParentPage.Navigation);
            _keepCarrier = keepCarrier;
            NotifyPropertyChanged(nameof(PageTitle));
        }

        public IRebookPage ParentPage { get; private set; }

        /// <summary>
        /// Search possibility is fetched before the toggle is updated, because
        /// IsToggleScanSearchActive depends on IsSearchEnabled, which depends on it. A scan passed
        /// in at start is routed before the destination is initialized.
        /// </summary>
        public async void InitializeInput(ElectronicId.Type? type, string scancode, bool isScanEnabled)
        {
            IsArticleSearchPossible = await MobileClientService.IsArticleSearchPossibleAsync();
            IsScanEnabled = isScanEnabled;
            UpdateToggleScanSearch(initialSearchActive: true);
            if (type.HasValue)
            {
                await InitializeByElectronicIdAsync(type.Value, scancode);
            }
            await Destination.InitializeAsync(IsSessionValidationOnStart);
        }

        /// <summary>
        /// Search enablement is read live from AppSettings, so it is re-notified on every
        /// appearance; leftover search text is dropped when search is no longer enabled.
        /// </summary>
        protected override async void OnAppearing()
        {
            base.OnAppearing();
            await Destination.OnAppearingAsync(IsSessionValidationOnStart, IsLoggedIn);
            if (!IsSearchEnabled)
            {
                SearchText = "";
            }
            NotifyPropertyChanged(nameof(IsSearchEnabled));
            UpdateToggleScanSearch();
        }

        /// <summary>
        /// The search bar gets focus only after the destination has finished its own session
        /// handling.
        /// </summary>
        protected override async void OnSessionValidationDone()
        {
            base.OnSessionValidationDone();
            await Destination.OnSessionValidationDoneAsync();
            ParentPage?.SetFocusOnSearchBar();
        }

        /// <summary>
        /// These properties show text taken from Resources, so they are raised again after the
        /// culture changes.
        /// </summary>
        protected override void ResourceCultureChanged()
        {
            base.ResourceCultureChanged();
            NotifyPropertyChanged(nameof(PageTitle));
            NotifyPropertyChanged(nameof(ArticleOperationState));
            NotifyPropertyChanged(nameof(ArticleErrorInfo));
            NotifyPropertyChanged(nameof(StoreCommissErrorInfo));
            NotifyPropertyChanged(nameof(RebookErrorInfo));
            Destination.ResourceCultureChanged();
        }

        protected override bool IsSessionValidationOnStart => true;

        #endregion

        #region Public Properties

        public bool IsLoadingData
        {
            get => _isLoadingData;
            private set
            {
                if (_isLoadingData == value)
                {
                    return; // no change
                }
                _isLoadingData = value;
                NotifyPropertyChanged(nameof(IsLoadingData));
            }
        }

        public string PageTitle => _keepCarrier == true ? Resources.RebookKeepCarrierTitle : Resources.RebookTitle;

        public bool IsToggleScanSearchActive => IsSearchEnabled && IsScanEnabled;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private bool _isSearchVisible = true;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private bool _isScanInputVisible = true;

        /// <summary>
        /// When both scan and search are enabled, only one input is shown at a time. With
        /// initialSearchActive true, search shows and scan hides; with null and both flags equal
        /// (both true after the toggle was inactive), search wins. When the toggle is inactive,
        /// both backing flags are set to true, and the public getters then filter them by
        /// IsSearchEnabled and IsScanEnabled.
        /// </summary>
        private void UpdateToggleScanSearch(bool? initialSearchActive = null, bool setFocusOnSearchBar = false)
        {
            if (IsToggleScanSearchActive)
            {
                if (initialSearchActive.HasValue)
                {
                    _isSearchVisible = initialSearchActive.Value;
                    _isScanInputVisible = !_isSearchVisible;
                }
                else if (IsSearchVisible == IsScanInputVisible)
                {
                    _isSearchVisible = true;
                    _isScanInputVisible = !_isSearchVisible;
                }
            }
            else
            {
                _isSearchVisible = true;
                _isScanInputVisible = true;
            }
            BaseCommand.InvalidateCanExecuteChanged();
            NotifyPropertyChanged(nameof(IsToggleScanSearchActive));
            NotifyPropertyChanged(nameof(IsSearchVisible));
            NotifyPropertyChanged(nameof(IsScanInputVisible));
            if (setFocusOnSearchBar)
            {
                ParentPage?.SetFocusOnSearchBar();
            }
        }

        public ICommand ToggleScanSearchCommand { get; }

        private bool CanToggleScanSearch => IsToggleScanSearchActive;

        /// <summary>
        /// Flips the visible input. For example, if search is visible, it passes false, so scan
        /// input becomes visible. The search-bar focus request is sent in either direction.
        /// </summary>
        private void ToggleScanSearch()
        {
            if (IsToggleScanSearchActive)
            {
                UpdateToggleScanSearch(!_isSearchVisible, setFocusOnSearchBar: true);
            }
        }

        public ErrorSituationInfo ArticleErrorInfo { get; } = new ErrorSituationInfo();

        /// <summary>
        /// CanRebook reads this state, so each change invalidates the commands.
        /// </summary>
        public OperationState ArticleOperationState
        {
            get => _articleOperationState;
            private set
            {
                if (_articleOperationState == value)
                {
                    return; // no change
                }
                _articleOperationState = value;
                NotifyPropertyChanged(nameof(ArticleOperationState));
                BaseCommand.InvalidateCanExecuteChanged(); // depends indirectly on _articleOperationState
            }
        }

        /// <summary>
        /// Each change raises the computed properties that read ArticleInfo.
        /// </summary>
        public IArticleInfo ArticleInfo
        {
            get => _articleInfo;
            private set
            {
                if (_articleInfo == value)
                {
                    return; // no change
                }
                _articleInfo = value;
                NotifyPropertyChanged(nameof(ArticleInfo));
                NotifyPropertyChanged(nameof(IsArticleInfoLoaded));
                NotifyPropertyChanged(nameof(IsMesElementValid));
                NotifyPropertyChanged(nameof(MesElementKey));
            }
        }

        public bool IsArticleInfoLoaded => ArticleInfo != null;

        /// <summary>
        /// False both when no article is loaded and when the article is not an IArticleProductInfo.
        /// </summary>
        public bool IsMesElementValid => (ArticleInfo as IArticleProductInfo)?.IsMesElementValid ?? false;

        public string MesElementKey => (ArticleInfo as IArticleProductInfo)?.MesElementKey;

        public ErrorSituationInfo StoreCommissErrorInfo { get; } = new ErrorSituationInfo();

        public IStoreCommissTransport StoreCommiss
        {
            get => _storeCommiss;
            private set
            {
                if (_storeCommiss == value)
                {
                    return; // no change
                }
                _storeCommiss = value;
                NotifyPropertyChanged(nameof(StoreCommiss));
                NotifyPropertyChanged(nameof(IsStoreCommissLoaded));
            }
        }

        public bool IsStoreCommissLoaded => StoreCommiss != null;

        public StorePositionViewModel Destination { get; }

        public bool IsScanEnabled { get; private set; }

        /// <summary>
        /// The getter also requires IsScanEnabled, but the setter compares only the backing flag.
        /// </summary>
        public bool IsScanInputVisible
        {
            get => IsScanEnabled && _isScanInputVisible;
            private set
            {
                if (_isScanInputVisible == value)
                {
                    return; // no change
                }
                _isScanInputVisible = value;
                NotifyPropertyChanged(nameof(IsScanInputVisible));
            }
        }

        public IEnumerable<ElectronicId.Type> GetValidArticleElectronicIdTypes()
        {
            return MobileClientService.GetValidArticleElectronicIdsForRebook();
        }

        public IEnumerable<ElectronicId.Type> GetValidStorePositionElectronicIdTypes()
        {
            return MobileClientService.GetValidStorePositionElectronicIdsForRebook();
        }

        /// <summary>
        /// Switches to scan input, hiding search, even for an invalid scan; invalid scans are then
        /// ignored.
        /// </summary>
        public async void ScancodeInputDone(bool isValid, ElectronicId.Type type, string scancode)
        {
            UpdateToggleScanSearch(initialSearchActive: false);
            if (!isValid)
            {
                return;
            }
            await InitializeByElectronicIdAsync(type, scancode);
        }

        /// <summary>
        /// A carrier storage position can mean either side of the move. If no article is loaded and
        /// no lookup is running, it is looked up as the article; otherwise it becomes the
        /// destination. For example, scanning carrier A and then carrier B loads A as the article
        /// and B as the destination. Internal article codes and ExternCode always replace the
        /// article, plain storage positions always set the destination, and other types are
        /// ignored.
        /// </summary>
        private async Task InitializeByElectronicIdAsync(ElectronicId.Type type, string scancode)
        {
            if (ElectronicId.IsCarrierStoragePosition(type))
            {
                if (!IsArticleInfoLoaded && !_isInitializingArticle)
                {
                    await InitializeByArticleElectronicIdAsync(scancode);
                }
                else
                {
                    await Destination.InitializeByElectronicIdAsync(scancode);
                }
            }
            else if (ElectronicId.IsInternArticle(type) || type == ElectronicId.Type.ExternCode)
            {
                await InitializeByArticleElectronicIdAsync(scancode);
            }
            else if (ElectronicId.IsStoragePosition(type))
            {
                await Destination.InitializeByElectronicIdAsync(scancode);
            }
        }

        /// <summary>
        /// The commission is looked up with the same scancode, and only after an article was found.
        /// A commission error also sets the article state to Error, so CanRebook fails. A null
        /// commission is accepted and leaves StoreCommiss empty. The outer catch handles failures
        /// from the reset and the destination check, and the finally block always clears the lookup
        /// flag.
        /// </summary>
        private async Task InitializeByArticleElectronicIdAsync(string scancode)
        {
            try
            {
                ResetArticleInfoItems();
                _isInitializingArticle = true;
                try
                {
                    ArticleOperationState = OperationState.WaitingForResponse;
                    ArticleInfo = await MobileClientService.GetArticleInfoAsync(scancode);
                    if (!IsArticleInfoLoaded)
                    {
                        // An article that is not found is reported, but the state is set to Done
                        // rather than Error, because the lookup itself succeeded. CanRebook still
                        // fails, since no article is loaded.
                        ArticleErrorInfo.Set(() => Resources.ArticleInfoNotFound, null);
                        ArticleOperationState = OperationState.Done;
                        return;
                    }
                }
                catch (Exception e)
                {
                    ArticleErrorInfo.Set(() => Resources.ArticleInfoErrorLoading, e);
                    ArticleOperationState = OperationState.Error;
                    return;
                }
                try { StoreCommiss = await MobileClientService.GetStoreCommissDetailAsync(scancode); }
                catch (Exception e)
                {
                    StoreCommissErrorInfo.Set(() => Resources.StoreCommissInfoErrorLoading, e);
                    ArticleOperationState = OperationState.Error;
                    return;
                }
                ArticleOperationState = OperationState.Done;
                await CheckPlannedDestinationAsync();
            }
            catch (Exception e)
            {
                ArticleErrorInfo.Set(() => Resources.ArticleInfoErrorLoading, e);
                ArticleOperationState = OperationState.Error;
            }
            finally
            {
                _isInitializingArticle = false;
            }
        }

        /// <summary>
        /// Setting WaitingForInput invalidates the commands, so RebookCommand is disabled until a
        /// new article reaches Done.
        /// </summary>
        private void ResetArticleInfoItems()
        {
            ArticleErrorInfo.Reset();
            StoreCommissErrorInfo.Reset();
            ArticleOperationState = OperationState.WaitingForInput;
            ArticleInfo = null;
            StoreCommiss = null;
        }

        /// <summary>
        /// The base class's error display shows the errors of the move itself.
        /// </summary>
        public override ErrorSituationInfo ErrorInfo => RebookErrorInfo;

        /// <summary>
        /// IsSameDestinationOrNotDefined is raised first because StoreCommiss or the destination
        /// has just changed. An automatic send needs CanRebook, Rebook_AfterScanSend and no
        /// mismatch. A mismatch always leads to a confirmation prompt, whatever the setting. If the
        /// destinations match and the setting is off, nothing happens until the user runs
        /// RebookCommand.
        /// </summary>
        private async Task CheckPlannedDestinationAsync()
        {
            NotifyPropertyChanged(nameof(IsSameDestinationOrNotDefined));
            if (CanRebook && AppSettings.Rebook_AfterScanSend && IsSameDestinationOrNotDefined)
            {
                await RebookCommand.ExecuteAsync();
            }
            else
            {
                if (!IsSameDestinationOrNotDefined && await ParentPage.DisplayAlert(Resources.RebookTitle, Resources.RebookDestinationIsOther, Resources.ButtonYes, Resources.ButtonNo))
                {
                    await RebookCommand.ExecuteAsync();
                }
            }
        }

        /// <summary>
        /// Returns true when either side is missing, so there is nothing to compare and no prompt.
        /// Otherwise it compares ids: planned 12 and scanned 12 give true, while planned 12 and
        /// scanned 15 give false.
        /// </summary>
        public bool IsSameDestinationOrNotDefined
        {
            get
            {
                if (!IsStoreCommissLoaded || !Destination.IsStorePositionLoaded)
                {
                    return true;
                }
                return StoreCommiss.StoreCommiss.PlannedDestination.Id == Destination.StorePosition.Id;
            }
        }

        public ErrorSituationInfo RebookErrorInfo { get; } = new ErrorSituationInfo();

        public IAsyncCommand RebookCommand { get; }

        /// <summary>
        /// The move needs a loaded article and a loaded destination, both in state Done. A commission
        /// is optional and is passed as null when it is missing.
        /// </summary>
        private bool CanRebook => IsArticleInfoLoaded && ArticleOperationState == OperationState.Done && Destination.IsStorePositionLoaded && Destination.StorePositionOperationState == OperationState.Done;

        /// <summary>
        /// The session is checked before any service call. After the first call, or the optional
        /// retry whose result is not checked, both article and destination are cleared for the next
        /// move, even when the user declines the retry. An exception keeps all inputs and shows
        /// RebookFailed.
        /// </summary>
        public async Task RebookAsync()
        {
            try
            {
                RebookErrorInfo.Reset();
                if (!await IsSessionValidAsync())
                {
                    RebookErrorInfo.Set(() => Resources.LoginFailed, null);
                    return;
                }
                var result = await MobileClientService.RebookAsync(ArticleInfo, Destination.StorePosition, doAnyway: false, StoreCommiss?.StoreCommiss, StoreCommiss?.Transport, keepCarrier: _keepCarrier);
                // A refused move is retried with doAnyway set to true. Without
                // Rebook_AskInCaseOfConflict the retry happens without asking; otherwise only when
                // the user confirms.
                if (result == RebookResult.NotPossible)
                {
                    bool result2;
                    if (!AppSettings.Rebook_AskInCaseOfConflict)
                    {
                        result2 = true;
                    }
                    else
                    {
                        result2 = await ParentPage.DisplayAlert(Resources.RebookTitle, Resources.RebookNotPossibleDoAgain, Resources.ButtonYes, Resources.ButtonNo);
                    }
                    if (result2)
                    {
                        await MobileClientService.RebookAsync(ArticleInfo, Destination.StorePosition, doAnyway: true, StoreCommiss?.StoreCommiss, StoreCommiss?.Transport, keepCarrier: _keepCarrier);
                    }
                }
                ResetArticleInfoItems();
                Destination.ResetStorePosItems();
            }
            catch (Exception e)
            {
                RebookErrorInfo.Set(() => Resources.RebookFailed, e);
            }
        }

        /// <summary>
        /// Kept private; it is set once from the service in InitializeInput.
        /// </summary>
        private bool IsArticleSearchPossible { get; set; }
        /// <summary>
        /// ParentPage is required because the search opens a modal page through its Navigation.
        /// </summary>
        public bool IsSearchEnabled => ParentPage != null && IsArticleSearchPossible && AppSettings.Rebook_AllowArticleSearch;

        public bool IsSearchVisible
        {
            get => _isSearchVisible && IsSearchEnabled;
            private set
            {
                if (_isSearchVisible == value)
                {
                    return; // no change
                }
                _isSearchVisible = value;
                NotifyPropertyChanged(nameof(IsSearchVisible));
            }
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string _searchText;

        /// <summary>
        /// Clearing the text to null or empty starts InitializeSearchResult without awaiting it.
        /// Because IsSearchActive is then false, the only effect is the IsSearchActive notification
        /// from its finally block.
        /// </summary>
        public string SearchText
        {
            get => _searchText;
            set
            {
                if (_searchText == value)
                {
                    return; // no change
                }
                _searchText = value;
                if (string.IsNullOrEmpty(value))
                {
                    InitializeSearchResult();
                }
                NotifyPropertyChanged(nameof(SearchText));
            }
        }

        public bool IsSearchActive => !string.IsNullOrEmpty(SearchText);

        public IAsyncCommand PerformSearchCommand { get; }

        /// <summary>
        /// The search text argument is ignored; only the setting and the lookup flag matter.
        /// </summary>
        private bool CanPerformSearch(string searchText) => IsSearchEnabled && !_isInitializingArticle;

        private async Task PerformSearchAsync(string searchText)
        {
            await InitializeSearchResultAsync();
        }

        private async void InitializeSearchResult()
        {
            await InitializeSearchResultAsync();
        }

        /// <summary>
        /// The current article is cleared before the modal opens, so cancelling, which returns
        /// null, leaves no article but keeps the search text. A picked article is set to Done
        /// directly, without a commission lookup, so StoreCommiss stays null and
        /// IsSameDestinationOrNotDefined returns true. Clearing SearchText at the end re-enters
        /// through the setter, which returns early because search is then inactive.
        /// </summary>
        private async Task InitializeSearchResultAsync()
        {
            try
            {
                if (!IsSearchActive)
                {
                    return;
                }
                ResetArticleInfoItems();
                _isInitializingArticle = true;
                IArticleInfo result = await ParentPage.Navigation.ShowModalPage<SearchArticlePage, IArticleInfo>(new SearchArticlePage(SearchText));
                if (result == null)
                {
                    return;
                }
                RebookErrorInfo.Reset();
                ArticleInfo = result;
                ArticleOperationState = OperationState.Done;
                await CheckPlannedDestinationAsync();
                SearchText = "";
            }
            catch (Exception e)
            {
                ArticleErrorInfo.Set(() => Resources.ArticleInfoErrorLoading, e);
                ArticleOperationState = OperationState.Error;
            }
            finally
            {
                _isInitializingArticle = false;
                NotifyPropertyChanged(nameof(IsSearchActive));
            }
        }

        #endregion

        #region Store Position Settings

        /// <summary>
        /// These members are read and written straight through AppSettings, so a chosen destination
        /// store id persists beyond this view model.
        /// </summary>
        public bool AllowStorePositionPicker => AppSettings.Rebook_AllowStorePositionPicker;

        public bool AllowStorePositionSearch => AppSettings.Rebook_AllowStorePositionSearch;

        public int? SelectedStoreId
        {
            get => AppSettings.Rebook_SelectedDestStoreId;
            set => AppSettings.Rebook_SelectedDestStoreId = value;
        }

        #endregion
    }
}
