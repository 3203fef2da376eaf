/*
 * Drives the main menu: it builds one command button per function (rebook, rebook keeping the
 * carrier, store overview, three delivery unit lists, transports, position check, article quality
 * check, store-in) and lists those whose visibility flag is set. Each button's enabled state comes
 * from a private flag that RefreshAsync fills from MobileClientService. That refresh runs every
 * time the page appears. Page opening goes through ParentPage.Navigation, which Initialize sets,
 * and scanned codes enter through ScancodeInputDone, which asks the service which page to open.
 * Failures are caught and stored in ErrorInfo instead of propagating.
 */
using lanbeVia.Common;
using lanbeVia.Properties;
using lanbeVia.Rebook;
using lanbeVia.Settings;
using lanbeVia.StorePosition;
using lanbeVia.Transport;
using BRATEDOR.Barcode.Definitions;
using BRATEDOR.Common.UI.Tools;
using BRATEDOR.Common.UI.Tools.Commands;
using BRATEDOR.Stockyard.Common.Enum;
using BRATEDOR.Stockyard.Common.Data;
using System;
using System.Linq;
using System.Collections.Generic;
using System.Diagnostics;
using System.Collections.ObjectModel;
using System.Threading.Tasks;

namespace lanbeVia
{
	/// <summary>
	/// Base class SessionViewModel supplies MobileClientService, LayoutType, NotifyPropertyChanged
	/// and the culture and layout hooks overridden here.
	/// </summary>
	public class MainPageViewModel : SessionViewModel
	{
		public MainPageViewModel()
		{
			// Property initializers run before the constructor body, so ErrorInfo already exists
			// when Init is called here.
			ErrorInfo.Init(ShowErrorDetailsCommand);

			// Buttons wraps InnerButtons, so the view sees every Clear and Add done on
			// InnerButtons but cannot change the list itself.
			Buttons = new ReadOnlyObservableCollection<CommandButtonData>(InnerButtons);

			// Each can-execute delegate reads a private flag that is false until RefreshAsync sets
			// it, so every function button starts disabled.
			RefreshCommand = new RelayAsyncCommand(async _ => await RefreshAsync(), _ => CanRefresh);
			// Auto defers the choice between the two rebook pages to the setting read at click
			// time.
			OpenRebookCommand = new RelayAsyncCommand(async _ => await OpenRebookAsync(OpenRebookType.Auto), _ => CanOpenRebook);
			OpenRebookKeepCarrierCommand = new RelayAsyncCommand(async _ => await OpenRebookKeepCarrierAsync(OpenRebookType.Auto), _ => CanOpenRebookKeepCarrier);
			OpenCheckPositionCommand = new RelayAsyncCommand(async _ => await OpenCheckPositionAsync(), _ => CanOpenCheckPosition);
			OpenStorePosListCommand = new RelayAsyncCommand(async _ => await OpenStorePosListAsync(), _ => CanOpenStorePosList);
			OpenDeliveryUnitListForCheckCommand = new RelayAsyncCommand(async _ => await OpenDeliveryUnitListForCheckAsync(), _ => CanOpenDeliveryUnitListForCheck);
			OpenDeliveryUnitListForViewCommand = new RelayAsyncCommand(async _ => await OpenDeliveryUnitListForViewAsync(), _ => CanOpenDeliveryUnitListForView);
			OpenDeliveryUnitListForTransportsCommand = new RelayAsyncCommand(async _ => await OpenDeliveryUnitListForTransportsAsync(), _ => CanOpenDeliveryUnitListForTransports);
			OpenTransportListCommand = new RelayAsyncCommand(async _ => await OpenTransportListAsync(), _ => CanOpenTransportList);
			OpenArticleQualityCheckCommand = new RelayAsyncCommand(async _ => await OpenArticleQualityCheckAsync(), _ => CanOpenArticleQualityCheck);
			OpenStoreInCommand = new RelayAsyncCommand(async _ => await OpenStoreInAsync(), _ => CanOpenStoreIn);

			// Synchronous initial visibility lets the constructor filter buttons before any server
			// call; RefreshAsync later replaces it.
			_functionsVisibility = MobileClientService.GetInitialFunctionsVisibility();

			// Title, visibility and layout are passed as lambdas, so later culture changes, a
			// replaced FunctionsVisibility object or a new LayoutType are read when the button
			// re-evaluates. The order of these Add calls is the display order.
			AllButtons.Add(new CommandButtonData(() => Resources.RebookTitle, OpenRebookCommand, () => FunctionsVisibility.Rebook, () => LayoutType));
			AllButtons.Add(new CommandButtonData(() => Resources.RebookKeepCarrierTitle, OpenRebookKeepCarrierCommand, () => FunctionsVisibility.RebookKeepCarrier, () => LayoutType));
			AllButtons.Add(new CommandButtonData(() => Resources.StorePosListTitle, OpenStorePosListCommand, () => FunctionsVisibility.StoreOverview, () => LayoutType));
			AllButtons.Add(new CommandButtonData(() => Resources.DeliveryUnitListForCheckTitle, OpenDeliveryUnitListForCheckCommand, () => FunctionsVisibility.CheckDeliveryUnits, () => LayoutType));
			AllButtons.Add(new CommandButtonData(() => Resources.DeliveryUnitListForViewTitle, OpenDeliveryUnitListForViewCommand, () => FunctionsVisibility.ViewDeliveryUnits, () => LayoutType));
			AllButtons.Add(new CommandButtonData(() => Resources.DeliveryUnitListForTransportTitle, OpenDeliveryUnitListForTransportsCommand, () => FunctionsVisibility.DeliveryUnitsTransports, () => LayoutType));
			AllButtons.Add(new CommandButtonData(() => Resources.TransportListTitle, OpenTransportListCommand, () => FunctionsVisibility.Transports, () => LayoutType));
			AllButtons.Add(new CommandButtonData(() => Resources.CheckPositionTitle, OpenCheckPositionCommand, () => FunctionsVisibility.CheckPosition, () => LayoutType));
			AllButtons.Add(new CommandButtonData(() => Resources.ArticleQualityCheckTitle, OpenArticleQualityCheckCommand, () => FunctionsVisibility.ArticleQualityCheck, () => LayoutType));
            AllButtons.Add(new CommandButtonData(() => Resources.StoreInTitle, OpenStoreInCommand, () => FunctionsVisibility.StoreIn, () => LayoutType));
            // Only buttons whose IsVisible is true are copied; RefreshAsync repeats the same
            // filter after reloading visibility.
            foreach (CommandButtonData button in AllButtons.Where(b => b.IsVisible))
			{
				InnerButtons.Add(button);
			}
		}


		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private bool _isLoadingData;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private IFunctionsVisibility _functionsVisibility;

