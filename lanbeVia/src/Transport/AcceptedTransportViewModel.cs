/*
 * Drives accepting a transport: the user scans an article and a destination store position, and
 * the article is then rebooked to that destination. Scans enter through ScancodeInputDone and are
 * routed by electronic-id type either to the article lookup here or to the Destination
 * store-position view model. After an article or a destination loads,
 * CheckPlannedArticleAndDestinationAsync decides whether to rebook at once, ask because the
 * destination differs from the planned one, or wait for more input. RebookAsync calls the mobile
 * client service, repeats the call with its flag set to true when the result is NotPossible, then
 * clears both sides, closes the page and shows a toast. Initialize must run before any scan,
 * because the lookups read the transport and the parent page it sets.
 */
using BRATEDOR.Barcode.Definitions;
using BRATEDOR.Common.UI.Tools;
using BRATEDOR.Common.UI.Tools.Commands;
using BRATEDOR.Stockyard.Common;
using BRATEDOR.Stockyard.Common.Data;
using BRATEDOR.Stockyard.Common.Enum;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using lanbeVia.Common;
using lanbeVia.Settings;
using lanbeVia.StorePosition;
using Resources = lanbeVia.Properties.Resources;

namespace lanbeVia.Transport
{
    /// <summary>
    /// Passes itself to the store-position view model as the settings parent, and the Rebook_*
    /// settings at the end of the class answer those interfaces.
    /// </summary>
    public class AcceptedTransportViewModel : SessionViewModel, IStorePositionSettingsParent, IStoreSettingsParent
    {
        /// <summary>
        /// Holds errors from the article lookup, including an article that does not belong to the
        /// transport's package.
        /// </summary>
        public ErrorSituationInfo ArticleErrorInfo { get; } = new ErrorSituationInfo();

        /// <summary>
        /// Holds rebook errors, and the base class shows it through the ErrorInfo override.
        /// </summary>
        public ErrorSituationInfo RebookErrorInfo { get; } = new ErrorSituationInfo();

        public AcceptedTransportViewModel() : base()
        {
            // Destination calls back here after its own loads, so a scanned destination runs the
            // same planned-destination check as a scanned article. It mirrors its loading flag
            // into IsLoadingData and reads the negation of IsSameDestinationOrNotDefined through
            // the third callback.
            Destination = new StorePositionViewModel(
                ShowErrorDetailsCommand,
                MobileClientService,
                Strings,
                async () => await CheckPlannedArticleAndDestinationAsync(),
                (bool isLoading) => IsLoadingData = isLoading,
                () => !IsSameDestinationOrNotDefined,
                null, null, this
                );

            // Both error infos are bound to the shared details command before any Set call can
            // happen.
            ArticleErrorInfo.Init(ShowErrorDetailsCommand);
            RebookErrorInfo.Init(ShowErrorDetailsCommand);

            // CanRebook is re-read whenever ArticleOperationState changes, because that setter
            // invalidates all commands.
            RebookCommand = new RelayAsyncCommand(
                (_) => RebookAsync(),
                (_) => CanRebook
                );
        }

        /// <summary>
        /// Initialize
        /// </summary>
        public async void Initialize(IAcceptedTransportPage parentPage, IStoreCommissTransportDetail transport)
        {
            // ParentPage must be set before Destination.Initailize reads its Navigation on the
            // next lines.
            ParentPage = parentPage;
            Initialize(parentPage);

            Destination.Initailize(ParentPage.Navigation);

            // The transport is assigned before the destination loads, because a loaded destination
            // can trigger IsSameDestinationOrNotDefined, and that property dereferences
            // StoreCommissTransport.
            StoreCommissTransport = transport;

            await Destination.InitializeAsync(IsSessionValidationOnStart);
        }

        /// <summary>
        /// The my parent page.
        /// </summary>
        public IAcceptedTransportPage ParentPage { get; private set; }

        protected override async void OnAppearing()
        {
            base.OnAppearing();

            // Forwards the appearing event with the same session flags, so the destination view
            // model can reload or validate on its own.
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

            // The error infos store their messages as lambdas over Resources, so raising these
            // notifications lets bindings fetch the text again in the new culture.
            NotifyPropertyChanged("ArticleOperationState");
            NotifyPropertyChanged("ArticleErrorInfo");
            NotifyPropertyChanged("RebookErrorInfo");

            Destination.ResourceCultureChanged();
        }

