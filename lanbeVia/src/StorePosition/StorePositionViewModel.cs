/*
 * Keeps the state for choosing a store position on a Xamarin.Forms page: the store list, the
 * positions of the selected store, and the loaded position, which can come from the picker, a
 * scanned electronic id or a modal search page. Data comes from IMobileClientService into inner
 * observable collections, which the view sees through read-only wrappers. Selecting a store saves
 * its id in the settings parent and reloads the position list; selecting or loading a position
 * sets StorePosition, ends in OperationState.Done and calls the owner's change callback. The owner
 * calls Initailize with navigation so search can run, and calls InitializeAsync or
 * OnSessionValidationDoneAsync to fill the stores. Picker and search visibility come from the
 * settings parent, and the loading flag is passed back to the owner through a callback.
 */
using BRATEDOR.Common.Globalization.Units;
using BRATEDOR.Common.UI.Tools;
using BRATEDOR.Common.UI.Tools.Commands;
using BRATEDOR.Stockyard.Common;
using BRATEDOR.Stockyard.Common.Data;
using BRATEDOR.Stockyard.Common.Enum;
using lanbeVia.Common;
using lanbeVia.Settings;
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace lanbeVia.StorePosition
{
    public class StorePositionViewModel : INotifyPropertyChanged
    {
        /// <summary>
        /// One error slot shared by the store load, position load, scan and search; each of these
        /// resets it before it starts, so only the latest failure is shown.
        /// </summary>
        public ErrorSituationInfo StorePosErrorInfo { get; } = new ErrorSituationInfo(null, null);
        /// <summary>
        /// Mutable backing lists that only this class changes; the view reads them through
        /// StoreList and StorePositions.
        /// </summary>
        private ObservableCollection<IStore> InnerStoreList { get; } = new ObservableCollection<IStore>();
        private ObservableCollection<IStorePosition> InnerStorePositions { get; } = new ObservableCollection<IStorePosition>();





        #region Construction

        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private bool _isLoadingData;

        private readonly Action<bool> _setIsLoadingDataCallback;

        /// <summary>
        /// Format seen at the last appearance, so OnAppearingAsync can tell whether app settings
        /// changed it while the page was hidden.
        /// </summary>
        private LengthValueFormat _lastLengthValueFormat;

        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private OperationState _storePositionOperationState;

        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private IStorePosition _storePosition;

        private readonly Action _storePositionChangedCallback;

        /// <summary>
        /// Every callback is invoked with ?., so a null callback is tolerated; the service, strings
        /// and settings parent are used directly.
        /// </summary>
        public StorePositionViewModel(
            ICommand showErrorDetailsCommand,
            IMobileClientService mobileClientService,
            BaseViewModel.NotifyingResources strings,
            Action storePositionChangedCallback,
            Action<bool> setIsLoadingDataCallback,
            Func<bool> isPositionNotOkCallback,
            Func<bool> isPositionOkCallback,
            Func<string[]> getTextForMarkPositionCallback,
            IStorePositionSettingsParent settingsParent)
        {
            MobileClientService = mobileClientService;
            Strings = strings;

             _storePositionChangedCallback = storePositionChangedCallback;
            _setIsLoadingDataCallback = setIsLoadingDataCallback;
            _isPositionNotOkCallback = isPositionNotOkCallback;
            _isPositionOkCallback = isPositionOkCallback;
            _getTextForMarkPositionCallback = getTextForMarkPositionCallback;
            SettingsParent = settingsParent;

             // The wrappers are built once over the inner lists, so clearing and refilling those
             // lists reaches the UI without replacing the bound collections.
             StoreList = new ReadOnlyObservableCollection<IStore>(InnerStoreList);
            StorePositions = new ReadOnlyObservableCollection<IStorePosition>(InnerStorePositions);

            _lastLengthValueFormat = AppSettings.LengthValueFormat;

            StorePosErrorInfo.Init(showErrorDetailsCommand);

            SearchStorePositionCommand =
                new RelayAsyncCommand(
                    _ => SearchStorePositionAsync(),
                    _ => CanSearchStorePosition,
                    true);
        }



        /// <summary>
        /// CanSearchStorePosition needs Navigation, so the commands are re-queried here to enable
        /// search once navigation exists.
        /// </summary>
        public void Initailize(INavigation navigation)
        {
            Navigation = navigation;
            BaseCommand.InvalidateCanExecuteChanged();
        }

        private IStorePositionSettingsParent SettingsParent { get; }
        private INavigation Navigation { get; set; }




        /// <summary>
        /// The format change is handled before the login check, so length values refresh even when
        /// session validation failed.
        /// </summary>
        public async Task OnAppearingAsync(bool isSessionValidationOnStart, bool isLoggedIn)
        {
            if (_lastLengthValueFormat != AppSettings.LengthValueFormat)
            {
                NotifyPropertyChanged(nameof(LengthValueFormat));
                NotifyPropertyChanged(nameof(StorePosition)); // Notify lenght values of store positiion
                _lastLengthValueFormat = AppSettings.LengthValueFormat;
            }

            // If session validation failed or canceled, do nothing more
            if (isSessionValidationOnStart && !isLoggedIn)
                return;

            NotifyPropertyChanged(nameof(ShowStorePositionPickerOrSearch));
            NotifyPropertyChanged(nameof(ShowStorePositionPicker));
            NotifyPropertyChanged(nameof(ShowStorePositionSearch));
            BaseCommand.InvalidateCanExecuteChanged();

            // A change of store mode reloads the whole store list and takes precedence; the
            // position list alone is reloaded only when just the picker setting changed. Example:
            // picker on and search off becoming picker off and search on keeps PickerOrSearch
            // true, so only the position load runs, which clears the list and returns.
            if (_lastShowStorePositionPickerOrSearch != ShowStorePositionPickerOrSearch)
            {
                // Pls. reinitialize store list, if view type is changed (list or search mode)
                await InitializeStorePickerAsync();
            }
            else if (_lastShowStorePositionPicker != ShowStorePositionPicker)
            {
                // If pos.picker state is changed, reinitialize the store position list
                await InitializeStorePosListAsync(SelectedStore?.Id);
            }
        }

        /// <summary>
        /// _storePickerInitialized is set in a finally block even after a failed load, so a failed
        /// load is not repeated here.
        /// </summary>
        public async Task OnSessionValidationDoneAsync()
        {
            if (!_storePickerInitialized)
            {
                // If store picker initialized in OnAppearingAsync, but page is first loaded,
                //  the store picker list content will be empty (also with pos.search mode), because the session validation is
                //  waitng with the first load to let the cancel it.
                // In this case this code is needed to fill the picker list item or posisiton search selected store
                //  in case of session validation is done successfully
                await InitializeStorePickerAsync();
            }
        }





        public BaseViewModel.NotifyingResources Strings { get; }

        /// <summary>
        /// Raises changes for the properties whose displayed text is localized, so bound labels
        /// pick up the new culture.
        /// </summary>
        public void ResourceCultureChanged()
        {
            NotifyPropertyChanged(nameof(Strings));
            NotifyPropertyChanged(nameof(StorePositionOperationState));
            NotifyPropertyChanged(nameof(StorePosErrorInfo));
        }

        public bool IsLoadingData
        {
            get => _isLoadingData;
            // IsSelectedStoreValid depends on this flag, and the owner and command states are
            // updated on every real change.
            set
            {
                if (_isLoadingData == value)
                    return;

                _isLoadingData = value;
                NotifyPropertyChanged();
                NotifyPropertyChanged(nameof(IsSelectedStoreValid));
                _setIsLoadingDataCallback?.Invoke(value);
                BaseCommand.InvalidateCanExecuteChanged();
            }
        }

        #endregion



        #region Common / App settings property

        private IMobileClientService MobileClientService { get; }

        public LengthValueFormat LengthValueFormat => AppSettings.LengthValueFormat;

        #endregion




        #region Store position data props

        public OperationState StorePositionOperationState
        {
            get => _storePositionOperationState;
            private set
            {
                if (_storePositionOperationState == value)
                    return;

                _storePositionOperationState = value;
                NotifyPropertyChanged();
                // Commands are re-queried because their can-execute may depend on the operation
                // state.
                BaseCommand.InvalidateCanExecuteChanged();
            }
        }

        // Always set/get the StorePosition propperty of this class in the code 
        public IStorePosition StorePosition
        {
            get => _storePosition;
            private set
            {
                // Compared by reference, so a different instance with equal data still raises
                // notifications, while reassigning the same instance does nothing.
                if (ReferenceEquals(_storePosition, value))
                    return;

                _storePosition = value;
                NotifyPropertyChanged();
                NotifyPropertyChanged(nameof(IsStorePositionLoaded));
                NotifyPropertyChanged(nameof(IsPositionNotOk));
            }
        }

        // Should get this value only through the IsStorePositionLoaded property of this class.
        public bool IsStorePositionLoaded => StorePosition != null;

        #endregion



        #region Position picker show state

        /// <summary>
        /// _lastShowStorePositionPickerOrSearch is captured in InitializeStorePickerAsync;
        /// _storePickerInitialized becomes true after the first attempt, whether it succeeded or
        /// failed.
        /// </summary>
        private bool _lastShowStorePositionPickerOrSearch, _storePickerInitialized;

        public bool ShowStorePositionPickerOrSearch => SettingsParent.AllowStorePositionPicker || SettingsParent.AllowStorePositionSearch;
        public bool ShowStorePositionPicker => SettingsParent.AllowStorePositionPicker;
        public bool ShowStorePositionSearch => SettingsParent.AllowStorePositionSearch;

        #endregion





        #region Store picker initialization

        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private IStore _selectedStore;

        private bool _lastShowStorePositionPicker;

        /// <summary>
        /// When session validation runs at start, loading is left to OnSessionValidationDoneAsync.
        /// </summary>
        public async Task InitializeAsync(bool isSessionValidationOnStart)
        {
            if (!isSessionValidationOnStart)
                await InitializeStorePickerAsync();
        }

        private async Task InitializeStorePickerAsync()
        {
            try
            {
                StorePosErrorInfo.Reset();

                IsLoadingData = true;

                // Stores are cleared before the fetch, so the old list disappears while loading.
                InnerStoreList.Clear();

                _lastShowStorePositionPickerOrSearch = ShowStorePositionPickerOrSearch;
                // With picker and search both hidden, the position selection and list are emptied;
                // SelectedStore itself is left unchanged.
                if (!ShowStorePositionPickerOrSearch)
                {
                    SelectedStorePosition = null; // Also clears the list of storePositions
                    InnerStorePositions.Clear();
                    IsLoadingData = false;
                    return;
                }

                var storeList = await MobileClientService.GetStoreListAsync(false);

                // Appearing and the end of the session validation can both load the list at once.
                InnerStoreList.Clear();
                foreach (var store in storeList)
                    InnerStoreList.Add(store);

                // The flag is cleared before SelectedStore is set because that setter starts a
                // position load, which sets the flag to true itself; clearing it afterwards would
                // hide that load's busy state.
                IsLoadingData = false;

                // Restores the saved store; a missing or unknown id gives null, which leaves the
                // position list empty.
                SelectedStore = GetStoreById(SettingsParent.SelectedStoreId);
            }
            catch (Exception exc)
            {
                // If the fetch throws, the store list stays empty because it was cleared
                // beforehand.
                StorePosErrorInfo.Set(
                    () => Properties.Resources.StorePosListErrorLoadingStores,
                    exc);
                IsLoadingData = false;
            }
            finally
            {
                _storePickerInitialized = true;
            }
        }

        /// <summary>
        /// Example: a null id returns null without searching; id 7 with no store whose Id is 7 also
        /// returns null.
        /// </summary>
        private IStore GetStoreById(int? storeId)
        {
            if (!storeId.HasValue)
                return null;

            return InnerStoreList.FirstOrDefault(s => s.Id == storeId.Value);
        }

        public IStore SelectedStore
        {
            get => _selectedStore;
            // A null store does not overwrite the saved id, so clearing the selection keeps the
            // last stored id. The position load is started without being awaited.
            set
            {
                if (ReferenceEquals(_selectedStore, value))
                    return;

                _selectedStore = value;
                if (_selectedStore != null)
                    SettingsParent.SelectedStoreId = _selectedStore.Id;

                NotifyPropertyChanged();
                NotifyPropertyChanged(nameof(IsSelectedStoreValid));
                InitializeStorePosListAsync(_selectedStore);
            }
        }

        /// <summary>
        /// Lets the property setter start the load; that load catches its own exceptions and
        /// reports them through StorePosErrorInfo.
        /// </summary>
        private async void InitializeStorePosListAsync(IStore selectedStore)
        {
            await InitializeStorePosListAsync(selectedStore?.Id);
        }

        /// <summary>
        /// False while any load is running, even if a store is selected.
        /// </summary>
        public bool IsSelectedStoreValid => SelectedStore != null && !IsLoadingData;

        public ReadOnlyObservableCollection<IStore> StoreList { get; }

        #endregion




        #region Store position picker initialization

        /// <summary>
        /// The selection and list are cleared before the early return, so a null store or a hidden
        /// picker always leaves an empty list. IsLoadingData is reset in finally on every path,
        /// including that return, unless a newer load has started meanwhile.
        /// </summary>
        private async Task InitializeStorePosListAsync(int? storeId, bool forceGetStorePosFromServer = false)
        {
            // Each call takes a new version. Example: a load for store A gets 1, then picking
            // store B gets 2; when A's data arrives, 1 differs from 2, so A's data, error and flag
            // reset are dropped and only B's load ends the busy state.
            var loadVersion = ++_storePosLoadVersion;
            try
            {
                StorePosErrorInfo.Reset();

                // A null selection only clears the picker; StorePosition and the operation state
                // are not touched.
                SelectedStorePosition = null;

                InnerStorePositions.Clear();


                // Saved so OnAppearingAsync can detect a later change of the picker setting.
                _lastShowStorePositionPicker = ShowStorePositionPicker;

                if (!storeId.HasValue || !ShowStorePositionPicker)
                    return;


                IsLoadingData = true;

                var storePosList = await MobileClientService.GetStorePositionListAsync(storeId.Value, forceGetStorePosFromServer);
                // A newer load has started meanwhile; its data is the one to show.
                if (loadVersion != _storePosLoadVersion) return;

                foreach (var storePos in storePosList)
                    InnerStorePositions.Add(storePos);
            }
            catch (Exception exc)
            {
                if (loadVersion == _storePosLoadVersion)
                    StorePosErrorInfo.Set(
                        () => Properties.Resources.StorePosListErrorLoadingPosPackages,
                        exc);
            }
            finally
            {
                if (loadVersion == _storePosLoadVersion)
                    IsLoadingData = false;
            }
        }

        /// <summary>
        /// Counter read by each load when it finishes to tell whether it is still the newest.
        /// </summary>
        private int _storePosLoadVersion;

        public ReadOnlyObservableCollection<IStorePosition> StorePositions { get; }

        #endregion






        #region Store position selection by store position entity or scan electronic id

        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private IStorePosition _selectedStorePosition;

        private readonly Func<string[]> _getTextForMarkPositionCallback;

        private readonly Func<bool> _isPositionNotOkCallback;
        private readonly Func<bool> _isPositionOkCallback;

        /// <summary>
        /// For a non-null value, the state goes WaitingForResponse, then Done, synchronously; the
        /// error is cleared, StorePosition mirrors the selection and the owner is notified. Setting
        /// null changes only the selection.
        /// </summary>
        public IStorePosition SelectedStorePosition
        {
            get => _selectedStorePosition;
            set
            {
                if (ReferenceEquals(_selectedStorePosition, value))
                    return;

                _selectedStorePosition = value;
                NotifyPropertyChanged();

                if (_selectedStorePosition != null)
                {
                    StorePositionOperationState = OperationState.WaitingForResponse;
                    StorePosErrorInfo.Reset();
                    StorePosition = _selectedStorePosition;
                    StorePositionOperationState = OperationState.Done;

                    _storePositionChangedCallback?.Invoke();
                }
            }
        }

        /// <summary>
        /// Set during scan and search; this auto-property raises no change notification.
        /// </summary>
        public bool IsInitializingByElectronicId { get; private set; }

        public async Task InitializeByElectronicIdAsync(string scancode)
        {

            try
            {
                // Clears the previous position first, so the old one is not shown while the
                // service call runs.
                ResetStorePosItems();

                IsInitializingByElectronicId = true;
                StorePositionOperationState = OperationState.WaitingForResponse;
                StorePosition = await MobileClientService.GetStorePositionAsync(scancode);

                // A scan with no match still ends as Done and raises the callback, with
                // StorePosition null and a "not found" message. Only an exception gives Error,
                // and then no callback is raised.
                if (!IsStorePositionLoaded)
                {
                    // Nothing found (store not found or store position not found);
                    StorePosErrorInfo.Set(() => Properties.Resources.StorePositionInfoNotFound, null);
                }

                StorePositionOperationState = OperationState.Done;
                _storePositionChangedCallback?.Invoke();
            }
            catch (Exception exc)
            {
                StorePosErrorInfo.Set(
                    () => Properties.Resources.StorePositionInfoErrorLoading,
                    exc);
                StorePositionOperationState = OperationState.Error;
            }
            finally
            {
                IsInitializingByElectronicId = false;
            }
        }

        /// <summary>
        /// SelectedStorePosition = null leaves StorePosition unchanged, so StorePosition is nulled
        /// separately; the state returns to WaitingForInput.
        /// </summary>
        public void ResetStorePosItems()
        {
            StorePosErrorInfo.Reset();
            SelectedStorePosition = null;
            StorePositionOperationState = OperationState.WaitingForInput;
            StorePosition = null;
        }

        #endregion






        #region Special / Search position view properties and commands

        public IAsyncCommand SearchStorePositionCommand { get;  }

        /// <summary>
        /// Requires search to be allowed and navigation to be supplied through Initailize.
        /// </summary>
        private bool CanSearchStorePosition => ShowStorePositionSearch && Navigation != null;

        private async Task SearchStorePositionAsync()
        {
            try
            {
                ResetStorePosItems();
                IsInitializingByElectronicId = true;

                // The page starts from the saved store id and the marking texts the owner's
                // callback supplies.
                var page = new StorePosListPage(
                    StorePosListViewType.PositionSearch,
                    SettingsParent.SelectedStoreId, 
                    _getTextForMarkPositionCallback?.Invoke());

                var storePosition
                    = await BaseViewModelExtension.ShowModalPage<StorePosListPage, IStorePosition>(Navigation, page);

                // Read after the modal closes, so it holds the store chosen on the search page.
                var storeId = page.SelectedStoreId;

                // A closed or empty search page returns here after the reset, so the state stays
                // WaitingForInput, StorePosition stays null and no callback is raised.
                if (storePosition == null) 
                    // Nothing found (store not found or store position not found);
                    return;

                // Else found
                if (storeId != null)
                {
                    // We forced to re-read this store positioon, because scancode contains only storecode, but not store id
                    SelectedStore = GetStoreById(storeId);
                }

                // StorePosition is set directly instead of through SelectedStorePosition, so the
                // picker selection stays null. The reload started by SelectedStore also sets
                // SelectedStorePosition to null, which leaves this value in place.
                StorePosErrorInfo.Reset();
                StorePosition = storePosition;
                StorePositionOperationState = OperationState.Done;
                _storePositionChangedCallback?.Invoke();
            }
            catch (Exception exc)
            {
                StorePosErrorInfo.Set(
                    () => Properties.Resources.StorePositionInfoErrorLoading,
                    exc);
                StorePositionOperationState = OperationState.Error;
            }
            finally
            {
                IsInitializingByElectronicId = false;
            }
        }

        #endregion





        #region Position state info

        /// <summary>
        /// Both values come from owner callbacks, so the owner must call this whenever its state
        /// changes; nothing else raises these notifications.
        /// </summary>
        public void UpdatePositionStateInfo()
        {
            NotifyPropertyChanged(nameof(IsPositionNotOk));
            NotifyPropertyChanged(nameof(IsPositionOk));
        }

        /// <summary>
        /// With no callback, both properties report false.
        /// </summary>
        public bool IsPositionNotOk => _isPositionNotOkCallback?.Invoke() ?? false;
        public bool IsPositionOk => _isPositionOkCallback?.Invoke() ?? false;

        #endregion



        #region INotifyPropertyChanged interface implementation

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// CallerMemberName supplies the name of the calling property when called from a setter
        /// without arguments.
        /// </summary>
        protected void NotifyPropertyChanged([CallerMemberName] string propertyName = "")
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        #endregion
    }
}
