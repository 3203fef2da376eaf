using lanbeVia.Common;
using lanbeVia.DeliveryUnit;
using lanbeVia.Properties;
using lanbeVia.Settings;
using lanbeVia.StorePosition;
using static BRATEDOR.Barcode.Definitions.ElectronicId;
using BRATEDOR.Common.UI.Tools;
using BRATEDOR.Common.UI.Tools.Commands;
using BRATEDOR.Stockyard.Common.Data;
using BRATEDOR.Stockyard.Common.Enum;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace lanbeVia.Rebook
{
    /// <summary>
    ///     <para>Rebook multi articles</para>
    /// </summary>
    public class RebookMultiArticleViewModel : SessionViewModel, IStorePositionSettingsParent, IStoreSettingsParent
    {
        /// <summary>
        ///     <para>Model collection for Article</para>
        /// </summary>
        private ObservableCollection<ArticleAdditionalInfo> InnerArticles { get; } = new ObservableCollection<ArticleAdditionalInfo>();

        /// <summary>
        ///     <para>Error info for <see cref="Articles"/></para>
        /// </summary>
        public ErrorSituationInfo ArticleErrorInfo { get; } = new ErrorSituationInfo(null, null);

        /// <summary>
        ///     <para>Error info for Rebook</para>
        /// </summary>
        public ErrorSituationInfo RebookErrorInfo { get; } = new ErrorSituationInfo(null, null);

        /// <summary>
        ///     <para>Constructor</para>
        /// </summary>
        public RebookMultiArticleViewModel()
        {
            Destination = new StorePositionViewModel(
                ShowErrorDetailsCommand,
                MobileClientService,
                Strings,
                storePositionChangedCallback: null,
                setIsLoadingDataCallback: (isLoading) => IsLoadingData = isLoading,
                isPositionNotOkCallback: null,
                isPositionOkCallback: null,
                getTextForMarkPositionCallback: () => GetTextListForMark().Distinct().ToArray(),
                settingsParent: this);

            Articles = new ReadOnlyObservableCollection<ArticleAdditionalInfo>(InnerArticles);

            ArticleErrorInfo.Init(ShowErrorDetailsCommand);
            RebookErrorInfo.Init(ShowErrorDetailsCommand);

            // CanRebook is read each time the command checks executability; it has no backing
            // field, so changes are picked up only when commands are invalidated.
            RebookCommand = new RelayAsyncCommand(_ => RebookAsync(), _=>CanRebook);
            OpenDeliveryUnitCheckCommand = new RelayAsyncCommand<IDeliveryUnit>(OpenDeliveryUnitCheckAsync, CanOpenDeliveryUnitCheck);
        }

        /// <summary>
        ///     <para>Initializes related <see cref="IRebookMultiArticlePage"/> data</para>
        /// </summary>
        public async void Initialize(IRebookMultiArticlePage parentPage, IEnumerable<IArticleInfo> selectedArticles, ArticleListViewType parentViewType)
        {
            ParentPage = parentPage;
            ParentViewType = parentViewType;

            Initialize(parentPage);
            Destination.Initailize(ParentPage.Navigation);

            // Cleared first because the same view model can be initialized again with a new
            // selection.
            InnerArticles.Clear();
            foreach (var article in selectedArticles)
            {
                InnerArticles.Add(new ArticleAdditionalInfo(article));
            }

            ArticleErrorInfo.Reset();
            // An empty selection is an error state, which keeps CanRebook false for the whole page
            // lifetime.
            ArticleOperationState = InnerArticles.Any()
                ? BRATEDOR.Stockyard.Common.Enum.OperationState.Done
                : BRATEDOR.Stockyard.Common.Enum.OperationState.Error;

            if (ArticleOperationState == BRATEDOR.Stockyard.Common.Enum.OperationState.Error)
            {
                ArticleErrorInfo.Set(() => Resources.ArticleInfoNotFound);
            }

            IsSetRebookRackNumberPossible = await MobileClientService.IsMultiRebookSetRackNumberPossibleAsync();
            // The second service call is made only when setting a rack number is possible, so
            // IsRackNumberNeeded stays false whenever IsSetRebookRackNumberPossible is false.
            IsRackNumberNeeded = IsSetRebookRackNumberPossible && await MobileClientService.IsMultiRebookRackNumberNeededAsync();

            // Not awaited: delivery units load in the background while the destination
            // initializes, and each article's DeliveryUnit fills in when the lookup returns.
            StarInitializeArticleAdditionalData();

            // The two service awaits above run before this, so the destination is initialized only
            // after the rack number flags are known.
            await Destination.InitializeAsync(IsSessionValidationOnStart);
        }

        private async void StarInitializeArticleAdditionalData()
        {
            try
            {
                if (!InnerArticles.Any())
                {
                    return;
                }

                ArticleErrorInfo.Reset();

                // ToDictionary throws if the service returns the same article twice; that
                // exception lands in the catch below and no delivery unit is assigned to any
                // article.
                Dictionary<IArticleInfo, IDeliveryUnit> dic = (await MobileClientService.GetDeliveryUnitsByArticlesAsync(InnerArticles.Select(a => a.Article)))
                    .ToDictionary(i => i.article, i => i.deliveryUnit);

                // Add Delivery unit to each article
                foreach (var model in InnerArticles)
                {
                    // Articles missing from the result get null, which also disables
                    // OpenDeliveryUnitCheckCommand for that row.
                    model.DeliveryUnit = dic.TryGetValue(model.Article, out IDeliveryUnit du) ? du : null;
                }
            }
            catch (Exception ex)
            {
                // A loading failure only sets the error text; ArticleOperationState stays Done, so
                // rebooking is still allowed without delivery units.
                ArticleErrorInfo.Set(() => Resources.DeliveryUnitListErrorLoading, ex);
            }
        }

        /// <summary>
        ///     <para>Caller page instance</para>
        /// </summary>
        public IRebookMultiArticlePage ParentPage { get; private set; }

        /// <summary>
        ///     <para>Type of page from which we have opened this page</para>
        /// </summary>
        public ArticleListViewType ParentViewType { get; private set; }

        protected override async void OnAppearing()
        {
            base.OnAppearing();
            await Destination.OnAppearingAsync(IsSessionValidationOnStart, IsLoggedIn);
        }

        protected override async void OnSessionValidationDone()
        {
            base.OnSessionValidationDone();
            await Destination.OnSessionValidationDoneAsync();
        }

        protected override void ResourceCultureChanged()
        {
            base.ResourceCultureChanged();

            // These are raised again so bound texts that come from resources are re-read in the
            // new culture.
            NotifyPropertyChanged(nameof(ArticleOperationState));
            NotifyPropertyChanged(nameof(ArticleErrorInfo));
            NotifyPropertyChanged(nameof(RebookErrorInfo));
            Destination.ResourceCultureChanged();
        }

        /// <summary>
        ///     <para>The articles to rebook / single selected article info</para>
        /// </summary>
        public ReadOnlyObservableCollection<ArticleAdditionalInfo> Articles { get; }

        /// <summary>
        ///     <para>Progress state of all asynchronous operations related to <see cref="Articles"/> </para>
        /// </summary>
        public BRATEDOR.Stockyard.Common.Enum.OperationState ArticleOperationState
        {
            get => _articleOperationState;
            private set
            {
                if (_articleOperationState == value)
                {
                    return;
                }
                _articleOperationState = value;
                NotifyPropertyChanged(nameof(ArticleOperationState));
            }
        }

        /// <summary>
        /// Always true, so the destination both initializes and reacts to appearing with session
        /// validation on start.
        /// </summary>
        protected override bool IsSessionValidationOnStart { get => true; }
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)] private BRATEDOR.Stockyard.Common.Enum.OperationState _articleOperationState = BRATEDOR.Stockyard.Common.Enum.OperationState.WaitingForInput;

        /// <summary>
        /// <para>If we are loading / sending data to sattion</para>
        /// </summary>
        public bool IsLoadingData
        {
            get => _isLoadingData;
            private set
            {
                if (_isLoadingData == value) { return; }
                _isLoadingData = value;
                NotifyPropertyChanged(nameof(IsLoadingData));
            }
        }
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)] private bool _isLoadingData;

        /// <summary>
        ///     <para>Inner <see cref="StorePositionViewModel"/></para>
        /// </summary>
        public StorePositionViewModel Destination { get; }

        /// <summary>
        ///     <para>Gets valid electornic id types for scanner to set store-position</para>
        /// </summary>
        public IEnumerable<BRATEDOR.Barcode.Definitions.ElectronicId.Type> GetValidStorePositionElectronicIdTypes()
        {
            return MobileClientService.GetValidStorePositionElectronicIdsForRebook();
        }

        /// <summary>
        ///     <para>If store position ambiguity view need browse a barcode for <see cref="Destination"/> StorePosition, this  method will be called.</para>
        ///     <para>Search for store positions related to that electronicId</para>
        /// </summary>
        public async void ScancodeInputDone(bool isValid, BRATEDOR.Barcode.Definitions.ElectronicId.Type type, string scancode)
        {
            // Invalid scans are dropped without setting any error.
            if (!isValid)
            {
                return;
            }

            await InitializeByElectronicIdAsync(type, scancode);
        }

        private async Task InitializeByElectronicIdAsync(BRATEDOR.Barcode.Definitions.ElectronicId.Type type, string scancode)
        {
            // The service decides from the parent view type and the scanned id whether the code
            // selects a store position or a rack number; anything else is reported as having no
            // action.
            switch (MobileClientService.GetMultiRebookActionByElectronicId(ParentViewType, type, scancode))
            {
                case BRATEDOR.Stockyard.Common.Enum.MultiRebookActionByElectronicId.SetDestination:
                {
                    await Destination.InitializeByElectronicIdAsync(scancode);
                    break;
                }
                case BRATEDOR.Stockyard.Common.Enum.MultiRebookActionByElectronicId.SetRackNumber:
                {
                    try
                    {
                        // A failed lookup keeps the previous RackNumber, so an earlier entry still
                        // counts for IsRackNumberInputOk.
                        RackNumber = await MobileClientService.GetRackNumberByElectronicIdAsync(type, scancode);
                    }
                    catch (Exception ex)
                    {
                        ErrorInfo.Set(() => Resources.GetRackNumberFailed, ex);
                    }

                    break;
                }
                default:
                {
                    ErrorInfo.Set(() => Resources.MainErrorNoAction);
                    break;
                }
            }
        }

        /// <summary>
        ///     <para>Is it possible to set rebook rack number</para>
        /// </summary>
        public bool IsSetRebookRackNumberPossible
        {
            get => _isSetRebookRackNumberPossible;
            private set
            {
                if (_isSetRebookRackNumberPossible == value)
                {
                    return;
                }
                _isSetRebookRackNumberPossible = value;
                NotifyPropertyChanged(nameof(IsSetRebookRackNumberPossible));
            }
        }
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)] private bool _isSetRebookRackNumberPossible;

        /// <summary>
        ///     <para>Is rack of <see cref="Articles"/> required</para>
        /// </summary>
        public bool IsRackNumberNeeded
        {
            get => _isRackNumberNeeded;
            private set
            {
                if (_isRackNumberNeeded == value)
                {
                    return;
                }
                _isRackNumberNeeded = value;
                NotifyPropertyChanged(nameof(IsRackNumberNeeded));
            }
        }
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)] private bool _isRackNumberNeeded;

        /// <summary>
        ///       <para>If rack number is filled-in if needed</para>
        /// </summary>
        private bool IsRackNumberInputOk
        {
            // True when no rack number can be set, when none is required, or when one has been
            // entered; only the case "possible and needed but empty" blocks rebooking.
            get => !IsSetRebookRackNumberPossible || !IsRackNumberNeeded ||
                !string.IsNullOrEmpty(RackNumber);
        }

        /// <summary>
        ///     <para>New Rack number</para>
        /// </summary>
        public string RackNumber
        {
            get => _rackNumber;
            set
            {
                if (_rackNumber == value)
                {
                    return;
                }
                _rackNumber = value;
                NotifyPropertyChanged(nameof(RackNumber));
                // Re-evaluates all commands so RebookCommand picks up the changed
                // IsRackNumberInputOk without waiting for another trigger.
                BaseCommand.InvalidateCanExecuteChanged();
            }
        }
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)] private string _rackNumber;

        /// <summary>
        ///     <para>Error info of async, command operations</para>
        /// </summary>
        public override ErrorSituationInfo ErrorInfo => RebookErrorInfo;

        /// <summary>
        ///     <para>Moves <see cref="Articles"/> to the store position of <see cref="Destination"/></para>
        /// </summary>
        public IAsyncCommand RebookCommand { get; }
        private bool CanRebook
        {
            // All four conditions must hold: articles present, a loaded destination whose load
            // finished with Done, and a rack number if one is required.
            get => ArticleOperationState == BRATEDOR.Stockyard.Common.Enum.OperationState.Done &&
                Destination.IsStorePositionLoaded &&
                Destination.StorePositionOperationState == BRATEDOR.Stockyard.Common.Enum.OperationState.Done &&
                IsRackNumberInputOk;
        }
        /// <summary>
        ///     <para>Async implementation of <see cref="RebookCommand"/></para>
        /// </summary>
        public async Task RebookAsync()
        {
            try
            {
                RebookErrorInfo.Reset();

                if (!await IsSessionValidAsync())
                {
                    RebookErrorInfo.Set(() => Resources.LoginFailed);
                    return;
                }

                // First attempt passes false; only a NotPossible result leads to the second call with
                // true, so a conflict never forces the move without passing through this branch.
                var rebookResult = await MobileClientService.RebookAsync(Articles.Select(a=>a.Article), Destination.StorePosition, false, RackNumber);

                if (rebookResult == BRATEDOR.Stockyard.Common.Enum.RebookResult.NotPossible)
                {
                    // When asking on conflict is switched off in the settings, the retry runs
                    // without a prompt; otherwise it runs only if the user answers yes.
                    bool doRebook = !AppSettings.Rebook_AskInCaseOfConflict || await ParentPage.DisplayAlert(
                            Resources.RebookTitle,
                            Resources.RebookNotPossibleDoAgain,
                            Resources.ButtonYes,
                            Resources.ButtonNo);

                    if (doRebook)
                    {
                        rebookResult = await MobileClientService.RebookAsync(Articles.Select(a => a.Article), Destination.StorePosition, true, RackNumber);
                    }
                }

                // Runs whether the result is Ok, NotPossible or anything else, so the destination
                // list is cleared and the page closes even when the user declined the retry; only
                // the success notice depends on the result.
                Destination.ResetStorePosItems();

                await CloseAsync();

                // The notice is shown after closing, so it appears over the previous page; any
                // result other than Ok closes silently.
                if (rebookResult == BRATEDOR.Stockyard.Common.Enum.RebookResult.Ok)
                {
                    await ShowToastNotificationAsync(Resources.RebookTitle, Resources.RebookDoneSuccesfully);
                }
            }
            catch (Exception ex)
            {
                // An exception here leaves the page open with the error shown, because CloseAsync
                // has not been reached if the rebook call itself throws.
                RebookErrorInfo.Set(() => Resources.RebookFailed, ex);
            }
        }

        /// <summary>
        ///     <para>OpenDeliveryUnitCheckCommand</para>
        /// </summary>
        public IAsyncCommand OpenDeliveryUnitCheckCommand { get; }

        /// <summary>
        ///     <para>CanOpenDeliveryUnitCheckCommand</para>
        /// </summary>
        private bool CanOpenDeliveryUnitCheck(IDeliveryUnit deliveryUnit)
        {
            return deliveryUnit != null;
        }

        /// <summary>
        ///     <para>Async implementation for OpenDeliveryUnitCheckCommand</para>
        /// </summary>
        public async Task OpenDeliveryUnitCheckAsync(IDeliveryUnit deliveryUnit)
        {
            try
            {
                ErrorInfo.Reset();

                await ParentPage.Navigation.PushAsync(new DeliveryUnitCheckPage(deliveryUnit, false));
            }
            catch (Exception ex)
            {
                ErrorInfo.Set(() => Resources.DeliveryUnitListErrorOpeningCheck, ex);
            }
        }

        /// <summary>
        ///     <para>Gets the texts with can be marked on the Label</para>
        /// </summary>
        private IEnumerable<string> GetTextListForMark()
        {
            foreach (var item in InnerArticles)
            {
                // Articles without a mark text are skipped, so an empty list is possible.
                string txt = item.Article.GetTextForMark();
                if (!string.IsNullOrEmpty(txt))
                {
                    yield return txt;
                }
            }
        }

        /// <summary>
        ///     <para>Set true if the user is allowed to use <see cref="StorePositionPickerPage"/> to pick new StorePosition during rebook</para>
        /// </summary>
        public bool AllowStorePositionPicker { get => AppSettings.Rebook_AllowStorePositionPicker; }

        /// <summary>
        /// <para>Set true if the user is allowed to use <see cref="StorePositionSearchPage"/> to search new StorePosition during rebook</para>
        /// </summary>
        public bool AllowStorePositionSearch { get => AppSettings.Rebook_AllowStorePositionSearch; }

        /// <summary>
        ///     <para>Store ID which last destination access was observed from <see cref="StorePositionSearchPage"/> </para>
        /// </summary>
        public int? SelectedStoreId
        {
            get
            {
                // Quality check and store-in each keep their own last destination store; every
                // other parent view shares the general setting.
                switch (ParentViewType)
                {
                    case ArticleListViewType.QualityCheck:
                        {
                            return AppSettings.Rebook_SelectedDestStoreId_QualityCheck;
                        }
                    case ArticleListViewType.StoreIn:
                        {
                            return AppSettings.Rebook_SelectedDestStoreId_StoreIn;
                        }
                    default:
                        {
                            return AppSettings.Rebook_SelectedDestStoreId;
                        }
                }
            }
            set
            {
                // Must mirror the getter's cases so a stored value is read back from the same
                // setting it was written to.
                switch (ParentViewType)
                {
                    case ArticleListViewType.QualityCheck:
                        {
                            AppSettings.Rebook_SelectedDestStoreId_QualityCheck = value;
                            break;
                        }
                    case ArticleListViewType.StoreIn:
                        {
                            AppSettings.Rebook_SelectedDestStoreId_StoreIn = value;
                            break;
                        }
                    default:
                        {
                            AppSettings.Rebook_SelectedDestStoreId = value;
                            break;
                        }
                }
            }
        }
    }
}
