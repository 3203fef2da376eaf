/*
 * Backs a page that lists delivery units for one list type (Check, Transports or View), loading
 * them through MobileClientService with the selected sub-filter or, failing that, the main filter.
 * Loaded units go into a private collection that the page sees through a read-only wrapper.
 * Initialize sets the page and runs the first load; later appearances reload and subscribe to
 * service events that add, update or remove single units on the main thread, and OnDisappearing
 * unsubscribes. Filters change through prev/next commands or a picker, and each change reloads.
 * Taps and scans push detail, check, transport or rebook pages, and failures are reported through
 * ErrorInfo.
 */
using lanbeVia.Common;
using BRATEDOR.Barcode.Definitions;
using BRATEDOR.Common.UI.Tools;
using BRATEDOR.Common.UI.Tools.Commands;
using BRATEDOR.Stockyard.Common.Data;
using BRATEDOR.Stockyard.Common.Enum;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace lanbeVia.DeliveryUnit
{
    public class DeliveryUnitListViewModel : SessionViewModel
    {
        #region Private Properties

        /// <summary>
        /// Mutable backing list that only this class changes; the page sees it through
        /// DeliveryUnits.
        /// </summary>
        private ObservableCollection<IDeliveryUnit> InnerDeliveryUnits { get; } = new ObservableCollection<IDeliveryUnit>();

        #endregion

        #region Ctor.

        public DeliveryUnitListViewModel()
            : base()
        {
            // The wrapper is created once over InnerDeliveryUnits, so DeliveryUnits is never
            // replaced, and every Clear, Add and Remove below shows through it.
            DeliveryUnits = new ReadOnlyObservableCollection<IDeliveryUnit>(InnerDeliveryUnits);
            // ErrorInfo is set up here, before any load or command can call Reset or Set on it.
            ErrorInfo.Init(ShowErrorDetailsCommand);
            // Refresh can run only while no load is in progress. The IsLoadingData setter calls
            // BaseCommand.InvalidateCanExecuteChanged, so bound controls query this guard again
            // when a load starts or ends.
            RefreshCommand = new RelayAsyncCommand(
                    (object _) => RefreshAsync()
                    , (object _) => CanRefresh
                    , true);
            ShowDeliveryUnitDetailsCommand = new RelayAsyncCommand<IDeliveryUnit>(
                    (IDeliveryUnit du) => ShowDeliveryUnitDetailsAsync(du)
                    , (IDeliveryUnit du) => CanShowDeliveryUnitDetails(du)
                    , true);
            // Check and Recheck share one method and one null guard; they differ only in the
            // recheck flag passed on to DeliveryUnitCheckPage.
            OpenDeliveryUnitCheckCommand = new RelayAsyncCommand<IDeliveryUnit>(
                    (IDeliveryUnit du) => OpenDeliveryUnitReCheckAsync(du, false)
                    , (IDeliveryUnit du) => CanOpenDeliveryUnitReCheck(du)
                    , true);
            OpenDeliveryUnitRecheckCommand = new RelayAsyncCommand<IDeliveryUnit>(
                    (IDeliveryUnit du) => OpenDeliveryUnitReCheckAsync(du, true)
                    , (IDeliveryUnit du) => CanOpenDeliveryUnitReCheck(du)
                    , true);
            OpenTransportListCommand = new RelayAsyncCommand<IDeliveryUnit>(
                    (IDeliveryUnit du) => OpenTransportListAsync(du)
                    , (IDeliveryUnit du) => CanOpenTransportList(du)
                    , true);
            // Prev and next are enabled only when the current Filter reports it can step that way
            // and no load is running.
            SelectFilterPrevCommand = new RelayAsyncCommand(
                    (object _) => SelectFilterPrevAsync()
                    , (object _) => CanSelectFilterPrev
                    , true);
            SelectFilterNextCommand = new RelayAsyncCommand(
                    (object _) => SelectFilterNextAsync()
                    , (object _) => CanSelectFilterNext
                    , true);
        }

        #endregion

        #region Initialize

        /// <summary>
        /// ParentPage must be set first, because PageTitle and the filter lookup in InitializeAsync
        /// read its Type. The method is async void, so callers cannot await it. _isInitialized
        /// becomes true only after the first load has finished. Until then, service events are
        /// ignored and OnAppearing does not reload.
        /// </summary>
        public async void Initialize(IDeliveryUnitListPage parentPage)
        {
            ParentPage = parentPage;

            NotifyPropertyChanged(nameof(PageTitle));

            base.Initialize(parentPage);

            await InitializeAsync();

            _isInitialized = true;
        }

        public IDeliveryUnitListPage ParentPage { get; private set; }

        #endregion

        #region Page-Lifecycle

        /// <summary>
        /// Runs on every appearance. If the service reports that the filter for this list type
        /// changed, Filter is cleared, which also empties FilterList and SelectedFilter. The next
        /// InitializeAsync then fetches a fresh filter.
        /// </summary>
        protected override async void OnAppearing()
        {
            base.OnAppearing();

            if (MobileClientService.IsDeliveryUnitListFilterChanged(ParentPage?.Type ?? DeliveryUnitListViewType.View))
            {
                Filter = null;
            }

            // _isAppeared is set only at the end of this method, so the first appearance skips
            // this reload and relies on the load started by Initialize. Later appearances, such as
            // returning from a pushed page, reload the list.
            if (_isInitialized && _isAppeared)
            {
                await InitializeAsync();
            }

            // The handlers are attached after any reload has been awaited and detached in
            // OnDisappearing, so each appearance adds exactly one subscription of each and only a
            // visible list reacts to events.
            MobileClientService.DeliveryUnitAddedOrChanged += MobileClientService_DeliveryUnitAddedOrChanged;
            MobileClientService.DeliveryUnitDeleted += MobileClientService_DeliveryUnitDeleted;
            MobileClientService.DeliveryUnitStateChanged += MobileClientService_DeliveryUnitStateChanged;

            _isAppeared = true;
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();

            MobileClientService.DeliveryUnitAddedOrChanged -= MobileClientService_DeliveryUnitAddedOrChanged;
            MobileClientService.DeliveryUnitDeleted -= MobileClientService_DeliveryUnitDeleted;
            MobileClientService.DeliveryUnitStateChanged -= MobileClientService_DeliveryUnitStateChanged;
        }

        #endregion

        #region Culture-Handling

        /// <summary>
        /// The page title and filter texts come from resources, so bound controls are told to read
        /// them again in the new culture.
        /// </summary>
        protected override void ResourceCultureChanged()
        {
            base.ResourceCultureChanged();

            NotifyPropertyChanged(nameof(PageTitle));
            NotifyPropertyChanged(nameof(Filter));
            NotifyPropertyChanged(nameof(SelectedFilter));
        }

        #endregion

        #region Error-Handling

        public override ErrorSituationInfo ErrorInfo { get; } = new ErrorSituationInfo();

        #endregion

        #region No-Validation on Start

        protected override bool IsSessionValidationOnStart => false;

        #endregion

        #region Private Fields

        /// <summary>
        /// True only once the first load from Initialize has completed; the event handlers and the
        /// reload in OnAppearing check it.
        /// </summary>
        private bool _isInitialized;
        /// <summary>
        /// Set by the first OnAppearing and never reset, so every later appearance reloads.
        /// </summary>
        private bool _isAppeared;

        #endregion

        #region Properties

        public ReadOnlyObservableCollection<IDeliveryUnit> DeliveryUnits { get; }

        /// <summary>
        /// The title depends on ParentPage.Type; a missing page or an unlisted type yields the
        /// fixed placeholder text.
        /// </summary>
        public string PageTitle
        {
            get
            {
                switch (ParentPage?.Type)
                {
                    case DeliveryUnitListViewType.Check:
                        return Properties.Resources.DeliveryUnitListForCheckTitle;
                    case DeliveryUnitListViewType.Transports:
                        return Properties.Resources.DeliveryUnitListForTransportTitle;
                    case DeliveryUnitListViewType.View:
                        return Properties.Resources.DeliveryUnitListForViewTitle;
                }
                return "?DU-List?";
            }
        }

        #region IsLoadingData

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private bool _isLoadingData = false;

        /// <summary>
        /// The setter acts only on a real change. When it changes, it notifies the page and makes
        /// every command re-evaluate its guard, which turns Refresh, prev and next off during a
        /// load and back on afterwards.
        /// </summary>
        public bool IsLoadingData
        {
            get => _isLoadingData;
            private set
            {
                if (_isLoadingData != value)
                {
                    _isLoadingData = value;
                    NotifyPropertyChanged(nameof(IsLoadingData));
                    // update command states
                    BaseCommand.InvalidateCanExecuteChanged();
                }
            }
        }

        #endregion

        #region IsShowCheckButtons

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private bool _isShowCheckButtons = false;

        public bool IsShowCheckButtons
        {
            get => _isShowCheckButtons;
            private set
            {
                if (_isShowCheckButtons != value)
                {
                    _isShowCheckButtons = value;
                    NotifyPropertyChanged(nameof(IsShowCheckButtons));
                }
            }
        }

        #endregion

        #region Filter

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private IDeliveryUnitListFilter _filter = null;

        /// <summary>
        /// The private setter compares by reference and derives everything from the new filter. A
        /// non-empty GetFilterList shows a picker and hides prev/next, otherwise the reverse, so
        /// the two flags are always opposite. FilterList is never null, because an empty array
        /// replaces a missing list. For example, with three entries where the second has
        /// IsSelected, IsFilterWithList becomes true and SelectedFilter becomes the second entry.
        /// </summary>
        public IDeliveryUnitListFilter Filter
        {
            get => _filter;
            private set
            {
                if (_filter != value)
                {
                    _filter = value;
                    var list = _filter?.GetFilterList();
                    IsFilterWithList = list != null && list.Any();
                    IsFilterWithPrevNext = !IsFilterWithList;
                    FilterList = list?.ToArray() ?? Array.Empty<IDeliveryUnitListFilter>();
                    // This writes the backing field directly, so the SelectedFilter setter's
                    // SaveAsSelected and reload do not run here. Callers load explicitly after
                    // changing Filter.
                    _selectedFilter = FilterList.FirstOrDefault(f => f.IsSelected);
                    NotifyPropertyChanged(nameof(Filter));
                    NotifyPropertyChanged(nameof(SelectedFilter));
                }
            }
        }

        #endregion

        #region IsFilterWithPrevNext

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private bool _isFilterWithPrevNext = false;

        public bool IsFilterWithPrevNext
        {
            get => _isFilterWithPrevNext;
            private set
            {
                if (_isFilterWithPrevNext != value)
                {
                    _isFilterWithPrevNext = value;
                    NotifyPropertyChanged(nameof(IsFilterWithPrevNext));
                }
            }
        }

        #endregion

        #region IsFilterWithList

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private bool _isFilterWithList = false;

        public bool IsFilterWithList
        {
            get => _isFilterWithList;
            private set
            {
                if (_isFilterWithList != value)
                {
                    _isFilterWithList = value;
                    NotifyPropertyChanged(nameof(IsFilterWithList));
                }
            }
        }

        #endregion

        #region FilterList

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private IDeliveryUnitListFilter[] _filterList = null;

        public IDeliveryUnitListFilter[] FilterList
        {
            get => _filterList;
            private set
            {
                if (_filterList != value)
                {
                    _filterList = value;
                    NotifyPropertyChanged(nameof(FilterList));
                }
            }
        }

        #endregion

        #region SelectedFilter

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private IDeliveryUnitListFilter _selectedFilter = null;

        /// <summary>
        /// Public, so the picker can set it. A new value is saved as selected, then a reload is
        /// started without being awaited, and the page is notified. Null skips the save, and the
        /// load falls back to Filter.
        /// </summary>
        public IDeliveryUnitListFilter SelectedFilter
        {
            get => _selectedFilter;
            set
            {
                if (_selectedFilter != value)
                {
                    _selectedFilter = value;
                    _selectedFilter?.SaveAsSelected();
                    StartInitialize();
                    NotifyPropertyChanged(nameof(SelectedFilter));
                }
            }
        }

        #endregion

        #endregion

        #region Page-Internal

        /// <summary>
        /// An async void wrapper lets the SelectedFilter setter start a load. InitializeAsync
        /// catches its own exceptions, so none escape here.
        /// </summary>
        private async void StartInitialize()
        {
            await InitializeAsync();
        }

        /// <summary>
        /// Counts started loads; each load keeps its own number and compares it after the service
        /// call returns.
        /// </summary>
        private int _loadCount;

        /// <summary>
        /// Fetches a filter only when none is set, using the page's list type, or View when there
        /// is no page. The list is cleared and IsLoadingData raised before the service call, so old
        /// rows disappear and load-guarded commands are disabled while waiting.
        /// </summary>
        private async Task InitializeAsync()
        {
            try
            {
                ErrorInfo.Reset();
                if (Filter == null)
                {
                    Filter = MobileClientService.GetDeliveryUnitListFilter(ParentPage?.Type ?? DeliveryUnitListViewType.View);
                }
                InnerDeliveryUnits.Clear();
                IsLoadingData = true;
                // Loads can overlap (OnAppearing and a new SelectedFilter); only the one that asked
                // the service last fills the list.
                int load = ++_loadCount;
                // SelectedFilter takes precedence over Filter when both are set.
                var deliveryUnits = await MobileClientService.GetDeliveryUnitListAsync(SelectedFilter ?? Filter);
                // For example, load A takes number 1 and load B takes number 2. When A's call
                // returns, 1 differs from 2, so A drops its result and B fills the list. The
                // finally block still runs for A.
                if (load != _loadCount)
                    return;
                foreach (var du in deliveryUnits)
                {
                    InnerDeliveryUnits.Add(du);
                }
            }
            catch (Exception exc)
            {
                // The list stays as it was when the failure happened, cleared or partly filled,
                // and the error is shown.
                ErrorInfo.Set(() => Properties.Resources.DeliveryUnitListErrorLoading, exc);
            }
            finally
            {
                // Runs for finished, superseded and failed loads alike, so IsLoadingData and
                // IsRefreshing never stay raised after a load. If a superseded load ends first,
                // the flags drop while the newer load is still running.
                IsLoadingData = false;
                IsRefreshing = false;
            }
        }

        #endregion

        #region Events

        #region MobileClientService_DeliveryUnitAddedOrChanged

        /// <summary>
        /// Service events are handed to the main thread before touching the collection the page is
        /// bound to. Events arriving before the first load has finished are ignored.
        /// </summary>
        private void MobileClientService_DeliveryUnitAddedOrChanged(int deliveryUnit_Id, bool isAdded)
        {
            Device.BeginInvokeOnMainThread(async () =>
            {
                try
                {
                    if (!_isInitialized)
                    {
                        return;
                    }
                    // An added unit is never looked up, so it always goes to AddNewDeliveryUnit. A
                    // changed unit is looked up by Id.
                    var du = isAdded ? null : InnerDeliveryUnits.FirstOrDefault(d => d.Id == deliveryUnit_Id);
                    // A changed unit already in the list is refreshed from the service and removed
                    // if it no longer matches the active filter. A changed unit not in the list is
                    // fetched and may be added, because it may now match.
                    if (du != null)
                    {
                        // update properties
                        await MobileClientService.UpdateDeliveryUnitAsync(du);
                        // is deleted from list?
                        if (!(SelectedFilter ?? Filter).IsInFilter(du))
                        {
                            InnerDeliveryUnits.Remove(du);
                        }
                    }
                    else
                    {
                        // add to list
                        await AddNewDeliveryUnit(deliveryUnit_Id);
                    }
                }
                catch (Exception exc)
                {
                    ErrorInfo.Set(() => Properties.Resources.DeliveryUnitErrorUpdate, exc);
                }
            });
        }

        /// <summary>
        /// Removes the unit with that Id if the list holds it; unknown Ids are ignored.
        /// </summary>
        private void MobileClientService_DeliveryUnitDeleted(int deliveryUnit_Id)
        {
            Device.BeginInvokeOnMainThread(() =>
            {
                try
                {
                    if (!_isInitialized)
                    {
                        return;
                    }
                    var du = InnerDeliveryUnits.FirstOrDefault(du => du.Id == deliveryUnit_Id);
                    if (du == null)
                    {
                        return;
                    }
                    InnerDeliveryUnits.Remove(du);
                }
                catch (Exception exc)
                {
                    ErrorInfo.Set(() => Properties.Resources.DeliveryUnitErrorUpdate, exc);
                }
            });
        }

        /// <summary>
        /// Only the state is applied locally through State.OriginalValue, without fetching the unit
        /// again. The unit is then dropped if it has left the filter. An unknown Id is fetched and
        /// added when it matches.
        /// </summary>
        private void MobileClientService_DeliveryUnitStateChanged(int deliveryUnit_Id, int newState)
        {
            Device.BeginInvokeOnMainThread(async () =>
            {
                try
                {
                    if (!_isInitialized)
                    {
                        return;
                    }
                    var du = InnerDeliveryUnits.FirstOrDefault(du => du.Id == deliveryUnit_Id);
                    if (du != null)
                    {
                        // The inner catch reports a failure while updating the state; the outer
                        // one covers the lookup and the add. Both show the same message.
                        try
                        {
                            // update State
                            du.State.OriginalValue = newState;
                            // is deleted from list?
                            if (!(SelectedFilter ?? Filter).IsInFilter(du))
                            {
                                InnerDeliveryUnits.Remove(du);
                            }
                        }
                        catch (Exception exc)
                        {
                            ErrorInfo.Set(() => Properties.Resources.DeliveryUnitErrorUpdate, exc);
                        }
                    }
                    else
                    {
                        // add to list
                        await AddNewDeliveryUnit(deliveryUnit_Id);
                    }
                }
                catch (Exception exc)
                {
                    ErrorInfo.Set(() => Properties.Resources.DeliveryUnitErrorUpdate, exc);
                }
            });
        }

        #region Internals

        /// <summary>
        /// Adds a new DeliveryUnit by Id
        /// </summary>
        /// <param name="deliveryUnit_Id">ID of DeliveryUnit</param>
        private async Task AddNewDeliveryUnit(int deliveryUnit_Id)
        {
            // A null result from the service adds nothing. The Id check after the filter test runs
            // after the await, so a unit added meanwhile by a load or another event is not added
            // twice.
            var du = await MobileClientService.GetDeliveryUnitAsync(deliveryUnit_Id);
            if (du != null)
            {
                // is in filter?
                if ((SelectedFilter ?? Filter).IsInFilter(du))
                {
                    // add not existing, only...            
                    if (!InnerDeliveryUnits.Any(du => du.Id == deliveryUnit_Id))
                    {
                        InnerDeliveryUnits.Add(du);
                    }
                }
            }
        }

        #endregion

        #endregion

        #endregion

        #region Commands

        #region ItemTap

        /// <summary>
        /// Command for ItemTap
        /// </summary>
        public async void CommandOnItemTap(IDeliveryUnit deliveryUnit)
        {
            // Tapping runs the action that matches the list type: check for Check, transports for
            // Transports, details for View. Any other type does nothing.
            switch (ParentPage.Type)
            {
                // ParentPage.Type is read without a null check, so taps require Initialize to have
                // set the page. On a Check list a tap opens the first check, never the recheck.
                case DeliveryUnitListViewType.Check:
                    if (CanOpenDeliveryUnitReCheck(deliveryUnit))
                    {
                        await OpenDeliveryUnitCheckCommand.ExecuteAsync(deliveryUnit);
                    }
                    break;
                case DeliveryUnitListViewType.Transports:
                    if (CanOpenTransportList(deliveryUnit))
                    {
                        await OpenTransportListCommand.ExecuteAsync(deliveryUnit);
                    }
                    break;
                case DeliveryUnitListViewType.View:
                    if (CanShowDeliveryUnitDetails(deliveryUnit))
                    {
                        await ShowDeliveryUnitDetailsCommand.ExecuteAsync(deliveryUnit);
                    }
                    break;
            }
        }

        #endregion

        #region Scancode

        /// <summary>
        /// Scanning accepts only the electronic id types the service allows for delivery unit
        /// lists.
        /// </summary>
        public IEnumerable<ElectronicId.Type> GetValidDeliveryUnitElectronicIdTypes()
        {
            return MobileClientService.GetValidDeliveryUnitListElectronicIds();
        }

        /// <summary>
        /// Invalid scans are ignored without a message. The service chooses the action from the
        /// list type, the id type and the code; any action not handled below shows
        /// MainErrorNoAction. Each branch clears the scan input only after the page push succeeds,
        /// so after a failure the input stays and the error is shown.
        /// </summary>
        public async void ScancodeInputDone(bool isValid, ElectronicId.Type type, string scancode)
        {
            if (!isValid)
            {
                return;
            }
            switch (MobileClientService.GetDeliveryUnitListActionByElectronicId(ParentPage.Type, type, scancode))
            {
                default:
                    ErrorInfo.Set(() => Properties.Resources.MainErrorNoAction);
                    break;
                case MainActionByElectronicId.OpenRebook:
                    try
                    {
                        ErrorInfo.Reset();
                        await ParentPage.Navigation.PushAsync(new Rebook.RebookPage(type, scancode));
                        ParentPage.ResetScanInput();
                    }
                    catch (Exception exc)
                    {
                        ErrorInfo.Set(() => Properties.Resources.MainErrorOpeningRebook, exc);
                    }
                    break;
                case MainActionByElectronicId.OpenRebookByPositions:
                    try
                    {
                        ErrorInfo.Reset();
                        await ParentPage.Navigation.PushAsync(new Rebook.RebookByPositionsPage(type, scancode));
                        ParentPage.ResetScanInput();
                    }
                    catch (Exception exc)
                    {
                        ErrorInfo.Set(() => Properties.Resources.MainErrorOpeningRebook, exc);
                    }
                    break;
                case MainActionByElectronicId.ShowDeliveryUnitDetails:
                    try
                    {
                        ErrorInfo.Reset();
                        await ParentPage.Navigation.PushAsync(new DeliveryUnitDetailsPage(scancode));
                        ParentPage.ResetScanInput();
                    }
                    catch (Exception exc)
                    {
                        ErrorInfo.Set(() => Properties.Resources.DeliveryUnitListErrorOpeningDetails, exc);
                    }
                    break;
                case MainActionByElectronicId.OpenDeliveryUnitCheck:
                    try
                    {
                        ErrorInfo.Reset();
                        await ParentPage.Navigation.PushAsync(new DeliveryUnitCheckPage(scancode));
                        ParentPage.ResetScanInput();
                    }
                    catch (Exception exc)
                    {
                        ErrorInfo.Set(() => Properties.Resources.DeliveryUnitListErrorOpeningCheck, exc);
                    }
                    break;
                case MainActionByElectronicId.OpenDeliveryUnitTransports:
                    try
                    {
                        ErrorInfo.Reset();
                        // This branch alone resolves the scanned code to a delivery unit before
                        // navigating, since TransportListPage is given the unit itself.
                        var du = await MobileClientService.GetDeliveryUnitAsync(scancode);
                        if (du == null)
                        {
                            ErrorInfo.Set(() => Properties.Resources.DeliveryUnitNotFound);
                            // Leaves the switch without pushing a page or clearing the scan input.
                            break;
                        }
                        await ParentPage.Navigation.PushAsync(new Transport.TransportListPage(du));
                        ParentPage.ResetScanInput();
                    }
                    catch (Exception exc)
                    {
                        ErrorInfo.Set(() => Properties.Resources.DeliveryUnitListErrorOpeningTransports, exc);
                    }
                    break;
            }
        }

        #endregion

        #region Refresh

        public IAsyncCommand RefreshCommand { get; }

        private bool CanRefresh => !IsLoadingData;

        public async Task RefreshAsync()
        {
            await InitializeAsync();
        }

        #endregion

        #region ShowDeliveryUnitDetails

        public IAsyncCommand ShowDeliveryUnitDetailsCommand { get; }

        private bool CanShowDeliveryUnitDetails(IDeliveryUnit deliveryUnit)
        {
            return deliveryUnit != null;
        }

        /// <summary>
        /// The unit object from the list is passed to the details page; a scanned code is passed as
        /// text instead.
        /// </summary>
        public async Task ShowDeliveryUnitDetailsAsync(IDeliveryUnit deliveryUnit)
        {
            try
            {
                ErrorInfo.Reset();
                await ParentPage.Navigation.PushAsync(new DeliveryUnitDetailsPage(deliveryUnit));
            }
            catch (Exception exc)
            {
                ErrorInfo.Set(() => Properties.Resources.DeliveryUnitListErrorOpeningDetails, exc);
            }
        }

        #endregion

        #region OpenDeliveryUnitCheck/Recheck

        public IAsyncCommand OpenDeliveryUnitCheckCommand { get; }
        public IAsyncCommand OpenDeliveryUnitRecheckCommand { get; }

        private bool CanOpenDeliveryUnitReCheck(IDeliveryUnit deliveryUnit)
        {
            return deliveryUnit != null;
        }

        /// <summary>
        /// The recheck flag selects between the first check and the recheck on the same page type.
        /// </summary>
        public async Task OpenDeliveryUnitReCheckAsync(IDeliveryUnit deliveryUnit, bool recheck)
        {
            try
            {
                ErrorInfo.Reset();
                await ParentPage.Navigation.PushAsync(new DeliveryUnitCheckPage(deliveryUnit, recheck));
            }
            catch (Exception exc)
            {
                ErrorInfo.Set(() => Properties.Resources.DeliveryUnitListErrorOpeningCheck, exc);
            }
        }

        #endregion

        #region OpenTransportList

        public IAsyncCommand OpenTransportListCommand { get; }

        private bool CanOpenTransportList(IDeliveryUnit deliveryUnit)
        {
            return deliveryUnit != null;
        }

        public async Task OpenTransportListAsync(IDeliveryUnit deliveryUnit)
        {
            try
            {
                ErrorInfo.Reset();
                await ParentPage.Navigation.PushAsync(new Transport.TransportListPage(deliveryUnit));
            }
            catch (Exception exc)
            {
                ErrorInfo.Set(() => Properties.Resources.DeliveryUnitListErrorOpeningTransports, exc);
            }
        }

        #endregion

        #region SelectFilterPrev

        public IAsyncCommand SelectFilterPrevCommand { get; }

        private bool CanSelectFilterPrev => (Filter?.CanSelectPrev ?? false) && !IsLoadingData;

        /// <summary>
        /// CreatePrev returns a new filter, and the Filter setter rebuilds FilterList, the flags
        /// and SelectedFilter from it. InitializeAsync then skips its null-filter fetch and loads
        /// with the new selection or filter. CanSelectFilterPrev makes sure Filter is set before
        /// this runs.
        /// </summary>
        public async Task SelectFilterPrevAsync()
        {
            Filter = Filter.CreatePrev();
            await InitializeAsync();
        }

        #endregion

        #region SelectFilterNext

        public IAsyncCommand SelectFilterNextCommand { get; }

        private bool CanSelectFilterNext => (Filter?.CanSelectNext ?? false) && !IsLoadingData;

        /// <summary>
        /// Works like SelectFilterPrevAsync, but steps forward with CreateNext; CanSelectFilterNext
        /// makes sure Filter is set before this runs.
        /// </summary>
        public async Task SelectFilterNextAsync()
        {
            Filter = Filter.CreateNext();
            await InitializeAsync();
        }

        #endregion

        #endregion
    }
}
