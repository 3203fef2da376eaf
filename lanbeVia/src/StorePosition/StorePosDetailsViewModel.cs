/*
 * A view model for a page listing the packages held at one store position, each package shown as a
 * group with its article assignments. Initialize stores the page and position, runs the first load
 * through InitializeAsync and only then marks itself initialized. Later page appearances and
 * RefreshCommand reload through the same InitializeAsync. Each load clears InnerArticles, refills
 * it from MobileClientService and records any failure in ErrorInfo. GroupedArticles exposes
 * InnerArticles read-only to the view.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using BRATEDOR.Common.UI.Tools;
using BRATEDOR.Common.UI.Tools.Commands;
using BRATEDOR.Stockyard.Common;
using BRATEDOR.Stockyard.Common.Data;
using lanbeVia.Common;
using lanbeVia.Data;
using lanbeVia.Properties;

namespace lanbeVia.StorePosition
{
    public class StorePosDetailsViewModel : SessionViewModel
    {
        public override ErrorSituationInfo ErrorInfo { get; } = new ErrorSituationInfo();

        public ObservableCollection<ObservableGroupCollection<IStorePackage, IPackageAssign>> InnerArticles { get; } =
            new ObservableCollection<ObservableGroupCollection<IStorePackage, IPackageAssign>>();

        public StorePosDetailsViewModel()
        {
            // The read-only wrapper sits over InnerArticles rather than copying it, so every Clear
            // and Add made during a load shows up through GroupedArticles.
            GroupedArticles = new ReadOnlyObservableCollection<ObservableGroupCollection<IStorePackage, IPackageAssign>>(InnerArticles);
            ErrorInfo.Init(this.ShowErrorDetailsCommand);

            RefreshCommand = new RelayAsyncCommand(
                _ => RefreshAsync(),
                _ => CanRefresh
                ,true);
        }

        private bool _isInitialized;

        /// <summary>
        /// Because this is async void, callers cannot await it. _isInitialized becomes true only
        /// after the first load finishes, so an OnAppearing during that load does not start a
        /// second one.
        /// </summary>
        public async void Initialize(IStorePosDetailsPage parentPage, IStorePositionWithPackages storePos)
        {
            ParentPage = parentPage;
            Initialize(parentPage);
            StorePosition = storePos;
            await InitializeAsync();
            
            _isInitialized = true;
            // IsEmpty reads _isInitialized, which raises no notification of its own, so it is
            // announced here by hand.
            NotifyPropertyChanged(nameof(IsEmpty));
        }

        public IStorePosDetailsPage ParentPage { get; private set; }

        protected override async void OnAppearing()
        {
            base.OnAppearing();
            // Before the first Initialize has finished, this is skipped and Initialize does the
            // loading itself.
            if (_isInitialized) await InitializeAsync();
        }

        protected override bool IsSessionValidationOnStart
        {
            get { return false; }
        }

        /// <summary>
        /// The title uses "???" when no position is set.
        /// </summary>
        public string PageTitle => string.Format(Resources.StorePosDetailsTitle, StorePosition?.Description ?? "???");

        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private IStorePosition _storePosition;
        public IStorePosition StorePosition
        {
            get { return _storePosition; }
            private set
            {
                if (_storePosition == value)
                    return;
                _storePosition = value;
                NotifyPropertyChanged(nameof(this.StorePosition));
                NotifyPropertyChanged(nameof(this.PageTitle));
            }
        }

        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private bool _isLoadingData;
        public bool IsLoadingData
        {
            get { return _isLoadingData; }
            private set
            {
                if (_isLoadingData == value)
                    return;
                _isLoadingData = value;
                NotifyPropertyChanged(nameof(this.IsLoadingData));
                NotifyPropertyChanged(nameof(this.IsEmpty));
                // The command is invalidated here so that CanRefresh, which reads IsLoadingData,
                // is checked again.
                BaseCommand.InvalidateCanExecuteChanged();
            }
        }

        /// <summary>
        /// The value is false before the first load and while loading, so an empty state never
        /// shows early. For example, when initialized, not loading and holding 0 groups, it is
        /// true.
        /// </summary>
        public bool IsEmpty => this._isInitialized && !IsLoadingData && InnerArticles.Count == 0;

      
        private async Task InitializeAsync()
        {
            try
            {
                ErrorInfo.Reset();
                // Clearing first makes a reload replace the groups rather than append to them. If
                // the call throws, the list stays empty.
                InnerArticles.Clear();
                
                IsLoadingData = true;
                // Each returned package p becomes one group, keyed by p, with p.Package.Articles
                // as its items.
                foreach (var sp in (await MobileClientService.GetStorePositionPackagesAsync(StorePosition)).Select(p => new ObservableGroupCollection<IStorePackage, IPackageAssign>(p, p.Package.Articles)))
                {
                    InnerArticles.Add(sp);
                }
            }
            catch (Exception e)
            {
                ErrorInfo.Set(() => Resources.DeliveryUnitErrorLoading, e);
            }
            finally
            {
                // Both flags are reset even after an error, so refreshing is allowed again and
                // IsRefreshing is cleared.
                IsLoadingData = false;
                IsRefreshing = false;
            }
        }

        public ReadOnlyObservableCollection<ObservableGroupCollection<IStorePackage, IPackageAssign>> GroupedArticles { get; }

        public IAsyncCommand RefreshCommand { get; }

        private bool CanRefresh
        {
            // A refresh needs a position to load for and no load already running.
            get { return this.StorePosition != null && !IsLoadingData; }
        }

        private async Task RefreshAsync()
        {
            await InitializeAsync();
        }
    }
}