        /// <summary>
        /// The session is validated when the page starts, and this flag is also handed to
        /// Destination in Initialize and OnAppearing.
        /// </summary>
        protected override bool IsSessionValidationOnStart => true;

        #region Data

        private IStoreCommissTransportDetail _storeCommissTransport = null;
        public IStoreCommissTransportDetail StoreCommissTransport
        {
            get { return _storeCommissTransport; }
            private set
            {
                // A reference-equal value raises no notification.
                if (_storeCommissTransport == value) return;
                _storeCommissTransport = value;
                NotifyPropertyChanged(nameof(StoreCommissTransport));
            }
        }

        private bool _isLoadingData = false;
        public bool IsLoadingData
        {
            get { return _isLoadingData; }
            private set
            {
                if (_isLoadingData == value) return;
                _isLoadingData = value;
                NotifyPropertyChanged(nameof(IsLoadingData));
            }
        }

        /// <summary>
        /// Operation state for loading data.
        /// </summary>
        private OperationState _articleOperationState = OperationState.WaitingForInput;
        /// <summary>
        /// Besides notifying, the setter invalidates command state, because CanRebook requires Done
        /// here.
        /// </summary>
        public OperationState ArticleOperationState
        {
            get { return _articleOperationState; }
            private set
            {
                if (_articleOperationState == value) return;
                _articleOperationState = value;
                NotifyPropertyChanged(nameof(ArticleOperationState));
                BaseCommand.InvalidateCanExecuteChanged();
            }
        }

        /// <summary>
        /// A change also notifies the three derived properties below, since they carry no backing
        /// field.
        /// </summary>
        private IArticleInfo _articleInfo = null;
        public IArticleInfo ArticleInfo
        {
            get { return _articleInfo; }
            private set
            {
                if (_articleInfo == value) return;

                _articleInfo = value;

                NotifyPropertyChanged(nameof(ArticleInfo));
                NotifyPropertyChanged(nameof(IsArticleInfoLoaded));
                NotifyPropertyChanged(nameof(IsMesElementValid));
                NotifyPropertyChanged(nameof(MesElementKey));
            }
        }

        public bool IsArticleInfoLoaded => ArticleInfo != null;

        /// <summary>
        /// False both while no article is loaded and when the loaded article is not an
        /// IArticleProductInfo.
        /// </summary>
        public bool IsMesElementValid
        {
            get
            {
                return (ArticleInfo as IArticleProductInfo)?.IsMesElementValid ?? false;
            }
        }

        public string MesElementKey
        {
            get
            {
                return (ArticleInfo as IArticleProductInfo)?.MesElementKey;
            }
        }

        public StorePositionViewModel Destination { get; }

        /// <summary>
        /// Supplies the scan types accepted for articles during a rebook, as the settings parent
        /// requires.
        /// </summary>
        public IEnumerable<ElectronicId.Type> GetValidArticleElectronicIdTypes()
        {
            return MobileClientService.GetValidArticleElectronicIdsForRebook();
        }

        public IEnumerable<ElectronicId.Type> GetValidStorePositionElectronicIdTypes()
        {
            return MobileClientService.GetValidStorePositionElectronicIdsForRebook();
        }

        /// <summary>
        /// Artikel/Lagerplatz wurde über Scanner erfasst.
        /// </summary>
        public async void ScancodeInputDone(bool isValid, ElectronicId.Type type, string scancode)
        {
            // Invalid scans are dropped without clearing anything already loaded.
            if (!isValid) return;

            await InitializeByElectronicIdAsync(type, scancode);
        }

        /// <summary>
        /// Initialisiert Artikel oder Lagerplatz auf Grundlage einer Barcode-Elektronik-ID.
        /// Lagerplatz wird entsprechend im UI gesetzt.
        /// </summary>
        /// <param name="type"></param>
        /// <param name="scancode"></param>
        private async Task InitializeByElectronicIdAsync(ElectronicId.Type type, string scancode)
        {
            // A carrier storage position code can mean either side. For example, the first such
            // scan with no article loaded and none pending is looked up as the article, and a
            // second scan, or one made while the first is still loading, becomes the destination.
            if (ElectronicId.IsCarrierStoragePosition(type))
            {
                //Lädt Artikel, wenn noch nicht initialisert
                if (!IsArticleInfoLoaded && !_isInitializingArticle)
                {
                    await InitializeByArticleElectronicIdAsync(scancode);
                }
                //Lädt Lagerplatz und setzt diesen im UI.
                else
                {
                    await Destination.InitializeByElectronicIdAsync(scancode);
                }
            }
            //Artikel intern nummer ist in Scancode enthalten.
            else if (ElectronicId.IsInternArticle(type) || type == ElectronicId.Type.ExternCode)
            {
                await InitializeByArticleElectronicIdAsync(scancode);
            }
            //Lagerplatz intern nummer ist in Scancode enthalten.
            else if (ElectronicId.IsStoragePosition(type))
            {
                await Destination.InitializeByElectronicIdAsync(scancode);
            }
        }

