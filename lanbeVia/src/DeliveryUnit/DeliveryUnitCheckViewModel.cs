/*
 * Drives the check of a delivery unit's items against scans and commands, then marks the whole
 * unit checked, optionally with a trailer number. One of the two Initialize overloads sets the
 * page and the unit, validates the session and loads the items through
 * InitializeDeliveryUnitItemsAsync. OnAppearing reloads them and subscribes to item state changes
 * from MobileClientService, and OnDisappearing unsubscribes. Item operations, the loaded list,
 * IsLoadingData and the capability flags all feed the commands' can-execute checks, so each change
 * to them is followed by BaseCommand.InvalidateCanExecuteChanged.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;

using Xamarin.Forms;

using BRATEDOR.Barcode.Definitions;
using BRATEDOR.Common.UI.Tools;
using BRATEDOR.Common.UI.Tools.Commands;
using BRATEDOR.Stockyard.Common.Data;
using BRATEDOR.Common.Globalization.Units;
using BRATEDOR.Stockyard.Common.Enum;

using lanbeVia.Article;
using lanbeVia.Common;
using lanbeVia.Settings;

using R = lanbeVia.Properties.Resources;

namespace lanbeVia.DeliveryUnit
{
   public class DeliveryUnitCheckViewModel : SessionViewModel
   {
      #region Error Information Members

      /// <summary>
      /// ErrorInfo takes loading, scan, item and store-in errors, while SetDUCheckedErrorInfo only
      /// takes errors from marking the whole unit checked, so the two are reported separately.
      /// </summary>
      public override ErrorSituationInfo ErrorInfo { get; } = new ErrorSituationInfo();
      public ErrorSituationInfo SetDUCheckedErrorInfo { get; } = new ErrorSituationInfo();

      #endregion

      #region C'tor and page Members

      /// <summary>
      /// Gates the reload in OnAppearing. The first overload sets it only on success; the second
      /// sets it in its finally block.
      /// </summary>
      private bool _isInitialized = false;
      /// <summary>
      /// Only set by the electronic-id overload, and only read by PageTitle while no unit is
      /// loaded.
      /// </summary>
      private string _electronicId;

      public DeliveryUnitCheckViewModel()
      {
         // The view sees the inner collection through this read-only wrapper, so every Clear and
         // Add on InnerDeliveryUnitItems shows up in the view.
         DeliveryUnitItems = new ReadOnlyObservableCollection<IDeliveryUnitItem>(InnerDeliveryUnitItems);

         // Snapshot compared in OnAppearing, to notify the view only when the setting changed
         // while the page was away.
         _lastLengthValueFormat = AppSettings.LengthValueFormat;

         ErrorInfo.Init(ShowErrorDetailsCommand);
         SetDUCheckedErrorInfo.Init(ShowErrorDetailsCommand);

         RefreshCommand = new RelayAsyncCommand(_ => RefreshAsync(),
                                                _ => CanRefresh,
                                                true);
         ResetDeliveryUnitItemCommand = new RelayAsyncCommand<IDeliveryUnitItem>(i => ResetDeliveryUnitItemAsync(i),
                                                                                 i => CanResetDeliveryUnitItem(i),
                                                                                 false);
         SetDeliveryUnitItemCheckedCommand = new RelayAsyncCommand<IDeliveryUnitItem>(i => SetDeliveryUnitItemCheckedAsync(i),
                                                                                      i => CanSetDeliveryUnitItemChecked(i),
                                                                                      false);
         SetDeliveryUnitCheckedCommand = new RelayAsyncCommand(_ => SetDeliveryUnitCheckedAsync(),
                                                               _ => CanSetDeliveryUnitChecked,
                                                               true);
         OpenArticleStoreInCommand = new RelayAsyncCommand<IDeliveryUnitItem>(i => OpenArticleStoreInAsync(i),
                                                                              i => CanOpenArticleStoreIn(i),
                                                                              true);
      }

      /// <summary>
      /// Loads a unit that is already known. The capability flags are queried after the items, and
      /// _isInitialized stays false if any step throws, so later appearances do not reload.
      /// </summary>
      public async void Initialize(IDeliveryUnitCheckPage parentPage, IDeliveryUnit deliveryUnit, bool recheck)
      {
         try
         {
            ParentPage = parentPage;
            DeliveryUnit = deliveryUnit;

            await InitializeWithValidationAsync(parentPage);

            await InitializeDeliveryUnitItemsAsync(recheck);

            IsSetDeliveryUnitCheckedPossible = await MobileClientService.IsDeliveryUnitSetCheckedPossibleAsync();
            // The && chain skips later service calls: if setting checked is not possible, both
            // trailer flags stay false and IsTrailerNumberInputOk is true without a call.
            IsSetDeliveryUnitTrailerNumberPossible = IsSetDeliveryUnitCheckedPossible && await MobileClientService.IsDeliveryUnitSetTrailerNumberPossibleAsync();
            IsTrailerNumberNeeded = IsSetDeliveryUnitTrailerNumberPossible && await MobileClientService.IsDeliveryUnitTrailerNumberNeededAsync();

            OpenStoreInEnable = await MobileClientService.IsStoreInPossibleAsync();

            _isInitialized = true;

            // CanSetDeliveryUnitChecked and CanOpenArticleStoreIn read the flags set just above,
            // so the commands are re-evaluated once all of them are known.
            BaseCommand.InvalidateCanExecuteChanged();
         }
         catch (Exception ex)
         {
            ErrorInfo.Set(() => R.DeliveryUnitErrorLoading, ex);
         }
      }

      /// <summary>
      /// Looks the unit up by a scanned electronic id. This overload queries no capability flags,
      /// so they keep their default of false: store-in stays disabled and no trailer number is
      /// demanded.
      /// </summary>
      public async void Initialize(IDeliveryUnitCheckPage parentPage, string electronicId)
      {
         try
         {
            ParentPage = parentPage;
            _electronicId = electronicId;

            await InitializeWithValidationAsync(parentPage);
            // The finally block still runs on this return, but DeliveryUnit stays null, so
            // OnAppearing loads nothing.
            if (!IsLoggedIn)
               return;

            ErrorInfo.Reset();
            // Cleared before the lookup so items of an earlier unit are not shown while the new
            // one is fetched.
            InnerDeliveryUnitItems.Clear();
            IsLoadingData = true;

            DeliveryUnit = await MobileClientService.GetDeliveryUnitAsync(electronicId);
            if (DeliveryUnit == null)
            {
               // On a null result the scanner is turned off and a not-found error shown.
               // DeliveryUnit stays null, which keeps CanRefresh and CanSetDeliveryUnitChecked
               // false.
               ParentPage.DeactivateScanner();
               ErrorInfo.Set(() => R.DeliveryUnitNotFound, null);

               return;
            }

            await InitializeDeliveryUnitItemsAsync();
         }
         catch (Exception ex)
         {
            ErrorInfo.Set(() => R.DeliveryUnitErrorLoading, ex);
         }
         finally
         {
            IsLoadingData = false;
            // Set in finally so later appearances reload the items even after a failed load of
            // them; without a unit OnAppearing loads nothing.
            _isInitialized = true;
         }
      }

      public IDeliveryUnitCheckPage ParentPage { get; private set; }

      /// <summary>
      /// The reload is awaited before the handler is attached, so state events raised during that
      /// reload are not handled here.
      /// </summary>
      protected override async void OnAppearing()
      {
         base.OnAppearing();

         if (_lastLengthValueFormat != AppSettings.LengthValueFormat)
         {
            NotifyPropertyChanged(nameof(LengthValueFormat));
            _lastLengthValueFormat = AppSettings.LengthValueFormat;
         }

         // Items are reloaded on every return to the page, since pages opened from here can change
         // their state; the first appearance before initialization, and a unit not found, are skipped.
         if (_isInitialized && DeliveryUnit != null)
            await InitializeDeliveryUnitItemsAsync();

         // Paired with the removal in OnDisappearing so that item state events are only applied
         // while the page is shown.
         MobileClientService.DeliveryUnitItemStateChanged += MobileClientService_DeliveryUnitItemStateChanged;
      }

      protected override void OnDisappearing()
      {
         base.OnDisappearing();

         MobileClientService.DeliveryUnitItemStateChanged -= MobileClientService_DeliveryUnitItemStateChanged;
      }

      /// <summary>
      /// The title text comes from a resource format, so a culture change must re-raise it.
      /// </summary>
      protected override void ResourceCultureChanged()
      {
         base.ResourceCultureChanged();

         NotifyPropertyChanged(nameof(PageTitle));
      }

      protected override bool IsSessionValidationOnStart => true;

      #endregion

      #region General View Members

      /// <summary>
      /// Falls back to the electronic id between question marks, e.g. "123" becomes "?123?" and a
      /// null id becomes "??".
      /// </summary>
      public string PageTitle => String.Format(R.DeliveryUnitCheckTitle, DeliveryUnit?.Key ?? ("?" + _electronicId + "?"));

      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      private IDeliveryUnit _deliveryUnit;
      /// <summary>
      /// The setter compares references and also notifies PageTitle, which is derived from the
      /// unit. The trailer number is copied only when IsTrailerNumberValid is true; otherwise
      /// TrailerNumber keeps its earlier value.
      /// </summary>
      public IDeliveryUnit DeliveryUnit
      {
         get => _deliveryUnit;
         private set
         {
            if (ReferenceEquals(_deliveryUnit, value))
               return;
            _deliveryUnit = value;
            NotifyPropertyChanged(nameof(DeliveryUnit));
            NotifyPropertyChanged(nameof(PageTitle));

            if (_deliveryUnit?.IsTrailerNumberValid == true)
               TrailerNumber = _deliveryUnit.TrailerNumber;
         }
      }

      private LengthValueFormat _lastLengthValueFormat;
      /// <summary>
      /// Always read live from the settings; _lastLengthValueFormat exists only for change
      /// detection.
      /// </summary>
      public LengthValueFormat LengthValueFormat => AppSettings.LengthValueFormat;

      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      private bool _isLoadingData = false;
      /// <summary>
      /// CanRefresh and CanSetDeliveryUnitChecked depend on this flag, so every change re-evaluates
      /// the commands.
      /// </summary>
      public bool IsLoadingData
      {
         get => _isLoadingData;
         private set
         {
            if (_isLoadingData == value)
               return;
            _isLoadingData = value;
            NotifyPropertyChanged(nameof(IsLoadingData));
            NotifyPropertyChanged(nameof(PageTitle));
            BaseCommand.InvalidateCanExecuteChanged();
         }
      }

      private ObservableCollection<IDeliveryUnitItem> InnerDeliveryUnitItems { get; } = new ObservableCollection<IDeliveryUnitItem>();
      public ReadOnlyObservableCollection<IDeliveryUnitItem> DeliveryUnitItems { get; }

      /// <summary>
      /// Shared by both Initialize overloads, OnAppearing and RefreshAsync. It replaces the whole
      /// list from the service, passing recheck through. On an exception, items added before the
      /// failure stay in the list. The finally block always clears the loading flag and
      /// IsRefreshing.
      /// </summary>
      private async Task InitializeDeliveryUnitItemsAsync(bool recheck = false)
      {
         try
         {
            ErrorInfo.Reset();
            InnerDeliveryUnitItems.Clear();
            IsLoadingData = true;

            foreach (var i in await MobileClientService.GetDeliveryUnitItemsForCheckAsync(DeliveryUnit, recheck))
            {
               // An already checked item is shown as complete, e.g. Amount 5 gives CurrentAmount
               // 5, whatever count the service returned.
               if (i.State.IsChecked)
                  i.CurrentAmount = i.Amount;
               InnerDeliveryUnitItems.Add(i);
            }
         }
         catch (Exception ex)
         {
            ErrorInfo.Set(() => R.DeliveryUnitErrorLoading, ex);
         }
         finally
         {
            IsLoadingData = false;
            IsRefreshing = false;
         }
      }

      public void CommandOnItemTap(IDeliveryUnitItem deliveryUnitItem)
      {
      }

      #endregion

      #region Check by Barcode

      public IEnumerable<ElectronicId.Type> GetValidArticleElectronicIdTypes()
         => MobileClientService.GetValidArticleElectronicIdsForDUCheck();

      /// <summary>
      /// Ignores invalid scans. A code matching an item in the list counts one more unit; otherwise
      /// an article lookup tells "article not in this unit" apart from "unknown code".
      /// </summary>
      public async void ScancodeInputDone(bool isValid, ElectronicId.Type type, string scancode)
      {
         if (!isValid)
            return;

         try
         {
            ErrorInfo.Reset();

            var foundDUItem = InnerDeliveryUnitItems.FirstOrDefault(i => i.IsElectronicIdFound(scancode));
            if (foundDUItem != null)
            {
               // Only the first matching item is counted. The increment stays in place even when
               // the amount check fails, so the error shows the over-count, e.g. Amount 2 and a
               // third scan gives 3.
               foundDUItem.CurrentAmount += 1;

               if (foundDUItem.IsAmountOk)
                  await SetDeliveryUnitItemCheckedCommand.ExecuteAsync(foundDUItem);
               else
                  ErrorInfo.Set(() => String.Format(R.DeliveryUnitCheckErrorArticleTooMany, foundDUItem.ArticleInfo.Key, foundDUItem.Amount, foundDUItem.CurrentAmount),
                                null);

               return;
            }

            // Reached only when no listed item matches the code, so any article found here is not
            // part of the unit.
            var articleInfo = await MobileClientService.GetArticleInfoAsync(scancode);
            if (articleInfo != null)
            {
               ErrorInfo.Set(() => String.Format(R.DeliveryUnitCheckErrorArticleNotIncluded, articleInfo.Key), null);
               return;
            }

            ErrorInfo.Set(() => R.ArticleInfoNotFound, null);
            return;
         }
         catch (Exception ex)
         {
            ErrorInfo.Set(() => R.DeliveryUnitCheckErrorArticelInput, ex);
         }
      }

      #endregion

      #region Refresh

      public IAsyncCommand RefreshCommand { get; }
      private bool CanRefresh => DeliveryUnit != null && !IsLoadingData;

      private async Task RefreshAsync()
      {
         await InitializeDeliveryUnitItemsAsync();
      }

      #endregion

      #region DU items check by electronic id

      public IAsyncCommand ResetDeliveryUnitItemCommand { get; }

      /// <summary>
      /// Allows a reset only for checked items with no request pending, so a second tap cannot send
      /// another request while one is in flight.
      /// </summary>
      private bool CanResetDeliveryUnitItem(IDeliveryUnitItem deliveryUnitItem)
      {
         return deliveryUnitItem != null
             && deliveryUnitItem.State.IsChecked
             && deliveryUnitItem.CheckOperationState != OperationState.WaitingForResponse;
      }

      /// <summary>
      /// WaitingForResponse plus the invalidation disables this item's commands during the request.
      /// The item's State is not changed here; the state-change handler or the next reload updates
      /// it. The finally block re-enables the commands after Done or Error.
      /// </summary>
      private async Task ResetDeliveryUnitItemAsync(IDeliveryUnitItem deliveryUnitItem)
      {
         try
         {
            ErrorInfo.Reset();
            deliveryUnitItem.CheckOperationState = OperationState.WaitingForResponse;
            BaseCommand.InvalidateCanExecuteChanged();

            await MobileClientService.ResetDeliveryUnitItem(deliveryUnitItem);
            deliveryUnitItem.CheckOperationState = OperationState.Done;
         }
         catch (Exception ex)
         {
            ErrorInfo.Set(() => R.DeliveryUnitCheckErrorArticelInput, ex);
            deliveryUnitItem.CheckOperationState = OperationState.Error;
         }
         finally
         {
            BaseCommand.InvalidateCanExecuteChanged();
         }
      }

      public IAsyncCommand SetDeliveryUnitItemCheckedCommand { get; }

      /// <summary>
      /// Mirrors CanResetDeliveryUnitItem for items not yet checked.
      /// </summary>
      private bool CanSetDeliveryUnitItemChecked(IDeliveryUnitItem deliveryUnitItem)
      {
         return deliveryUnitItem != null
             && !deliveryUnitItem.State.IsChecked
             && deliveryUnitItem.CheckOperationState != OperationState.WaitingForResponse;
      }

      /// <summary>
      /// Follows the same request-state pattern as ResetDeliveryUnitItemAsync. Scans reach it
      /// through SetDeliveryUnitItemCheckedCommand.
      /// </summary>
      private async Task SetDeliveryUnitItemCheckedAsync(IDeliveryUnitItem deliveryUnitItem)
      {
         try
         {
            ErrorInfo.Reset();
            deliveryUnitItem.CheckOperationState = OperationState.WaitingForResponse;
            BaseCommand.InvalidateCanExecuteChanged();

            await MobileClientService.SetDeliveryUnitItemChecked(deliveryUnitItem);
            deliveryUnitItem.CheckOperationState = OperationState.Done;
         }
         catch (Exception ex)
         {
            ErrorInfo.Set(() => R.DeliveryUnitCheckErrorArticelInput, ex);
            deliveryUnitItem.CheckOperationState = OperationState.Error;
         }
         finally
         {
            BaseCommand.InvalidateCanExecuteChanged();
         }
      }

      #endregion

      #region Open article store in

      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      private bool _openStoreInEnable = false;
      /// <summary>
      /// The setter does not re-evaluate commands itself; Initialize does that after setting all
      /// the flags.
      /// </summary>
      public bool OpenStoreInEnable
      {
         get => _openStoreInEnable;
         private set
         {
            if (_openStoreInEnable == value)
               return;
            _openStoreInEnable = value;
            NotifyPropertyChanged(nameof(OpenStoreInEnable));
         }
      }

      public IAsyncCommand OpenArticleStoreInCommand { get; }

      /// <summary>
      /// Needs both the store-in capability and a current position on the item.
      /// </summary>
      private bool CanOpenArticleStoreIn(IDeliveryUnitItem deliveryUnitItem)
         => OpenStoreInEnable && deliveryUnitItem?.CurrentPosition != null;

      /// <summary>
      /// Opens the store-in list for the item's position. On return, OnAppearing reloads the items.
      /// </summary>
      private async Task OpenArticleStoreInAsync(IDeliveryUnitItem deliveryUnitItem)
      {
         try
         {
            ErrorInfo.Reset();
            await ParentPage.Navigation.PushAsync(new ArticleListPage(ArticleListViewType.StoreIn, deliveryUnitItem?.CurrentPosition));
         }
         catch (Exception ex)
         {
            ErrorInfo.Set(() => R.MainErrorOpeningStoreIn, ex);
         }
      }

      #endregion

      #region Set DU checked

      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      private bool _isSetDeliveryUnitCheckedPossible = false;
      public bool IsSetDeliveryUnitCheckedPossible
      {
         get => _isSetDeliveryUnitCheckedPossible;
         private set
         {
            if (_isSetDeliveryUnitCheckedPossible == value)
               return;
            _isSetDeliveryUnitCheckedPossible = value;
            NotifyPropertyChanged(nameof(IsSetDeliveryUnitCheckedPossible));
         }
      }

      public IAsyncCommand SetDeliveryUnitCheckedCommand { get; }

      /// <summary>
      /// All returns true on an empty list, so a loaded unit without items can be set checked once
      /// loading ends and the trailer input is acceptable.
      /// </summary>
      private bool CanSetDeliveryUnitChecked
         => DeliveryUnit != null
         && !IsLoadingData
         && InnerDeliveryUnitItems.All(dui => dui.State.IsChecked)
         && IsTrailerNumberInputOk;

      /// <summary>
      /// Checks the session first and reports a failed login in SetDUCheckedErrorInfo. PageTitle is
      /// read for the toast after CloseAsync and still names the unit, because DeliveryUnit is
      /// unchanged.
      /// </summary>
      private async Task SetDeliveryUnitCheckedAsync()
      {
         try
         {
            SetDUCheckedErrorInfo.Reset();
            if (!await IsSessionValidAsync())
            {
               SetDUCheckedErrorInfo.Set(() => R.LoginFailed, null);
               return;
            }

            await MobileClientService.SetDeliveryUnitCheckedAsync(DeliveryUnit, TrailerNumber);

            await CloseAsync();
            await ShowToastNotificationAsync(PageTitle, R.DeliveryUnitCheckDoneSuccesfully);
         }
         catch (Exception ex)
         {
            SetDUCheckedErrorInfo.Set(() => R.DeliveryUnitCheckErrorSetChecked, ex);
         }
      }

      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      private bool _isSetTrailerNumberPossible = false;
      public bool IsSetDeliveryUnitTrailerNumberPossible
      {
         get => _isSetTrailerNumberPossible;
         private set
         {
            if (_isSetTrailerNumberPossible == value)
               return;
            _isSetTrailerNumberPossible = value;
            NotifyPropertyChanged(nameof(IsSetDeliveryUnitTrailerNumberPossible));
         }
      }

      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      private bool _isTrailerNumberNeeded = false;
      public bool IsTrailerNumberNeeded
      {
         get => _isTrailerNumberNeeded;
         private set
         {
            if (_isTrailerNumberNeeded == value)
               return;
            _isTrailerNumberNeeded = value;
            NotifyPropertyChanged(nameof(IsTrailerNumberNeeded));
         }
      }

      /// <summary>
      /// Demands a non-empty number only when the trailer number is both settable and needed, e.g.
      /// true, true and "" gives false, while either flag false gives true.
      /// </summary>
      private bool IsTrailerNumberInputOk => !IsSetDeliveryUnitTrailerNumberPossible
                                             || !IsTrailerNumberNeeded
                                             || !String.IsNullOrEmpty(TrailerNumber);

      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      private string _trailerNumber = null;
      /// <summary>
      /// Public setter for input binding. CanSetDeliveryUnitChecked depends on this value through
      /// IsTrailerNumberInputOk, hence the invalidation.
      /// </summary>
      public string TrailerNumber
      {
         get => _trailerNumber;
         set
         {
            if (_trailerNumber == value)
               return;
            _trailerNumber = value;
            NotifyPropertyChanged(nameof(TrailerNumber));
            BaseCommand.InvalidateCanExecuteChanged();
         }
      }

      #endregion

      /// <summary>
      /// Applies a pushed state change on the main thread, where the bound collection and commands
      /// are used. Unknown ids are ignored. The amount follows the new state, e.g. Amount 4 becomes
      /// 4 when checked and 0 otherwise. Exceptions are caught inside the delegate and shown in
      /// ErrorInfo.
      /// </summary>
      private void MobileClientService_DeliveryUnitItemStateChanged(int deliveryUnitItem_Id, int newState)
      {
         Device.BeginInvokeOnMainThread(() =>
         {
            try
            {
               var i = InnerDeliveryUnitItems.FirstOrDefault(du => du.Id == deliveryUnitItem_Id);
               if (i == null)
                  return;

               i.State.OriginalValue = newState;
               i.CurrentAmount = i.State.IsChecked ? i.Amount : 0;

               BaseCommand.InvalidateCanExecuteChanged();
            }
            catch (Exception ex)
            {
               ErrorInfo.Set(() => R.DeliveryUnitErrorUpdate, ex);
            }
         });
      }
   }
}