		/// <summary>
		/// AllButtons keeps every button regardless of visibility; InnerButtons holds the currently
		/// visible subset in the same order.
		/// </summary>
		private ObservableCollection<CommandButtonData> AllButtons { get; } = new ObservableCollection<CommandButtonData>();
		private ObservableCollection<CommandButtonData> InnerButtons { get; } = new ObservableCollection<CommandButtonData>();
		public ReadOnlyObservableCollection<CommandButtonData> Buttons { get; }

		public override ErrorSituationInfo ErrorInfo { get; } = new ErrorSituationInfo();

		/// <summary>
		/// ParentPage is assigned before base.Initialize, so it is already set for anything the
		/// base call triggers.
		/// </summary>
		public void Initialize(IMainViewModelPage parentPage)
		{
			ParentPage = parentPage;
			base.Initialize(parentPage);
		}
		public IMainViewModelPage ParentPage { get; private set; }

		protected override bool IsSessionValidationOnStart => false;

		/// <summary>
		/// Refreshing on every appearance re-queries capabilities and visibility after returning
		/// from any page pushed below.
		/// </summary>
		protected override async void OnAppearing()
		{
			base.OnAppearing();

			await RefreshCommand.ExecuteAsync();
		}

		protected override void ResourceCultureChanged()
		{
			base.ResourceCultureChanged();
			// Forwards the culture change to each button currently in Buttons.
			foreach (CommandButtonData button in Buttons)
			{
				button.ResourceCultureChanged();
			}
		}
		protected override void OnLayoutTypeChanged()
		{
			base.OnLayoutTypeChanged();
			foreach (CommandButtonData button in Buttons)
			{
				button.LayoutTypeChanged();
			}
		}