        /// <summary>
        /// True only while an article lookup runs, so a carrier scan in that window is sent to the
        /// destination instead.
        /// </summary>
        private bool _isInitializingArticle = false;

        /// <summary>
        /// Initialisiert Artikel auf Grundlage einer Barcode-Elektronik-ID.
        /// </summary>
        /// <param name="scancode"></param>
        private async Task InitializeByArticleElectronicIdAsync(string scancode)
        {
            try
            {
                // Clearing first sets ArticleInfo to null, so CanRebook stays false and no stale
                // article can be rebooked during the lookup.
                ResetArticleInfoItems();
                _isInitializingArticle = true;
                try
                {
                    ArticleOperationState = OperationState.WaitingForResponse;

                    var newArticleInfo = await MobileClientService.GetArticleInfoAsync(scancode);
                    // An unknown article ends in Done with an error message, while a wrong
                    // package or a lookup failure ends in Error. In both cases ArticleInfo stays
                    // null and the planned-destination check is skipped.
                    if (newArticleInfo == null)
                    {
                        ArticleErrorInfo.Set(() => Resources.ArticleInfoNotFound, null);
                        ArticleOperationState = OperationState.Done;
                        return;
                    }

                    // The scanned article must belong to the package of the accepted transport.
                    // Otherwise it is rejected as Error and ArticleInfo stays null.
                    if (StoreCommissTransport.Package?.Id != newArticleInfo.PackageId)
                    {
                        ArticleErrorInfo.Set(() => Resources.AcceptedTransportWrongArticle, null);
                        ArticleOperationState = OperationState.Error;
                        return;
                    }

                    // Only an article that passes the package check is stored.
                    ArticleInfo = newArticleInfo;
                }
                catch (Exception exc)
                {
                    ArticleErrorInfo.Set(() => Resources.ArticleInfoErrorLoading, exc);
                    ArticleOperationState = OperationState.Error;
                    return;
                }

                // Done is set only after a successful assignment, and only then does the
                // planned-destination check run, which may start a rebook.
                ArticleOperationState = OperationState.Done;

                await CheckPlannedArticleAndDestinationAsync();
            }
            catch (Exception exc)
            {
                // Catches exceptions thrown during the planned-destination check that follows a
                // successful load, and reports them as an article loading error.
                ArticleErrorInfo.Set(() => Resources.ArticleInfoErrorLoading, exc);
                ArticleOperationState = OperationState.Error;
            }
            finally
            {
                // Runs on every path, including the early returns, so the routing flag cannot stay
                // set.
                _isInitializingArticle = false;
            }
        }

        /// <summary>
        /// Setzt die Artikelinformationen zurück.
        /// </summary>
        private void ResetArticleInfoItems()
        {
            // Sets the state to WaitingForInput, which makes CanRebook false until a new article
            // reaches Done.
            ArticleErrorInfo.Reset();
            ArticleOperationState = OperationState.WaitingForInput;
            ArticleInfo = null;
        }

        public override ErrorSituationInfo ErrorInfo => RebookErrorInfo;

        /// <summary>
        /// Callers are the article loader here and the Destination callback, so the check runs
        /// whichever side arrives second.
        /// </summary>
        private async Task CheckPlannedArticleAndDestinationAsync()
        {
            // Notifies first, because a newly loaded destination changes this value even when no
            // article is loaded yet.
            NotifyPropertyChanged(nameof(IsSameDestinationOrNotDefined));

            if (!IsArticleInfoLoaded)
                return;

            // The automatic rebook needs the Rebook_AfterScanSend setting and a matching
            // destination. While no destination is loaded, IsSameDestinationOrNotDefined is true
            // but CanRebook is false, so nothing happens.
            if (CanRebook && AppSettings.Rebook_AfterScanSend && IsSameDestinationOrNotDefined)
            {
                await RebookCommand.ExecuteAsync(null);
            }
            else if (!IsSameDestinationOrNotDefined)
            {
                // A destination that differs from the planned one is never rebooked without the
                // user confirming.
                if (await ParentPage.DisplayAlert(Resources.RebookTitle, Resources.RebookDestinationIsOther, Resources.ButtonYes, Resources.ButtonNo))
                {
                    await RebookCommand.ExecuteAsync(null);
                }
            }
        }

