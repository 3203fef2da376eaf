/*
 * Drives a page that rebooks stock from one store position to another. Two StorePositionViewModel
 * instances, Source and Destination, each load one position, and a scanned code fills Source
 * first, then Destination. Whenever either side finishes loading, the rebook is checked and can
 * run on its own if the settings allow it. Initialize must be called after construction so
 * ParentPage exists before RebookAsync shows an alert. Lifecycle events are passed on to Source,
 * then Destination, in that order.
 */
using lanbeVia.Common;
using lanbeVia.Properties;
using lanbeVia.Settings;
using lanbeVia.StorePosition;
using System.Diagnostics;
using System.Threading.Tasks;
using BRATEDOR.Barcode.Definitions;
using BRATEDOR.Common.UI.Tools;
using BRATEDOR.Common.UI.Tools.Commands;
using BRATEDOR.Stockyard.Common.Enum;

namespace lanbeVia.Rebook
{
    public class RebookByPositionsViewModel: SessionViewModel
    {
        public ErrorSituationInfo RebookErrorInfo { get; } = new ErrorSituationInfo();
        public RebookByPositionsViewModel()
        {
            // Each side reports its own loading state, and that state is ORed with the other
            // side's, so IsLoadingData stays true while either side is still loading.
            Source = new StorePositionViewModel(ShowErrorDetailsCommand, MobileClientService, Strings,
                // ReSharper disable once AsyncVoidLambda
                async () => { await CheckPlannedDestinationAsync(); },
                isLoading => IsLoadingData = isLoading || Destination.IsLoadingData,
                null, null, null, new SourceSettingsParent());
            Destination = new StorePositionViewModel(ShowErrorDetailsCommand, MobileClientService, Strings,
                // ReSharper disable once AsyncVoidLambda
                async () => { await CheckPlannedDestinationAsync(); },
                isLoading => IsLoadingData = isLoading || Source.IsLoadingData,
                null, null, null, new DestSettingsParent());
            RebookErrorInfo.Init(ShowErrorDetailsCommand);
            // The command can run only while CanRebook holds, and the rebook is the same whether
            // it is started by the user or by CheckPlannedDestinationAsync.
            RebookCommand = new RelayAsyncCommand(_ => RebookAsync(), _ => CanRebook);
        }

        public async void Initialize(IRebookByPositionsPage parentPage, ElectronicId.Type? type, string scancode, bool? keepCarrier)
        {
            // ParentPage is assigned before anything else because both sides need its Navigation,
            // and RebookAsync needs it for the conflict alert.
            ParentPage = parentPage;
            Initialize(parentPage);
            Source.Initailize(ParentPage.Navigation);
            Destination.Initailize(ParentPage.Navigation);
            _keepCarrier = keepCarrier;

            // _keepCarrier was set just above, so the title is re-read to switch between the
            // normal and keep-carrier titles.
            NotifyPropertyChanged(nameof(PageTitle));

            if (type.HasValue)
            {
                // A code passed in at start-up is routed before the two sides run their own
                // initialization.
                await InitializeByElectronicIdAsync(type.Value, scancode);
            }

            await Source.InitializeAsync(IsSessionValidationOnStart);
            await Destination.InitializeAsync(IsSessionValidationOnStart);
        }

        public IRebookByPositionsPage ParentPage { get; private set; }

        protected override async void OnAppearing()
        {
            base.OnAppearing();
            await Source.OnAppearingAsync(IsSessionValidationOnStart, IsLoggedIn);
            await Destination.OnAppearingAsync(IsSessionValidationOnStart, IsLoggedIn);
        }

        protected override async void OnSessionValidationDone()
        {
            base.OnSessionValidationDone();
            await Source.OnSessionValidationDoneAsync();
            await Destination.OnSessionValidationDoneAsync();
        }

        protected override void ResourceCultureChanged()
        {
            base.ResourceCultureChanged();
            NotifyPropertyChanged(nameof(PageTitle));
            Source.ResourceCultureChanged();
            Destination.ResourceCultureChanged();
            NotifyPropertyChanged(nameof(RebookErrorInfo));
        }

        protected override bool IsSessionValidationOnStart => true;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private bool _isLoadingData;
        public bool IsLoadingData
        {
            get => _isLoadingData;
            private set
            {
                // Setting the same value twice raises no change notification.
                if (_isLoadingData == value) return;
                _isLoadingData = value;
                NotifyPropertyChanged(nameof(IsLoadingData));
            }
        }

        private bool? _keepCarrier;

        /// <summary>
        /// Both null and false give the normal rebook title.
        /// </summary>
        public string PageTitle => (_keepCarrier == true) ? Resources.RebookKeepCarrierTitle : Resources.RebookTitle;

        public StorePositionViewModel Source { get; }
        public StorePositionViewModel Destination { get; }