		public bool IsLoadingData
		{
			get => _isLoadingData;
			// Besides notifying the view, BaseCommand.InvalidateCanExecuteChanged makes command
			// states re-evaluate, which is how CanRefresh and the CanOpen flags reach the UI.
			private set
			{
				if (_isLoadingData == value) return;
				_isLoadingData = value;
				NotifyPropertyChanged(nameof(IsLoadingData));
				BaseCommand.InvalidateCanExecuteChanged();
			}
		}

		public IFunctionsVisibility FunctionsVisibility
		{
			get => _functionsVisibility;
			private set
			{
				// Interface references are compared by identity, so every new object from the
				// service raises the notification even if its contents are equal.
				if (_functionsVisibility == value) return;
				_functionsVisibility = value;
				NotifyPropertyChanged(nameof(FunctionsVisibility));
			}
		}

		public IAsyncCommand RefreshCommand { get; }
		private bool CanRefresh => !IsLoadingData;
		private async Task RefreshAsync()
		{
			// Returns at once if a refresh is already running, even when called without going
			// through CanRefresh.
			if (IsLoadingData) return;
			ErrorInfo.Reset();
			try
			{
				// All flags are cleared before any server call, so a failure part-way leaves later
				// functions disabled. Example: if IsDeliveryUnitPossibleAsync throws, the rebook,
				// keep-carrier, check-position and store list flags keep their new values while
				// the rest stay false.
				CanOpenRebook = false;
				CanOpenRebookKeepCarrier = false;
				CanOpenCheckPosition = false;
				CanOpenStorePosList = false;
				CanOpenDeliveryUnitListForCheck = false;
				CanOpenDeliveryUnitListForView = false;
				CanOpenDeliveryUnitListForTransports = false;
				CanOpenTransportList = false;
				CanOpenArticleQualityCheck = false;
                CanOpenStoreIn = false;

                // Set after the flags are cleared so the command invalidation raised by this
                // setter already sees them as false.
                IsLoadingData = true;

				// Awaited without using any result; an exception from the connection check ends
				// the refresh in the catch with the ServerDisconnected message.
				await MobileClientService.IsConnectionValigAsync(true);

				CanOpenRebook = await MobileClientService.IsRebookPossibleAsync();
				CanOpenRebookKeepCarrier = await MobileClientService.IsRebookKeepCarrierPossibleAsync();
				CanOpenCheckPosition = await MobileClientService.IsCheckPositionPossibleAsync();
				CanOpenStorePosList = await MobileClientService.IsStorePositionListPossibleAsync();
				CanOpenDeliveryUnitListForCheck = await MobileClientService.IsDeliveryUnitPossibleAsync();
				CanOpenDeliveryUnitListForView = await MobileClientService.IsDeliveryUnitPossibleAsync();
				// The && short-circuits: the transport check is only queried when delivery units
				// are possible, and both must be true.
				CanOpenDeliveryUnitListForTransports = await MobileClientService.IsDeliveryUnitPossibleAsync() && await MobileClientService.IsTransportListPossibleAsync();
				CanOpenTransportList = await MobileClientService.IsTransportListPossibleAsync();
				CanOpenArticleQualityCheck = await MobileClientService.IsArticleQualityCheckPossibleAsync();
                CanOpenStoreIn = await MobileClientService.IsStoreInPossibleAsync();
                // Visibility is reloaded last; if anything above throws, the previous
                // FunctionsVisibility and button list stay in place.
                FunctionsVisibility = await MobileClientService.GetFunctionsVisibilityAsync();
                
				// Rebuilt from AllButtons rather than edited in place, which keeps the original
				// order for whichever buttons are now visible.
				InnerButtons.Clear();
				foreach (CommandButtonData button in AllButtons.Where(b => b.IsVisible))
				{
					InnerButtons.Add(button);
				}
			}
			catch (Exception ex)
			{
				ErrorInfo.Set(() => Resources.ServerDisconnected, ex);
			}
			finally
			{
				// Clearing the flag in finally re-enables RefreshCommand and triggers
				// re-evaluation of every command, including after an error.
				IsLoadingData = false;
			}
		}

