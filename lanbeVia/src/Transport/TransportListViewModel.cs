/*
 * Presents a list of transport detail items and lets the user accept them or mark them done, in
 * one of two modes: the items of one delivery unit, or the items of a chosen store resource. Both
 * loaders fill a private observable collection that the view sees only through a read-only
 * wrapper, and they share a version counter so that a slower, older load cannot overwrite a newer
 * one. The accept and done commands act on the item's transport when it is valid and on its store
 * commission otherwise. While the page is visible, service events are handled on the main thread
 * and update, reset or remove matching items in place.
 */
using lanbeVia.Common;
using lanbeVia.Properties;
using lanbeVia.Settings;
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
using System.Windows.Input;
using Xamarin.Forms;

namespace lanbeVia.Transport
{
	public class TransportListViewModel : SessionViewModel
	{
		#region Fields

		/// <summary>
		/// Until this is set, OnAppearing does no reload and the service event handlers ignore
		/// events. It is set after the first delivery-unit load returns, since that method catches
		/// its own errors. In resource mode it is set only by a transport list load that succeeds
		/// and is not stale.
		/// </summary>
		private bool _isInitialized;
		/// <summary>
		/// Each load takes the next number before it awaits the service and keeps its result only
		/// if no later load took a number meanwhile. For example, if load A gets 1 and load B gets
		/// 2, then when A's call returns, 1 != 2, so A adds nothing.
		/// </summary>
		private int _transportLoadVersion;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private IDeliveryUnit _deliveryUnit;
		/// <summary>
		/// Holds the setting's value as of the last check, so OnAppearing can tell whether it
		/// changed while the page was hidden.
		/// </summary>
		private BRATEDOR.Common.Globalization.Units.LengthValueFormat _lastLengthValueFormat;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private bool _isLoadingData;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private bool _showResourceSelection;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private IStoreResource _selectedResource;

		#endregion

		#region Constructor (Public)

		public TransportListViewModel()
			: base()
		{
			// The view gets only read-only wrappers. They still pass on change notifications when
			// the inner collections are cleared or filled.
			Transports = new ReadOnlyObservableCollection<IStoreCommissTransportDetail>(InnerTransports);

			ResourceList = new ReadOnlyObservableCollection<IStoreResource>(InnerResourceList);

			_lastLengthValueFormat = AppSettings.LengthValueFormat;

			ErrorInfo.Init(ShowErrorDetailsCommand);

			RefreshCommand = new RelayAsyncCommand(_ => RefreshAsync(),
										   _ => CanRefresh, true);

			AcceptTransportCommand = new RelayAsyncCommand<IStoreCommissTransportDetail>(
											   t => AcceptTransportAsync(t),
											   t => CanAcceptTransport(t), false);

			SetTransportDoneCommand = new RelayAsyncCommand<IStoreCommissTransportDetail>(
											   t => SetTransportDoneAsync(t),
											   t => CanSetTransportDone(t), false);
		}

		#endregion

		#region Errors

		public override ErrorSituationInfo ErrorInfo { get; } = new ErrorSituationInfo();

		#endregion

		#region Initialization

		// IDeliveryUnit is set => Showing related transports
		public async void Initialize(ITransportListPage parentPage, IDeliveryUnit deliveryUnit)
		{
			ParentPage = parentPage;
			base.Initialize(parentPage);

			DeliveryUnit = deliveryUnit;

			// Delivery-unit mode is fixed from here on: RefreshAsync and OnAppearing reload by
			// delivery unit for as long as DeliveryUnit is non-null.
			await InitializeByDeliveryUnitAsync(); // Initializes InnerTransports.

			_isInitialized = true;
		}

		// Needs IStoreResource info => Showing transports of selected resource
		public async void Initialize(ITransportListPage parentPage)
		{
			ParentPage = parentPage;
			base.Initialize(parentPage);

			// Clearing DeliveryUnit makes refreshes and reappearances use the selected resource
			// instead.
			DeliveryUnit = null;
			ShowResourceSelection = true;

			// The transport load is started indirectly, by the SelectedResource setter inside
			// InitializeResourcesAsync, which is also where _isInitialized gets set.
			await InitializeResourcesAsync(); // Initializes InnerResourceList and InnerTransports.
		}

		public ITransportListPage ParentPage { get; private set; }

		#endregion

		#region Page Lifecycle

