/*
 * Shows one delivery unit and its items, loading the items from MobileClientService into a private
 * collection that the UI sees only through a read-only wrapper. The unit is either handed in
 * directly or looked up by electronic id, and both paths then fill the items through
 * InitializeDeliveryUnitItemsAsync, which refresh and reappearance reuse. Each load resets
 * ErrorInfo, clears the items and raises IsLoadingData, then lowers the flag in finally; that flag
 * also decides whether refresh can run.
 */
using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using BRATEDOR.Common.UI.Tools;
using BRATEDOR.Common.UI.Tools.Commands;
using BRATEDOR.Stockyard.Common.Data;
using lanbeVia.Common;

using lanbeVia.Properties;

namespace lanbeVia.DeliveryUnit
{
    public class DeliveryUnitDetailsViewModel : SessionViewModel
    {
        // ReSharper disable once PrivateFieldCanBeConvertedToLocalVariable
        private bool _isInitialized;

        public override ErrorSituationInfo ErrorInfo { get; } = new ErrorSituationInfo(null, null);

        private ObservableCollection<IDeliveryUnitItem> InnerDeliveryUnitItems { get; } = new ObservableCollection<IDeliveryUnitItem>();

        public DeliveryUnitDetailsViewModel()
        {
            // Wrapping the inner collection means only this class adds or clears items, while
            // bindings still receive change notifications.
            DeliveryUnitItems = new ReadOnlyObservableCollection<IDeliveryUnitItem>(InnerDeliveryUnitItems);
            ErrorInfo.Init(ShowErrorDetailsCommand);
            RefreshCommand = new RelayAsyncCommand(
                _ => RefreshAsync(),
                _ => CanRefresh,
                true);
        }

        public async void Initialize(IDeliveryUnitDetailsPage parentPage, IDeliveryUnit deliveryUnit)
        {
            ParentPage = parentPage;
            // Passes the page to the inherited single-argument Initialize before any loading
            // starts.
            Initialize(parentPage);

            DeliveryUnit = deliveryUnit;

            await InitializeDeliveryUnitItemsAsync();

            _isInitialized = true;
        }

        public async void Initialize(IDeliveryUnitDetailsPage parentPage, string electronicId)
        {
            try
            {
                ParentPage = parentPage;
                Initialize(parentPage);

                ErrorInfo.Reset();
                InnerDeliveryUnitItems.Clear();
                IsLoadingData = true;

                DeliveryUnit = await MobileClientService.GetDeliveryUnitAsync(electronicId);

                // A null result means no unit matched the id, so the error is shown and no items
                // are requested; finally still clears the loading flag and marks the view
                // initialized.
                if (DeliveryUnit == null)
                {
                    ErrorInfo.Set(() => Resources.DeliveryUnitNotFound, null);
                    return;
                }
                await InitializeDeliveryUnitItemsAsync();

            }
            catch (Exception e)
            {
                ErrorInfo.Set(() => Resources.DeliveryUnitErrorLoading, e);
            }
            finally
            {
                IsLoadingData = false;
                _isInitialized = true;
            }
        }

        public IDeliveryUnitDetailsPage ParentPage { get; private set; }

        protected override async void OnAppearing()
        {
            base.OnAppearing();

            // Reloads the items each time the page reappears, but only after an Initialize call
            // has finished and a unit exists, so an appearance before loading or after a failed
            // lookup sends no request.
            if (_isInitialized && (DeliveryUnit != null))
                await InitializeDeliveryUnitItemsAsync();
        }

        protected override bool IsSessionValidationOnStart => false;

        private IDeliveryUnit _deliveryUnit;
        public IDeliveryUnit DeliveryUnit
        {
            get => _deliveryUnit;
            private set
            {
                if (_deliveryUnit == value)
                    return;

                _deliveryUnit = value;
                NotifyPropertyChanged(nameof(DeliveryUnit));
            }
        }

        private bool _isLoadingData;
        public bool IsLoadingData
        {
            get => _isLoadingData;

            private set
            {
                if (_isLoadingData == value)
                    return;

                _isLoadingData = value;
                NotifyPropertyChanged(nameof(IsLoadingData));
                // Raising the can-execute change lets RefreshCommand re-check CanRefresh whenever
                // loading starts or ends.
                BaseCommand.InvalidateCanExecuteChanged();
            }
        }

        private async Task InitializeDeliveryUnitItemsAsync()
        {
            try
            {
                ErrorInfo.Reset();
                // Clearing first means a failed load leaves an empty list next to the error rather
                // than stale items.
                InnerDeliveryUnitItems.Clear();
                IsLoadingData = true;

                foreach (var deliveryUnitReport in await MobileClientService.GetDeliveryUnitItemsForDetailAsync(DeliveryUnit))
                {
                    InnerDeliveryUnitItems.Add(deliveryUnitReport);
                }
            }
            catch (Exception e)
            {
                ErrorInfo.Set(() => Resources.DeliveryUnitErrorLoading, e);
            }
            finally
            {
                IsLoadingData = false;
                // IsRefreshing is cleared here as well, so a running refresh is marked finished
                // however the load ended.
                IsRefreshing = false;
            }
        }

        public ReadOnlyObservableCollection<IDeliveryUnitItem> DeliveryUnitItems { get; }

        public void CommandOnItemTap(IDeliveryUnitItem deliveryUnitItem)
        {

        }

        public IAsyncCommand RefreshCommand { get; }

        /// <summary>
        /// For example, while a reload is in progress IsLoadingData is true, so a second refresh
        /// cannot start until the first one's finally block runs.
        /// </summary>
        private bool CanRefresh => DeliveryUnit != null && !IsLoadingData;

        private async Task RefreshAsync()
        {
            await InitializeDeliveryUnitItemsAsync();
        }
    }
}