		public IAsyncCommand OpenRebookCommand { get; }
		/// <summary>
		/// The CanOpen flags raise no change notification of their own; the UI picks up new values
		/// only through the invalidation in the IsLoadingData setter.
		/// </summary>
		private bool CanOpenRebook { get; set; }

		private enum OpenRebookType
		{
			Auto,
			Rebook,
			RebookByPositions
		}
		private async Task OpenRebookAsync(OpenRebookType dialogType, ElectronicId.Type? type = null, string scancode = null)
		{
			try
			{
				ErrorInfo.Reset();
				// Auto is resolved from AppSettings.Rebook_ByPositionsEnabled on each call;
				// ScancodeInputDone passes an explicit type, so scans bypass the setting. An
				// unexpected value throws NotImplementedException, which the catch turns into the
				// MainErrorOpeningRebook message.
				if (dialogType == OpenRebookType.Auto) dialogType = AppSettings.Rebook_ByPositionsEnabled ? OpenRebookType.RebookByPositions : OpenRebookType.Rebook;
				switch (dialogType)
				{
					case OpenRebookType.Rebook:
						await ParentPage.Navigation.PushAsync(new RebookPage(type, scancode));
						break;
					case OpenRebookType.RebookByPositions:
						await ParentPage.Navigation.PushAsync(new RebookByPositionsPage(type, scancode));
						break;
					default:
						throw new NotImplementedException();
				}
			}
			catch (Exception ex)
			{
				ErrorInfo.Set(() => Resources.MainErrorOpeningRebook, ex);
			}
		}

		public IAsyncCommand OpenRebookKeepCarrierCommand { get; }
		private bool CanOpenRebookKeepCarrier { get; set; }
		/// <summary>
		/// Same selection as OpenRebookAsync, but passes true as an extra constructor argument to
		/// both rebook pages; errors use the same message.
		/// </summary>
		private async Task OpenRebookKeepCarrierAsync(OpenRebookType dialogType, ElectronicId.Type? type = null, string scancode = null)
		{
			try
			{
				ErrorInfo.Reset();
				if (dialogType == OpenRebookType.Auto) dialogType = AppSettings.Rebook_ByPositionsEnabled ? OpenRebookType.RebookByPositions : OpenRebookType.Rebook;
				switch (dialogType)
				{
					case OpenRebookType.Rebook:
						await ParentPage.Navigation.PushAsync(new RebookPage(type, scancode, true));
						break;
                    case OpenRebookType.RebookByPositions:
						await ParentPage.Navigation.PushAsync(new RebookByPositionsPage(type, scancode, true));
						break;
					default:
						throw new NotImplementedException();
				}
			}
			catch (Exception ex)
			{
				ErrorInfo.Set(() => Resources.MainErrorOpeningRebook, ex);
			}
		}