		protected override async void OnAppearing()
		{
			base.OnAppearing();

			// LengthValueFormat reads the setting live and raises no notification of its own, so
			// bindings are told here when the value changed while the page was away.
			if (_lastLengthValueFormat != AppSettings.LengthValueFormat)
			{
				NotifyPropertyChanged(nameof(LengthValueFormat));
				_lastLengthValueFormat = AppSettings.LengthValueFormat;
			}

			// On the first appearance nothing is loaded here, because Initialize starts its own
			// load.
			if (_isInitialized)
			{
				if (DeliveryUnit != null)
					await InitializeByDeliveryUnitAsync(); // Initializes InnerTransports.
				else
				{
					// The "All" entry has Id -1, so any negative Id becomes null, which asks the
					// service for an unfiltered list.
					int? resourceId = (SelectedResource?.Id >= 0 ? SelectedResource.Id : (int?)null);
					await InitializeTransportListAsync(resourceId); // Initializes InnerTransports.
				}
			}

			// Subscriptions are added only after the reload has been awaited, and OnDisappearing
			// removes each of them, so every appearance and disappearance pair adds and removes
			// one handler per event.
			MobileClientService.StoreCommissAddedOrChanged += MobileClientService_StoreCommissAddedOrChanged;
			MobileClientService.StoreCommissDeleted += MobileClientService_StoreCommissDeleted;
			MobileClientService.StoreCommissStateChanged += MobileClientService_StoreCommissStateChanged;

			MobileClientService.TransportAddedOrChanged += MobileClientService_AddedOrChanged;
			MobileClientService.TransportDeleted += MobileClientService_Deleted;
			MobileClientService.TransportStateChanged += MobileClientService_TransportStateChanged;
		}

		protected override void OnDisappearing()
		{
			base.OnDisappearing();

			MobileClientService.StoreCommissAddedOrChanged -= MobileClientService_StoreCommissAddedOrChanged;
			MobileClientService.StoreCommissDeleted -= MobileClientService_StoreCommissDeleted;
			MobileClientService.StoreCommissStateChanged -= MobileClientService_StoreCommissStateChanged;

			MobileClientService.TransportAddedOrChanged -= MobileClientService_AddedOrChanged;
			MobileClientService.TransportDeleted -= MobileClientService_Deleted;
			MobileClientService.TransportStateChanged -= MobileClientService_TransportStateChanged;
		}

		protected override bool IsSessionValidationOnStart => false;

		#endregion

		#region Page Title

		public string PageTitle
		{
			get
			{
				// DeliveryUnit.Key is formatted into the delivery-unit title resource. Without a
				// delivery unit the plain list title is used.
				return (DeliveryUnit == null ? Resources.TransportListTitle : String.Format(Resources.TransportListDeliveryUnitTitle, DeliveryUnit.Key));
			}
		}

		#endregion

		#region DeliveryUnit

		public IDeliveryUnit DeliveryUnit
		{
			get => _deliveryUnit;
			private set
			{
				// A reference-equality guard, so setting the same unit again raises no
				// notifications.
				if (_deliveryUnit == value) return;

				_deliveryUnit = value;

				NotifyPropertyChanged(nameof(DeliveryUnit));
				NotifyPropertyChanged(nameof(PageTitle));
			}
		}

		#endregion

		#region LengthValueFormat

		public BRATEDOR.Common.Globalization.Units.LengthValueFormat LengthValueFormat => AppSettings.LengthValueFormat;

		#endregion

		#region Column styles

		// The list's two text columns take their style from the page's layout type.
		public LayoutType StyleColH1 => LayoutType;
		public LayoutType StyleColH2 => LayoutType;

		#endregion

		#region IsLoadingData

		public bool IsLoadingData
		{
			get => _isLoadingData;
			private set
			{
				if (_isLoadingData == value) return;
				_isLoadingData = value;
				NotifyPropertyChanged(nameof(IsLoadingData));
				NotifyPropertyChanged(nameof(PageTitle));
				// CanRefresh depends on this flag, so command states must be re-evaluated whenever
				// it flips.
				BaseCommand.InvalidateCanExecuteChanged();
			}
		}

		#endregion

		#region Resource Selection

		public bool ShowResourceSelection
		{
			get => _showResourceSelection;
			private set
			{
				if (_showResourceSelection == value) return;
				_showResourceSelection = value;
				NotifyPropertyChanged(nameof(ShowResourceSelection));
			}
		}

