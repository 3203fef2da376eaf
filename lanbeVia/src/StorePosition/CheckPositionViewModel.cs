/*
 * Drives a check-position screen. Scans identify either an article, whose current store position
 * is fetched from the mobile client service, or a destination store position, which the embedded
 * StorePositionViewModel loads. When both are loaded and their position ids differ, the user is
 * asked whether to rebook the article to the destination, and agreeing runs RebookCommand.
 * Rebooking validates the session first, then repeats the call with the third argument set to true
 * when the service reports NotPossible. Article errors and rebook errors are kept in separate
 * ErrorSituationInfo objects, and the rebook one is the page's ErrorInfo.
 */
using lanbeVia.Common;
using lanbeVia.Properties;
using lanbeVia.Settings;
using BRATEDOR.Barcode.Definitions;
using BRATEDOR.Common.UI.Tools;
using BRATEDOR.Common.UI.Tools.Commands;
using BRATEDOR.Stockyard.Common;
using BRATEDOR.Stockyard.Common.Data;
using BRATEDOR.Stockyard.Common.Enum;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace lanbeVia.StorePosition
{
    public class CheckPositionViewModel : SessionViewModel, IStorePositionSettingsParent, IStoreSettingsParent
    {
        public ErrorSituationInfo ArticleErrorInfo { get; } = new ErrorSituationInfo();
        public ErrorSituationInfo RebookErrorInfo { get; } = new ErrorSituationInfo();

        /// <summary>
        /// Destination gets callbacks into this view model. After its position changes it runs the
        /// same destination comparison that an article load runs. It reports its loading flag
        /// through IsLoadingData. It also reads the two comparison properties as predicates.
        /// </summary>
        public CheckPositionViewModel()
        {
            Destination = new StorePositionViewModel(
                ShowErrorDetailsCommand,
                MobileClientService,
                Strings,
                async () => { await CheckPlannedDestinationAsync(); },
                (isLoading) => { IsLoadingData = isLoading; },
                () => { return !IsSameDestinationOrNotDefined; },
                () => { return IsSameDestinationAndDefined; },
                null,
                this);

            ArticleErrorInfo.Init(ShowErrorDetailsCommand);
            RebookErrorInfo.Init(ShowErrorDetailsCommand);
            // CanRebook is re-read whenever commands are invalidated, which the
            // ArticleOperationState setter does on every change.
            RebookCommand = new RelayAsyncCommand((_) => RebookAsync(), (_) => CanRebook);
        }

        /// <summary>
        /// ParentPage is set first because the comparison and the rebook prompts call its
        /// DisplayAlert. Destination receives navigation before any scan is routed to it. An
        /// optional initial scan is handled before Destination.InitializeAsync. The method is async
        /// void, so the caller cannot await it.
        /// </summary>
        public async void Initialize(ICheckPositionPage parentPage, ElectronicId.Type? type, string scancode)
        {
            ParentPage = parentPage;
            Initialize(parentPage);
            Destination.Initailize(ParentPage.Navigation);

            if (type.HasValue)
            {
                await InitializeByElectronicIdAsync(type.Value, scancode);
            }

            await Destination.InitializeAsync(IsSessionValidationOnStart);
        }

        public ICheckPositionPage ParentPage { get; private set; }

        /// <summary>
        /// Forwards the appearing event so that Destination can react to the current session and
        /// login state.
        /// </summary>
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

        /// <summary>
        /// Re-raises the properties whose displayed texts depend on the culture. Error texts are
        /// passed to ErrorSituationInfo as lambdas over Resources, so re-raising lets bound views
        /// read them again in the new language.
        /// </summary>
        protected override void ResourceCultureChanged()
        {
            base.ResourceCultureChanged();

            NotifyPropertyChanged(nameof(ArticleOperationState));
            NotifyPropertyChanged(nameof(ArticleErrorInfo));
            NotifyPropertyChanged(nameof(RebookErrorInfo));

            Destination.ResourceCultureChanged();
        }

        /// <summary>
        /// Returning false means the session is not validated on start. Destination receives the
        /// same flag when it initializes and appears.
        /// </summary>
        protected override bool IsSessionValidationOnStart { get { return false; } }

        #region governing properties for UI handling

        private bool _isLoadingData = false;

        /// <summary>
        /// Only the loading callback that Destination receives in the constructor sets this
        /// property.
        /// </summary>
        public bool IsLoadingData
        {
            get { return _isLoadingData; }
            private set
            {
                if (_isLoadingData == value)
                {
                    return;
                }

                _isLoadingData = value;
                NotifyPropertyChanged(nameof(IsLoadingData));
            }
        }

        #endregion

        #region ArticlePosInfo related stuff

        private OperationState _articleOperationState = OperationState.WaitingForInput;

        public OperationState ArticleOperationState
        {
            get { return _articleOperationState; }
            private set
            {
                if (_articleOperationState == value)
                {
                    return;
                }

                _articleOperationState = value;
                NotifyPropertyChanged(nameof(ArticleOperationState));
                // Command availability depends on this state (CanRebook requires Done), so
                // commands are re-queried on every change.
                BaseCommand.InvalidateCanExecuteChanged();
            }
        }

        private IArticleInfoPosition _articlePosInfo = null;
        /// <summary>
        /// The setter compares by reference and raises every property derived from the article.
        /// Without these notifications, views bound to IsArticleInfoLoaded or to the MES element
        /// values would show stale data.
        /// </summary>
        public IArticleInfoPosition ArticlePosInfo
        {
            get { return _articlePosInfo; }
            private set
            {
                if (ReferenceEquals(_articlePosInfo, value))
                {
                    return;
                }

                _articlePosInfo = value;
                NotifyPropertyChanged(nameof(ArticlePosInfo));
                NotifyPropertyChanged(nameof(IsArticleInfoLoaded));
                NotifyPropertyChanged(nameof(IsMesElementValid));
                NotifyPropertyChanged(nameof(MesElementKey));
            }
        }

        public bool IsArticleInfoLoaded
        {
            get { return ArticlePosInfo != null; }
        }

        /// <summary>
        /// The value is false when no article is loaded or when its ArticleInfo is not an
        /// IArticleProductInfo.
        /// </summary>
        public bool IsMesElementValid
        {
            get { return (ArticlePosInfo?.ArticleInfo as IArticleProductInfo)?.IsMesElementValid ?? false; }
        }

        public string MesElementKey
        {
            get { return (ArticlePosInfo?.ArticleInfo as IArticleProductInfo)?.MesElementKey; }
        }

        #endregion

        #region **** IStorePos ****

        public StorePositionViewModel Destination { get; }

        #endregion

        #region scanner handling

        /// <summary>
        /// The accepted scan types come from the service and are not fixed in this class.
        /// </summary>
        public IEnumerable<ElectronicId.Type> GetValidArticleElectronicIdTypes()
        {
            return MobileClientService.GetValidArticleElectronicIdsForCheckPosition();
        }

        public IEnumerable<ElectronicId.Type> GetValidStorePositionElectronicIdTypes()
        {
            return MobileClientService.GetValidStorePositionElectronicIdsForCheckPosition();
        }

        /// <summary>
        /// Invalid scans are ignored and leave the current article and destination unchanged.
        /// </summary>
        public async void ScancodeInputDone(bool isValid, ElectronicId.Type type, string scancode)
        {
            if (!isValid)
            {
                return;
            }

            await InitializeByElectronicIdAsync(type, scancode);
        }

        /// <summary>
        /// Carrier storage position codes depend on state. The first one scanned loads an article,
        /// and any further one, once an article is loaded, is sent to Destination. Types that match
        /// none of the branches are ignored.
        /// </summary>
        private async Task InitializeByElectronicIdAsync(ElectronicId.Type type, string scancode)
        {
            if (ElectronicId.IsCarrierStoragePosition(type))
            {
                if (!IsArticleInfoLoaded)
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
        /// The outer try catches failures after the load, such as an error in the prompt or in the
        /// rebook it starts. Those failures are also recorded as an article loading error with
        /// state Error.
        /// </summary>
        private async Task InitializeByArticleElectronicIdAsync(string scancode)
        {
            try
            {
                // Clears the previous article, its error and its state before the new request, so
                // a failed lookup never shows an old article.
                ResetArticleInfoItems();
                try
                {
                    // entering state "WaitingForResponse"
                    ArticleOperationState = OperationState.WaitingForResponse;
                    ArticlePosInfo = await MobileClientService.GetArticlePositionAsync(scancode);
                    // A null result is "not found", not a failure: the state becomes Done
                    // with an error text, and no comparison is made.
                    if (!IsArticleInfoLoaded)
                    {
                        ArticleErrorInfo.Set(() => Resources.ArticleInfoNotFound);
                        ArticleOperationState = OperationState.Done;
                        return;
                    }
                }
                catch (Exception x)
                {
                    ArticleErrorInfo.Set(() => Resources.ArticleInfoErrorLoading, x);
                    ArticleOperationState = OperationState.Error;
                    return;
                }

                // The state must be Done before the comparison, because CanRebook checks it
                // when the rebook command runs from the prompt.
                ArticleOperationState = OperationState.Done;
                await CheckPlannedDestinationAsync();
            }
            catch (Exception x)
            {
                ArticleErrorInfo.Set(() => Resources.ArticleInfoErrorLoading, x);
                ArticleOperationState = OperationState.Error;
            }
        }

        /// <summary>
        /// After a reset the article side is WaitingForInput with no info. CanRebook is then false,
        /// and both comparison properties fall back to their "not defined" results.
        /// </summary>
        private void ResetArticleInfoItems()
        {
            ArticleErrorInfo.Reset();
            ArticleOperationState = OperationState.WaitingForInput;
            ArticlePosInfo = null;
        }

        #endregion

        /// <summary>
        /// The page-level error is the rebook error. Article lookup errors are shown through
        /// ArticleErrorInfo instead.
        /// </summary>
        public override ErrorSituationInfo ErrorInfo { get { return RebookErrorInfo; } }

        /// <summary>
        /// This runs after an article load and after each Destination update. Destination refreshes
        /// its state first, so the comparison uses current data. If an article and a destination
        /// are both loaded and their position ids differ, the user is prompted, and "yes" executes
        /// RebookCommand, which also applies CanRebook.
        /// </summary>
        private async Task CheckPlannedDestinationAsync()
        {
            Destination.UpdatePositionStateInfo();

            NotifyPropertyChanged(nameof(IsSameDestinationOrNotDefined));
            NotifyPropertyChanged(nameof(IsSameDestinationAndDefined));
            if (IsSameDestinationOrNotDefined)
            {
                return;
            }

            if (await ParentPage.DisplayAlert(Resources.RebookTitle, Resources.RebookDestinationIsOther, Resources.ButtonYes, Resources.ButtonNo))
            {
                await RebookCommand.ExecuteAsync(null);
            }
        }

        /// <summary>
        /// This returns the same id comparison as IsSameDestinationAndDefined. The two differ only
        /// when something is missing: with no destination loaded, this one returns true (no prompt)
        /// and the other returns false.
        /// </summary>
        public bool IsSameDestinationOrNotDefined
        {
            get
            {
                if (!IsArticleInfoLoaded || ArticlePosInfo.StorePosition == null || !Destination.IsStorePositionLoaded)
                {
                    return true;
                }

                return ArticlePosInfo.StorePosition.Id == Destination.StorePosition.Id;
            }
        }

        public bool IsSameDestinationAndDefined
        {
            get
            {
                if (!IsArticleInfoLoaded || ArticlePosInfo.StorePosition == null || !Destination.IsStorePositionLoaded)
                {
                    return false;
                }

                return ArticlePosInfo.StorePosition.Id == Destination.StorePosition.Id;
            }
        }

        public IAsyncCommand RebookCommand { get; }

        /// <summary>
        /// The id check uses null propagation. If the article has no store position and a
        /// destination is loaded, null differs from that id and the check passes. Both sides must
        /// also be loaded and in state Done.
        /// </summary>
        private bool CanRebook
        {
            get { return
                ArticlePosInfo?.StorePosition?.Id != Destination.StorePosition?.Id &&
                IsArticleInfoLoaded && 
                ArticleOperationState == OperationState.Done && 
                Destination.IsStorePositionLoaded &&
                Destination.StorePositionOperationState == OperationState.Done; }
        }

        /// <summary>
        /// The method is public and can also run directly. Any exception is caught and shown
        /// through RebookErrorInfo.
        /// </summary>
        public async Task RebookAsync()
        {
            try
            {
                RebookErrorInfo.Reset();

                if (!await IsSessionValidAsync())
                {
                    RebookErrorInfo.Set(()=>Resources.LoginFailed);
                    return;
                }

                // The first call passes false. A NotPossible result leads to a second call with
                // true, either at once or after the user agrees, depending on
                // Rebook_AskInCaseOfConflict. The result of that second call is not checked.
                var rebookResult = await MobileClientService.RebookAsync(ArticlePosInfo.ArticleInfo, Destination.StorePosition, false, null, null);
                if (rebookResult == RebookResult.NotPossible)
                {
                    if (!AppSettings.Rebook_AskInCaseOfConflict)
                    {
                        await MobileClientService.RebookAsync(ArticlePosInfo.ArticleInfo, Destination.StorePosition, true, null, null);
                    }
                    else if (await ParentPage.DisplayAlert(Resources.RebookTitle, Resources.RebookNotPossibleDoAgain, Resources.ButtonYes, Resources.ButtonNo))
                    {
                        await MobileClientService.RebookAsync(ArticlePosInfo.ArticleInfo, Destination.StorePosition, true, null, null);
                    }
                }

                // This point is reached after every completed attempt, including a declined retry.
                // Both sides are then cleared, so the next scan starts a new check.
                ResetArticleInfoItems();
                Destination.ResetStorePosItems();
            }
            catch (Exception x)
            {
                // Because the resets are skipped here, the article and the destination stay loaded
                // after an exception.
                RebookErrorInfo.Set(()=>Resources.RebookFailed, x);
            }
        }

        // *** IStorePositionSettingsParent ***
        public bool AllowStorePositionPicker => AppSettings.Rebook_AllowStorePositionPicker;
        /// <summary>
        /// These values are read live from AppSettings on each access and raise no change
        /// notification.
        /// </summary>
        public bool AllowStorePositionSearch => AppSettings.Rebook_AllowStorePositionSearch;

        // *** IStoreSettingsParent
        public int? SelectedStoreId
        {
            // The selected store is kept in the Rebook_SelectedDestStoreId setting. Reads and
            // writes go straight to AppSettings, with no notification.
            get { return AppSettings.Rebook_SelectedDestStoreId; }
            set { AppSettings.Rebook_SelectedDestStoreId = value; }
        }
    }
}