		public IAsyncCommand OpenCheckPositionCommand { get; }
		private bool CanOpenCheckPosition { get; set; }
		/// <summary>
		/// The command calls this without arguments, so the page receives null type and scancode.
		/// </summary>
		private async Task OpenCheckPositionAsync(ElectronicId.Type? type = null, string scancode = null)
		{
			try
			{
				ErrorInfo.Reset();

				await ParentPage.Navigation.PushAsync(new CheckPositionPage(type, scancode));
			}
			catch (Exception ex)
			{
				ErrorInfo.Set(() => Resources.MainErrorOpeningCheckPosition, ex);
			}
		}

		public IAsyncCommand OpenStorePosListCommand { get; }
		private bool CanOpenStorePosList { get; set; }
		private async Task OpenStorePosListAsync()
		{
			try
			{
				ErrorInfo.Reset();

				// StorePosListPage serves three menu entries, told apart by StorePosListViewType:
				// View here, ArticleQualityCheck and StoreIn below.
				await ParentPage.Navigation.PushAsync(new StorePosListPage(StorePosListViewType.View, null));
			}
			catch (Exception ex)
			{
				ErrorInfo.Set(() => Resources.MainErrorOpeningStorePosList, ex);
			}
		}

		public IAsyncCommand OpenDeliveryUnitListForCheckCommand { get; }
		private bool CanOpenDeliveryUnitListForCheck { get; set; }
		private async Task OpenDeliveryUnitListForCheckAsync()
		{
			try
			{
				ErrorInfo.Reset();

				// The three delivery unit list commands push the same page type with different
				// DeliveryUnitListViewType values and share one error message.
				await ParentPage.Navigation.PushAsync(new DeliveryUnit.DeliveryUnitListPage(DeliveryUnitListViewType.Check));
			}
			catch (Exception ex)
			{
				ErrorInfo.Set(() => Resources.MainErrorOpeningDeliveryUnitList, ex);
			}
		}

		public IAsyncCommand OpenDeliveryUnitListForViewCommand { get; }
		private bool CanOpenDeliveryUnitListForView { get; set; }
		private async Task OpenDeliveryUnitListForViewAsync()
		{
			try
			{
				ErrorInfo.Reset();

				await ParentPage.Navigation.PushAsync(new DeliveryUnit.DeliveryUnitListPage(DeliveryUnitListViewType.View));
			}
			catch (Exception ex)
			{
				ErrorInfo.Set(() => Resources.MainErrorOpeningDeliveryUnitList, ex);
			}
		}

		public IAsyncCommand OpenDeliveryUnitListForTransportsCommand { get; }
		private bool CanOpenDeliveryUnitListForTransports { get; set; }
		private async Task OpenDeliveryUnitListForTransportsAsync()
		{
			try
			{
				ErrorInfo.Reset();

				await ParentPage.Navigation.PushAsync(new DeliveryUnit.DeliveryUnitListPage(DeliveryUnitListViewType.Transports));
			}
			catch (Exception ex)
			{
				ErrorInfo.Set(() => Resources.MainErrorOpeningDeliveryUnitList, ex);
			}
		}

		public IAsyncCommand OpenTransportListCommand { get; }
		private bool CanOpenTransportList { get; set; }
		private async Task OpenTransportListAsync()
		{
			try
			{
				ErrorInfo.Reset();

				await ParentPage.Navigation.PushAsync(new TransportListPage());
			}
			catch (Exception ex)
			{
				ErrorInfo.Set(() => Resources.MainErrorOpeningTransportList, ex);
			}
		}

		public IAsyncCommand OpenArticleQualityCheckCommand { get; }
		private bool CanOpenArticleQualityCheck { get; set; }
		private async Task OpenArticleQualityCheckAsync()
		{
			try
			{
				ErrorInfo.Reset();

				await ParentPage.Navigation.PushAsync(new StorePosListPage(StorePosListViewType.ArticleQualityCheck, null));
			}
			catch (Exception ex)
			{
				ErrorInfo.Set(() => Resources.MainErrorOpeningArticleQualityCheck, ex);
			}
		}