		// All possible resources
		private async Task InitializeResourcesAsync()
		{
			try
			{
				ErrorInfo.Reset();
				// The list is rebuilt from scratch. The "All" entry is added first, so it always
				// sits at the top of the picker.
				InnerResourceList.Clear();
				IsLoadingData = true;

				// Adding the AllStoreResource singleton (Id = -1)
				InnerResourceList.Add(AllStoreResource.Default);

				// Adding all available resources
				foreach (IStoreResource res in await MobileClientService.GetStoreResourceListAsync())
				{
					InnerResourceList.Add(res);
				}

				// Cleared before selecting a resource, because the SelectedResource setter starts
				// a transport load that sets this flag again itself.
				IsLoadingData = false;

				// Recovering last selected resource (or the default)
				int? selResourceId = AppSettings.TransportList_SelectedResourceId;

				// Both a missing stored id and an id no longer in the list fall back to "All". For
				// example, a stored 7 with list ids -1, 3 and 5 selects "All".
				if (!selResourceId.HasValue)
					SelectedResource = AllStoreResource.Default;
				else
				{
					// If several resources share the id, the first one in service order wins.
					IStoreResource selStoreResource = InnerResourceList.FirstOrDefault(s => s.Id == selResourceId.Value);
					SelectedResource = selStoreResource ?? AllStoreResource.Default;
				}
			}
			catch (Exception exc)
			{
				// If loading fails, SelectedResource is left unchanged, so no transport load is
				// triggered from here.
				ErrorInfo.Set(() => Resources.TransportListErrorLoading, exc);
				IsLoadingData = false;
			}
		}

		public IStoreResource SelectedResource
		{
			get => _selectedResource;
			set
			{
				// Reselecting the same instance does not reload the list. Comparison is by
				// reference, which works for the single "All" instance.
				if (_selectedResource == value) return;
				_selectedResource = value;

				// Selecting "All" stores null, the same as having no stored choice. A null
				// selection leaves the stored setting untouched.
				if (_selectedResource != null)
					AppSettings.TransportList_SelectedResourceId = (_selectedResource.Id >= 0 ? _selectedResource.Id : (int?)null);

				NotifyPropertyChanged(nameof(SelectedResource));

				// The call is not awaited, so the setter returns while the load is still running.
				InitializeTransportListAsync(_selectedResource);     // (Result = Initializes InnerTransports.)
			}
		}

		/// <summary>
		/// Maps a resource to the filter id the same way OnAppearing and RefreshAsync do, then
		/// awaits the id-based loader.
		/// </summary>
		private async void InitializeTransportListAsync(IStoreResource selectedResource)
		{
			int? resourceId = (selectedResource?.Id >= 0 ? selectedResource.Id : (int?)null);
			await InitializeTransportListAsync(resourceId);     // Initializes InnerTransports.
		}

		public ReadOnlyObservableCollection<IStoreResource> ResourceList { get; }

		private ObservableCollection<IStoreResource> InnerResourceList { get; } = new ObservableCollection<IStoreResource>();

		// Singleton Pattern
		private class AllStoreResource : IStoreResource
		{
			/// <summary>
			/// The private constructor means Default is the only instance, so reference checks
			/// against it are reliable.
			/// </summary>
			public static readonly IStoreResource Default = new AllStoreResource();

			private AllStoreResource()
			{
				// Any negative Id is turned into a null filter by the callers, and -1 is never
				// stored as the selected resource.
				Id = -1;
				Key = Resources.ResourceFilterAll;
				Description = Key;
			}

			public int Id { get; }

			public string Key { get; }

			public string Description { get; }

			/// <summary>
			/// Never assigned, so it stays null.
			/// </summary>
			public string IdentificationNumber { get; }
		}

		#endregion

		#region Transport List

		private async Task InitializeTransportListAsync(int? resource_id)
		{
			try
			{
				int loadVersion = ++_transportLoadVersion;
				ErrorInfo.Reset();
				// The list is emptied before the service call, so the view shows no items while
				// loading.
				InnerTransports.Clear();
				IsLoadingData = true;

				var transports = await MobileClientService.GetTransportListAsync(resource_id);
				// A newer load has started meanwhile; only its result is shown.
				if (loadVersion != _transportLoadVersion) return;

				foreach (var trans in transports)
				{
					InnerTransports.Add(trans);
				}

				// Reached only by a non-stale, successful load, which makes this the point where
				// resource mode becomes initialized.
				_isInitialized = true;
			}
			catch (Exception exc)
			{
				ErrorInfo.Set(() => Resources.TransportListErrorLoading, exc);
			}
			finally
			{
				IsLoadingData = false;
				// Cleared on every exit path, including errors and stale returns.
				IsRefreshing = false;
			}
		}