        public System.Collections.Generic.IEnumerable<ElectronicId.Type> GetValidStorePositionElectronicIdTypes()
        {
            return MobileClientService.GetValidStorePositionElectronicIdsForRebook();
        }

        public async void ScancodeInputDone(bool isValid, ElectronicId.Type type, string scancode)
        {
            // Invalid scans are dropped without any message.
            if (!isValid)
                return;

            await InitializeByElectronicIdAsync(type, scancode);
        }

        private async Task InitializeByElectronicIdAsync(ElectronicId.Type type, string scancode)
        {
            // A scan goes to Source unless Source is already loaded or still loading from an
            // earlier scan. For example, if two codes are scanned quickly, the first goes to
            // Source and the second to Destination, even while Source is still loading.
            if (!(Source.IsStorePositionLoaded || Source.IsInitializingByElectronicId))
            {
                await Source.InitializeByElectronicIdAsync(scancode);
                return;
            }

            await Destination.InitializeByElectronicIdAsync(scancode);
        }

        public override ErrorSituationInfo ErrorInfo => RebookErrorInfo;

        // ReSharper disable once AsyncVoidMethod
        private async void CheckPlannedDestination()
        {
            await CheckPlannedDestinationAsync();
        }

        private async Task CheckPlannedDestinationAsync()
        {
            // Rebook_AfterScanSend turns the second successful scan into an immediate rebook with
            // no extra tap.
            if (CanRebook && AppSettings.Rebook_AfterScanSend)
                await RebookCommand.ExecuteAsync();
        }

        public IAsyncCommand RebookCommand { get; }

        /// <summary>
        /// Both sides must be loaded with their operation Done, and they must be different
        /// positions. For example, scanning the same position for both sides keeps this false.
        /// </summary>
        private bool CanRebook => Source.IsStorePositionLoaded && Source.StorePositionOperationState == OperationState.Done &&
                                  Destination.IsStorePositionLoaded && Destination.StorePositionOperationState == OperationState.Done &&
                                  Source.StorePosition.Id != Destination.StorePosition.Id;

        public async Task RebookAsync()
        {
            try
            {
                // Clearing the error first keeps a message from an earlier attempt from showing
                // after this one succeeds.
                RebookErrorInfo.Reset();

                // Check SessionId if valid
                if (!await IsSessionValidAsync())
                {
                    RebookErrorInfo.Set(() => Resources.LoginFailed);
                    return;
                }

                // Rebook
                var result = await MobileClientService.RebookByPositionsAsync(Source.StorePosition, Destination.StorePosition, false, _keepCarrier);
                // A NotPossible result leads to a second call with the flag set to true. If
                // Rebook_AskInCaseOfConflict is off, that second call is made without asking. The
                // second call's result is not checked.
                if (result == RebookResult.NotPossible)
                {
                    var doAgain = ! AppSettings.Rebook_AskInCaseOfConflict;
                    if (!doAgain)
                        doAgain = await ParentPage.DisplayAlert(Resources.RebookTitle,
                            Resources.RebookNotPossibleDoAgain, Resources.ButtonYes, Resources.ButtonNo);
                    if (doAgain)
                        await MobileClientService.RebookByPositionsAsync(Source.StorePosition, Destination.StorePosition, true, _keepCarrier);
                }
                // Both sides are reset after any completed attempt, including a declined conflict,
                // but not when an exception was thrown.
                Source.ResetStorePosItems();
                Destination.ResetStorePosItems();
            }
            catch (System.Exception exc)
            {
                // Any failure in the session check or the service calls ends up here as a
                // RebookFailed message.
                RebookErrorInfo.Set(() => Resources.RebookFailed, exc);
            }
        }

        /// <summary>
        /// The source and destination keep their own remembered store selection in separate
        /// settings.
        /// </summary>
        private class SourceSettingsParent: SettingsParent, IStorePositionSettingsParent, IStoreSettingsParent
        {
            public int? SelectedStoreId
            {
                get => AppSettings.Rebook_SelectedSrcStoreId;
                set => AppSettings.Rebook_SelectedSrcStoreId = value;
            }
        }

        private class DestSettingsParent: SettingsParent, IStorePositionSettingsParent, IStoreSettingsParent
        {
            public int? SelectedStoreId
            {
                get => AppSettings.Rebook_SelectedDestStoreId;
                set => AppSettings.Rebook_SelectedDestStoreId = value;
            }
        }

        /// <summary>
        /// The picker and search options are shared by both sides and come from the rebook
        /// settings.
        /// </summary>
        private class SettingsParent
        {
            public bool AllowStorePositionPicker => AppSettings.Rebook_AllowStorePositionPicker;
            public bool AllowStorePositionSearch => AppSettings.Rebook_AllowStorePositionSearch;
        }
    }
}