        public IAsyncCommand OpenStoreInCommand { get; }

        private bool CanOpenStoreIn { get; set; }

        private async Task OpenStoreInAsync()
        {
            try
            {
                ErrorInfo.Reset();

                await ParentPage.Navigation.PushAsync(new StorePosListPage(StorePosListViewType.StoreIn, null));
            }
            catch (Exception ex)
            {
                ErrorInfo.Set(() => Resources.MainErrorOpeningStoreIn, ex);
            }
        }

		protected override bool AllowChangeServerTypeInSettings => true;

		public IEnumerable<ElectronicId.Type> GetValidMainElectronicIdTypes()
		{
			// Returns the service's list unchanged.
			return MobileClientService.GetValidMainElectronicIds();
		}
		/// <summary>
		/// Invalid scans are ignored and the scan input is left as is. The service maps type and
		/// scancode to an action.
		/// </summary>
		public async void ScancodeInputDone(bool isValid, ElectronicId.Type type, string scancode)
		{
			if (!isValid) return;
			MainActionByElectronicId mainAction = MobileClientService.GetMainActionByElectronicId(type, scancode);
			switch (mainAction)
			{
				case MainActionByElectronicId.OpenRebook:
					// OpenRebookAsync catches its own exceptions, so ResetScanInput runs in both
					// rebook cases even when opening the page failed.
					await OpenRebookAsync(OpenRebookType.Rebook, type, scancode);
					ParentPage.ResetScanInput();
					break;
				case MainActionByElectronicId.OpenRebookByPositions:
					await OpenRebookAsync(OpenRebookType.RebookByPositions, type, scancode);
					ParentPage.ResetScanInput();
					break;
				case MainActionByElectronicId.ShowDeliveryUnitDetails:
					try
					{
						ErrorInfo.Reset();
						await ParentPage.Navigation.PushAsync(new DeliveryUnit.DeliveryUnitDetailsPage(scancode));
                        // Reset only after a successful push; on failure the scanned value stays
                        // in the input alongside the error.
                        ParentPage.ResetScanInput();
                    }
					catch (Exception ex)
					{
						ErrorInfo.Set(() => Resources.DeliveryUnitListErrorOpeningDetails, ex);
					}
					break;
				case MainActionByElectronicId.OpenDeliveryUnitCheck:
					try
					{
						ErrorInfo.Reset();
						await ParentPage.Navigation.PushAsync(new DeliveryUnit.DeliveryUnitCheckPage(scancode));
                        ParentPage.ResetScanInput();
                    }
					catch (Exception ex)
					{
						ErrorInfo.Set(() => Resources.DeliveryUnitListErrorOpeningCheck, ex);
					}
					break;
                case MainActionByElectronicId.OpenDeliveryUnitTransports:
                    try
					{
						ErrorInfo.Reset();

						// The delivery unit is looked up first so TransportListPage receives the
						// object rather than the scancode.
						IDeliveryUnit deliveryUnit = await MobileClientService.GetDeliveryUnitAsync(scancode);
                        if (deliveryUnit == null)
                        {
                            ErrorInfo.Set(() => Resources.DeliveryUnitNotFound);
                            // This break leaves the switch at once, skipping the push and
                            // ResetScanInput, so the scan input is kept next to the not-found
                            // message.
                            break;
                        }

						await ParentPage.Navigation.PushAsync(new TransportListPage(deliveryUnit));
                        ParentPage.ResetScanInput();
                    }
					catch (Exception ex)
					{
						ErrorInfo.Set(() => Resources.DeliveryUnitListErrorOpeningTransports, ex);
					}
					break;
				// Any other action value, including ones without a case here, only sets the
				// no-action message and keeps the scan input.
				default:
					ErrorInfo.Set(() => Resources.MainErrorNoAction);
					break;
			}
		}
	}
}