		private async Task InitializeByDeliveryUnitAsync()
		{
			try
			{
				int loadVersion = ++_transportLoadVersion;
				ErrorInfo.Reset();
				// Uses the same version counter as the resource loader, so a delivery-unit load
				// and a resource load also supersede each other.
				InnerTransports.Clear();
				IsLoadingData = true;

				var transports = await MobileClientService.GetTransportListByDeliveryUnitAsync(DeliveryUnit);
				// A newer load has started meanwhile; only its result is shown.
				if (loadVersion != _transportLoadVersion) return;

				foreach (var trans in transports)
				{
					InnerTransports.Add(trans);
				}
			}
			catch (Exception exc)
			{
				ErrorInfo.Set(() => Resources.TransportListErrorLoading, exc);
			}
			finally
			{
				IsLoadingData = false;
				IsRefreshing = false;
			}
		}

		public ReadOnlyObservableCollection<IStoreCommissTransportDetail> Transports { get; }

		private ObservableCollection<IStoreCommissTransportDetail> InnerTransports { get; } = new ObservableCollection<IStoreCommissTransportDetail>();

		#endregion

		#region ViewCell command

		public void CommandOnItemTap(IStoreCommissTransportDetail transport)
		{
			// A tap starts the accept command only when it is allowed; the returned task is not
			// awaited.
			if (CanAcceptTransport(transport))
				AcceptTransportCommand.ExecuteAsync(transport);
		}

		#endregion

		#region RefreshCommand

		public IAsyncCommand RefreshCommand { get; }

		/// <summary>
		/// Blocks a refresh while any load is running. IsLoadingData invalidates command states
		/// when it changes.
		/// </summary>
		private bool CanRefresh => !IsLoadingData;

		private async Task RefreshAsync()
		{
			if (DeliveryUnit != null)
				await InitializeByDeliveryUnitAsync(); // Initializes InnerTransports.
			else
			{
				int? resourceId = (SelectedResource?.Id >= 0 ? SelectedResource.Id : (int?)null);
				await InitializeTransportListAsync(resourceId); // Initializes InnerTransports.
			}
		}

		#endregion

		#region AcceptTransportsCommand

		public IAsyncCommand AcceptTransportCommand { get; }

		/// <summary>
		/// Allowed only for an item not already waiting on the service whose relevant state
		/// IsLessInProgress. When IsTransportValid is false, the store commission's state is
		/// checked instead.
		/// </summary>
		private bool CanAcceptTransport(IStoreCommissTransportDetail transport)
			=> (transport != null && transport.OperationState != OperationState.WaitingForResponse &&
				(transport.IsTransportValid ? transport.Transport.State.IsLessInProgress :
											  transport.StoreCommiss.State.IsLessInProgress));

		private async Task AcceptTransportAsync(IStoreCommissTransportDetail transport)
		{
			try
			{
				ErrorInfo.Reset();
				// Marking the item as waiting and invalidating commands disables both commands for
				// this item until the call ends.
				transport.OperationState = OperationState.WaitingForResponse;
				BaseCommand.InvalidateCanExecuteChanged();

				// The same branch as in CanAcceptTransport decides whether the transport or the
				// store commission is accepted.
				if (transport.IsTransportValid)
					await MobileClientService.AcceptTransportAsync(transport.Transport);
				else
					await MobileClientService.AcceptStoreCommissAsync(transport.StoreCommiss);

				// The accepted page opens only after the service call succeeds; if navigation
				// throws, the item is marked Error even though the accept went through.
				await ParentPage.Navigation.PushAsync(new AcceptedTransportPage(transport));
				transport.OperationState = OperationState.Done;
			}
			catch (Exception exc)
			{
				ErrorInfo.Set(() => Resources.TransportListErrorHandleTransport, exc);
				transport.OperationState = OperationState.Error;
			}
			finally
			{
				BaseCommand.InvalidateCanExecuteChanged();
			}
		}

		#endregion

		#region SetTransportDoneCommand

		public IAsyncCommand SetTransportDoneCommand { get; }

		/// <summary>
		/// Like CanAcceptTransport, but checks IsLessDone, so an item that is already in progress
		/// can still be set done.
		/// </summary>
		private bool CanSetTransportDone(IStoreCommissTransportDetail transport)
			=> (transport != null && transport.OperationState != OperationState.WaitingForResponse &&
				(transport.IsTransportValid ? transport.Transport.State.IsLessDone :
											  transport.StoreCommiss.State.IsLessDone));