        /// <summary>
        /// Returns true while no destination is loaded. Otherwise it compares against the
        /// transport's destination when the transport is valid, else against the store commission's
        /// planned destination; for example, a valid transport to Id 7 and a scanned position with
        /// Id 7 gives true, and Id 8 gives false.
        /// </summary>
        public bool IsSameDestinationOrNotDefined
        {
            get {
                if (!Destination.IsStorePositionLoaded)
                    return true;
                if (StoreCommissTransport.IsTransportValid)
                {
                    return StoreCommissTransport.Transport.Destination.Id ==
                        Destination.StorePosition.Id;
                }
                else
                {
                    return StoreCommissTransport.StoreCommiss.PlannedDestination.Id ==
                        Destination.StorePosition.Id;
                }
            }
        }

        public IAsyncCommand RebookCommand { get; }

        private bool CanRebook
        {
            get
            {
                // A rebook needs both the article and the destination loaded, and both lookups
                // finished in Done. An article rejected as Error therefore blocks the
                // command.
                return IsArticleInfoLoaded !=
                    false && ArticleOperationState == OperationState.Done && Destination.IsStorePositionLoaded && Destination.StorePositionOperationState == OperationState.Done;
            }
        }

        /// <summary>
        /// Also runs directly when the user invokes RebookCommand, not only from the automatic
        /// check.
        /// </summary>
        public async Task RebookAsync()
        {
            try
            {
                // The previous rebook error is cleared so that only the outcome of this attempt is
                // shown.
                RebookErrorInfo.Reset();

                // A failed session check stops before any service call and reports a login
                // failure.
                if (!await IsSessionValidAsync())
                {
                    RebookErrorInfo.Set(() => Resources.LoginFailed, null);
                    return;
                }

                // The first attempt passes false as the third argument, and the transport parts
                // are passed through null-conditionals, so a missing transport sends nulls.
                var rebookRes = await MobileClientService.RebookAsync(
                    ArticleInfo,
                    Destination.StorePosition,
                    false,
                    StoreCommissTransport?.StoreCommiss,
                    StoreCommissTransport?.Transport);

                //bei Fehler wird direkt angeboten noch einmal zu Umbuchen.
                if (rebookRes == RebookResult.NotPossible)
                {
                    // With Rebook_AskInCaseOfConflict off, the second call with true runs without
                    // asking. With it on, the user decides.
                    if (
                        !AppSettings.Rebook_AskInCaseOfConflict ||
                        await ParentPage.DisplayAlert(Resources.RebookTitle, Resources.RebookNotPossibleDoAgain, Resources.ButtonYes, Resources.ButtonNo)
                        )
                    {
                        await MobileClientService.RebookAsync(
                            ArticleInfo,
                            Destination.StorePosition,
                            true,
                            StoreCommissTransport?.StoreCommiss,
                            StoreCommissTransport?.Transport);
                    }
                    else
                    {
                        // Declined: nothing moved, so the page stays open for another destination.
                        return;
                    }
                }

                // Both sides are reset before closing, so the page holds no article or destination
                // if it is shown again.
                ResetArticleInfoItems();
                Destination.ResetStorePosItems();
                await CloseAsync();
                await BaseViewModel.ShowToastNotificationAsync(Resources.RebookTitle, Resources.RebookDoneSuccesfully);
            }
            catch (Exception exc)
            {
                // Failures from either service call, the dialog or closing are reported through
                // RebookErrorInfo, which is the page's ErrorInfo.
                RebookErrorInfo.Set(() => Resources.RebookFailed, exc);
            }
        }

        public bool AllowStorePositionPicker => AppSettings.Rebook_AllowStorePositionPicker;

        public bool AllowStorePositionSearch => AppSettings.Rebook_AllowStorePositionSearch;

        /// <summary>
        /// Reads and writes the Rebook_SelectedDestStoreId setting directly, with no local copy and
        /// no change notification.
        /// </summary>
        public int? SelectedStoreId
        {
            get => AppSettings.Rebook_SelectedDestStoreId;
            set => AppSettings.Rebook_SelectedDestStoreId = value;
        }
        #endregion
    }
}