		private async Task SetTransportDoneAsync(IStoreCommissTransportDetail transport)
		{
			try
			{
				ErrorInfo.Reset();
				transport.OperationState = OperationState.WaitingForResponse;
				BaseCommand.InvalidateCanExecuteChanged();

				if (transport.IsTransportValid)
					await MobileClientService.SetTransportDoneAsync(transport.Transport);
				else
					await MobileClientService.SetStoreCommissDoneAsync(transport.StoreCommiss);

				// Unlike accepting, finishing an item opens no page; the item is only marked Done.
				transport.OperationState = OperationState.Done;
			}
			catch (Exception exc)
			{
				ErrorInfo.Set(() => Resources.TransportListErrorHandleTransport, exc);
				transport.OperationState = OperationState.Error;
			}
			finally
			{
				BaseCommand.InvalidateCanExecuteChanged();
			}
		}

		#endregion

		#region Handle Changes inside StoreCommiss

		private void MobileClientService_StoreCommissAddedOrChanged(int storeCommiss_Id, bool isAdded)
		{
		}

		private void MobileClientService_StoreCommissDeleted(int storeCommiss_Id)
		{
			// The collection is changed on the main thread, where the bound view reads it.
			Device.BeginInvokeOnMainThread(() =>
			{
				try
				{
					// Events that arrive before the first load is kept are ignored, since the list
					// would not yet reflect the server.
					if (!_isInitialized) return;

					// The type pattern skips items whose StoreCommiss is null and matches on the
					// store commission's Id.
					IStoreCommissTransportDetail trans = InnerTransports.FirstOrDefault(
						t => t.StoreCommiss is IStoreCommiss sc && sc.Id == storeCommiss_Id);
					if (trans == null) return;

					// Although it is possible, leave the OperationState untouched!
					InnerTransports.Remove(trans);
				}
				catch (Exception exc)
				{
					ErrorInfo.Set(() => Resources.StoreCommissErrorUpdate, exc);
				}
			});
		}

		private void MobileClientService_StoreCommissStateChanged(int storeCommiss_Id, int newState)
		{
			Device.BeginInvokeOnMainThread(() =>
			{
				try
				{
					if (!_isInitialized) return;

					IStoreCommissTransportDetail trans = InnerTransports.FirstOrDefault(
						t => t.StoreCommiss is IStoreCommiss sc && sc.Id == storeCommiss_Id);
					if (trans == null) return;

					// Although it is possible, leave the OperationState untouched!
					trans.StoreCommiss.State.OriginalValue = newState;

					BaseCommand.InvalidateCanExecuteChanged();
				}
				catch (Exception exc)
				{
					ErrorInfo.Set(() => Resources.StoreCommissErrorUpdate, exc);
				}
			});
		}

		#endregion

		#region Handle Changes inside Transports

		private void MobileClientService_AddedOrChanged(int transport_Id, bool isAdded)
		{
		}

		private void MobileClientService_Deleted(int transport_Id)
		{
			// The same main-thread rule applies here as for store commission events.
			Device.BeginInvokeOnMainThread(() =>
			{
				try
				{
					if (!_isInitialized) return;

					// Matches on the transport's Id, skipping items whose Transport is null.
					IStoreCommissTransportDetail trans = InnerTransports.FirstOrDefault(
						t => t.Transport is ITransport tr && tr.Id == transport_Id);
					if (trans == null) return;

					// Although it is possible, leave the OperationState untouched!
					trans.ResetTransport();
				}
				catch (Exception exc)
				{
					ErrorInfo.Set(() => Resources.TransportErrorUpdate, exc);
				}
			});
		}

		private void MobileClientService_TransportStateChanged(int transport_Id, int newState)
		{
			Device.BeginInvokeOnMainThread(() =>
			{
				try
				{
					if (!_isInitialized) return;

					IStoreCommissTransportDetail trans = InnerTransports.FirstOrDefault(
						t => t.Transport is ITransport tr && tr.Id == transport_Id);
					if (trans == null) return;

					// Although it is possible, leave the OperationState untouched!
					trans.Transport.State.OriginalValue = newState;

					BaseCommand.InvalidateCanExecuteChanged();
				}
				catch (Exception exc)
				{
					ErrorInfo.Set(() => Resources.TransportErrorUpdate, exc);
				}
			});
		}

		#endregion
	}
}
