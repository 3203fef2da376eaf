/*
 * Routes each call of the stockyard mobile client interface to one of three back-end
 * MobileClientService implementations, selected through ServerType. Every other call depends on
 * setting ServerType first: it closes and detaches the previous instance, builds a fresh one and
 * relays that instance's connection-state notifications through this object's own event. All other
 * members read the shared _service field at call time, so after a switch they reach the new
 * instance, while endpoint and session calls made on the old one are not replayed. Every event
 * except NotifConnectionStateChanged is attached straight to whichever instance is current when
 * the handler subscribes.
 */
using BRATEDOR.Barcode.Definitions;
using BRATEDOR.PPS.Common.Client.Services;
using BRATEDOR.PPS4.Common.Client.Services;
using BRATEDOR.BELRAVEL.Common.Client.Services;
using BRATEDOR.Stockyard.Common.Client.Enum;
using BRATEDOR.Stockyard.Common.Communication;
using BRATEDOR.Stockyard.Common.Data;
using BRATEDOR.Stockyard.Common.Enum;
using BRATEDOR.Stockyard.Common.Settings;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace BRATEDOR.Stockyard.Common.Client
{
    /// <summary>
    /// Forwards every IMobileClientService member to the back-end chosen by ServerType. While no
    /// back-end is selected, queries return false, empty sequences, NoAction, Deactivated or
    /// null, commands do nothing, and the three RebookAsync-style calls throw
    /// NotImplementedException.
    /// </summary>
    public class MobileClientServiceHandler : IMobileClientService
    {
        /// <summary>
        /// Null until ServerType is set to BELRAVEL, PPS1 or PPS4, and again after it is set to any
        /// other value.
        /// </summary>
        private IMobileClientService _service;
        /// <summary>
        /// Starts as Undefined, the enum's zero value, which matches _service starting as null.
        /// </summary>
        private ClientServerType _serverType;

        /// <summary>
        /// Each change to a different value replaces the back-end instance; reading returns the
        /// last value set, even one with no matching back-end.
        /// </summary>
        public ClientServerType ServerType
        {
            get => _serverType;
            set
            {
                // Assigning the current value again keeps the existing instance with its endpoint
                // and session; e.g. setting PPS4 while already PPS4 returns here without closing
                // anything.
                if (_serverType == value)
                    return;

                // The old instance is detached before Close so any connection-state notification
                // it raises while closing no longer reaches this handler's subscribers.
                if (_service != null)
                {
                    _service.NotifConnectionStateChanged -= OnNotifConnectionStateChanged;
                    _service.Close();
                }

                // Stored before the switch, which reads the field; a value with no case, such as
                // Undefined, leaves the field set but the back-end null.
                _serverType = value;

                switch (_serverType)
                {
                    // Each case builds a new instance; nothing from the previous back-end is
                    // carried over by this handler.
                    case ClientServerType.BELRAVEL:
                        _service = new BRATEDOR.BELRAVEL.Common.Client.Services.MobileClientService();
                        break;

                    case ClientServerType.PPS1:
                        _service = new BRATEDOR.PPS.Common.Client.Services.MobileClientService();
                        break;

                    case ClientServerType.PPS4:
                        _service = new BRATEDOR.PPS4.Common.Client.Services.MobileClientService();
                        break;

                    // Undefined, or any integer cast to the enum outside the three named
                    // back-ends, clears the back-end so every member falls to its default.
                    default:
                        _service = null;
                        break;
                }

                // Only the new instance's NotifConnectionStateChanged is relayed; the other events
                // are wired per subscriber in their own accessors.
                if (_service != null)
                    _service.NotifConnectionStateChanged += OnNotifConnectionStateChanged;
            }
        }

        /// <summary>
        /// Dropped without error while no back-end exists, so ServerType must be set before the
        /// endpoint; this handler does not pass an earlier address on to a later instance.
        /// </summary>
        public void SetEndpointAddress(string serverName, ushort? serverPort)
        {
            _service?.SetEndpointAddress(serverName, serverPort);
        }

        /// <summary>
        /// False while no back-end is selected, whatever address was passed earlier.
        /// </summary>
        public bool IsEndpointAddressValid => _service?.IsEndpointAddressValid ?? false;

        /// <summary>
        /// The &amp;&amp; short-circuits, so without a back-end nothing is awaited and the task
        /// completes with false; with one, the back-end's result is returned as is.
        /// </summary>
        public async Task<bool> InitiateSessionAsync(string user, string password)
        {
            return _service != null && await _service.InitiateSessionAsync(user, password);
        }

        /// <summary>
        /// Reads only the current instance, so a session started on an instance that has since been
        /// replaced does not count.
        /// </summary>
        public bool IsSessionTokenValid => _service?.IsSessionTokenValid ?? false;

        public async Task<bool> KeepSessionAliveAsync()
        {
            return _service != null && await _service.KeepSessionAliveAsync();
        }

        public void ResetSession()
        {
            _service?.ResetSession();
        }

        /// <summary>
        /// Closes the current instance but keeps both _service and ServerType; since the setter
        /// ignores an unchanged value, assigning the same ServerType afterwards does not build a
        /// new instance, and later calls still reach the closed one.
        /// </summary>
        public void Close()
        {
            _service?.Close();
        }

        /// <summary>
        /// The reset flag is handed through unchanged; without a back-end the result is false and
        /// nothing is awaited.
        /// </summary>
        public async Task<bool> IsConnectionValigAsync(bool reset)
        {
            return _service != null && await _service.IsConnectionValigAsync(reset);
        }

        /// <summary>
        /// Null without a back-end, so callers must handle a missing token info.
        /// </summary>
        public ISessionTokenInfo GetSessionTokenInfo()
        {
            return _service?.GetSessionTokenInfo();
        }

        /// <summary>
        /// The ?? covers the whole chain, so DefaultShowAll is returned both when no back-end
        /// exists and when the back-end itself returns null.
        /// </summary>
        public IFunctionsVisibility GetInitialFunctionsVisibility()
        {
            return _service?.GetInitialFunctionsVisibility() ?? Data.FunctionsVisibility.DefaultShowAll;
        }

        /// <summary>
        /// Unlike GetInitialFunctionsVisibility, a null from the back-end is passed on here;
        /// DefaultShowAll only stands in when no back-end exists.
        /// </summary>
        public async Task<IFunctionsVisibility> GetFunctionsVisibilityAsync()
        {
            if (_service != null)
                return await _service.GetFunctionsVisibilityAsync();

            return Data.FunctionsVisibility.DefaultShowAll;
        }

        /// <summary>
        /// Raised only for notifications from the instance current at the time; subscriptions here
        /// survive a ServerType switch because they are stored on this handler.
        /// </summary>
        public event EventHandler<NotifConnectionStateChangedEventArgs> NotifConnectionStateChanged;

        /// <summary>
        /// Passes the back-end's sender on, so handlers receive the back-end instance rather than
        /// this handler; an override that skips the base call stops the event from being raised.
        /// </summary>
        protected virtual void OnNotifConnectionStateChanged(object sender, NotifConnectionStateChangedEventArgs e)
        {
            NotifConnectionStateChanged?.Invoke(sender, e);
        }

        /// <summary>
        /// Reads Deactivated while no back-end is selected.
        /// </summary>
        public NotifConnectionState NotifConnectionState => _service?.NotifConnectionState ?? NotifConnectionState.Deactivated;

        /// <summary>
        /// Empty rather than null, both without a back-end and when the back-end returns null.
        /// </summary>
        public IEnumerable<ElectronicId.Type> GetValidMainElectronicIds()
        {
            return _service?.GetValidMainElectronicIds() ?? Enumerable.Empty<ElectronicId.Type>();
        }

        /// <summary>
        /// type and scancode reach the back-end unchanged; without one the answer is NoAction
        /// whatever was scanned.
        /// </summary>
        public MainActionByElectronicId GetMainActionByElectronicId(ElectronicId.Type type, string scancode)
        {
            return _service?.GetMainActionByElectronicId(type, scancode) ?? MainActionByElectronicId.NoAction;
        }

        /// <summary>
        /// Empty sequence without a back-end or when the back-end returns null.
        /// </summary>
        public IEnumerable<ISettingsPage> GetServerSettingsPages()
        {
            return _service?.GetServerSettingsPages() ?? Enumerable.Empty<ISettingsPage>();
        }

        /// <summary>
        /// Null without a back-end; electronicId is forwarded unchanged.
        /// </summary>
        public async Task<IArticleInfo> GetArticleInfoAsync(string electronicId)
        {
            if (_service != null)
                return await _service.GetArticleInfoAsync(electronicId);

            return null;
        }

        /// <summary>
        /// Null without a back-end; viewType, store and storePosition go to the back-end as given.
        /// </summary>
        public IArticleListFilter GetArticleListFilter(ArticleListViewType viewType, IStore store, IStorePosition storePosition)
        {
            return _service?.GetArticleListFilter(viewType, store, storePosition);
        }

        /// <summary>
        /// False without a back-end, so a caller polling this sees no change.
        /// </summary>
        public bool IsArticleListFilterChanged(ArticleListViewType viewType)
        {
            return _service?.IsArticleListFilterChanged(viewType) ?? false;
        }

        /// <summary>
        /// Null, not an empty sequence, without a back-end, so callers that enumerate the result
        /// must test it first.
        /// </summary>
        public async Task<IEnumerable<IArticleInfo>> GetArticleListAsync(IArticleListFilter articleListFilter)
        {
            if (_service != null)
                return await _service.GetArticleListAsync(articleListFilter);

            return null;
        }

        /// <summary>
        /// Both this check and the next report false without a back-end, and nothing is awaited
        /// then.
        /// </summary>
        public async Task<bool> IsArticleQualityCheckPossibleAsync()
        {
            return _service != null && await _service.IsArticleQualityCheckPossibleAsync();
        }

        public async Task<bool> IsStoreInPossibleAsync()
        {
            return _service != null && await _service.IsStoreInPossibleAsync();
        }

        /// <summary>
        /// Commands like this one complete normally without a back-end, so the caller cannot tell
        /// from the task that the article was left untouched.
        /// </summary>
        public async Task SetArticleFabricationHoldAsync(IArticleInfo article)
        {
            if (_service != null)
                await _service.SetArticleFabricationHoldAsync(article);
        }

        public async Task SetArticleQualityCheckHoldAsync(IArticleInfo article)
        {
            if (_service != null)
                await _service.SetArticleQualityCheckHoldAsync(article);
        }

        /// <summary>
        /// Same no-op completion as SetArticleFabricationHoldAsync when no back-end exists.
        /// </summary>
        public async Task ResetArticleQualityCheckAsync(IArticleInfo article)
        {
            if (_service != null)
                await _service.ResetArticleQualityCheckAsync(article);
        }

        public async Task ScrapArticleAsync(IArticleInfo article)
        {
            if (_service != null)
                await _service.ScrapArticleAsync(article);
        }

        public async Task<bool> IsArticleSearchPossibleAsync()
        {
            return _service != null && await _service.IsArticleSearchPossibleAsync();
        }

        /// <summary>
        /// NotFound without a back-end, so callers cannot tell a failed search from an unselected
        /// back-end by this result.
        /// </summary>
        public async Task<ArticleSearchResult> GetArticleSearchResultAsync(string searchText)
        {
            if (_service != null)
                return await _service.GetArticleSearchResultAsync(searchText);

            return ArticleSearchResult.NotFound;
        }

        /// <summary>
        /// Read on each access, so it follows the back-end current at that moment.
        /// </summary>
        public bool IsStorePosListSessionValidation => _service?.IsStorePosListSessionValidation ?? false;

        /// <summary>
        /// Lookup by electronic id; the overload taking an int id appears further down and behaves
        /// the same way without a back-end.
        /// </summary>
        public async Task<IStorePosition> GetStorePositionAsync(string electronicId)
        {
            if (_service != null)
                return await _service.GetStorePositionAsync(electronicId);

            return null;
        }

        public async Task<IStoreCommissTransport> GetStoreCommissDetailAsync(string electronicId)
        {
            if (_service != null)
                return await _service.GetStoreCommissDetailAsync(electronicId);

            return null;
        }

        public async Task<IArticleInfoPosition> GetArticlePositionAsync(string electronicId)
        {
            if (_service != null)
                return await _service.GetArticlePositionAsync(electronicId);

            return null;
        }

        /// <summary>
        /// Resource by numeric id; null without a back-end.
        /// </summary>
        public async Task<IStoreResource> GetStoreResourceAsync(int id)
        {
            if (_service != null)
                return await _service.GetStoreResourceAsync(id);

            return null;
        }

        /// <summary>
        /// Null, not empty, without a back-end.
        /// </summary>
        public async Task<IEnumerable<IStoreResource>> GetStoreResourceListAsync()
        {
            if (_service != null)
                return await _service.GetStoreResourceListAsync();

            return null;
        }

        /// <summary>
        /// This and the four checks below return false without a back-end, the state in which the
        /// RebookAsync overloads and RebookByPositionsAsync throw.
        /// </summary>
        public async Task<bool> IsRebookPossibleAsync()
        {
            return _service != null && await _service.IsRebookPossibleAsync();
        }

        public async Task<bool> IsRebookKeepCarrierPossibleAsync()
        {
            return _service != null && await _service.IsRebookKeepCarrierPossibleAsync();
        }

        public async Task<bool> IsMultiRebookPossibleAsync()
        {
            return _service != null && await _service.IsMultiRebookPossibleAsync();
        }

        public async Task<bool> IsMultiRebookSetRackNumberPossibleAsync()
        {
            return _service != null && await _service.IsMultiRebookSetRackNumberPossibleAsync();
        }

        public async Task<bool> IsMultiRebookRackNumberNeededAsync()
        {
            return _service != null && await _service.IsMultiRebookRackNumberNeededAsync();
        }

        /// <summary>
        /// Because the method is async, the NotImplementedException without a back-end is stored in
        /// the returned task and surfaces when it is awaited, not at the call; keepCarrier stays
        /// null if passed null.
        /// </summary>
        public async Task<RebookResult> RebookAsync(IArticleInfo article, IStorePosition destination, bool doAnyway, IStoreCommiss storeCommiss, ITransport transport, bool? keepCarrier)
        {
            if (_service != null)
                return await _service.RebookAsync(article, destination, doAnyway, storeCommiss, transport, keepCarrier);

            throw new NotImplementedException();
        }

        /// <summary>
        /// Multi-article form: the list and rackNumber are forwarded unchanged, and the
        /// missing-back-end case throws in the same deferred way.
        /// </summary>
        public async Task<RebookResult> RebookAsync(IEnumerable<IArticleInfo> articleList, IStorePosition destination, bool doAnyway, string rackNumber, bool? keepCarrier)
        {
            if (_service != null)
                return await _service.RebookAsync(articleList, destination, doAnyway, rackNumber, keepCarrier);

            throw new NotImplementedException();
        }

        /// <summary>
        /// Moves by source and destination position; same deferred throw without a back-end.
        /// </summary>
        public async Task<RebookResult> RebookByPositionsAsync(IStorePosition source, IStorePosition destination, bool doAnyway, bool? keepCarrier)
        {
            if (_service != null)
                return await _service.RebookByPositionsAsync(source, destination, doAnyway, keepCarrier);

            throw new NotImplementedException();
        }

        /// <summary>
        /// Empty without a back-end or on a null result; the store-position variant below behaves
        /// the same.
        /// </summary>
        public IEnumerable<ElectronicId.Type> GetValidArticleElectronicIdsForRebook()
        {
            return _service?.GetValidArticleElectronicIdsForRebook() ?? Enumerable.Empty<ElectronicId.Type>();
        }

        public IEnumerable<ElectronicId.Type> GetValidStorePositionElectronicIdsForRebook()
        {
            return _service?.GetValidStorePositionElectronicIdsForRebook() ?? Enumerable.Empty<ElectronicId.Type>();
        }

        /// <summary>
        /// parentViewType, type and scancode go to the back-end as given; NoAction without one.
        /// </summary>
        public MultiRebookActionByElectronicId GetMultiRebookActionByElectronicId(ArticleListViewType parentViewType, ElectronicId.Type type, string scancode)
        {
            return _service?.GetMultiRebookActionByElectronicId(parentViewType, type, scancode) ?? MultiRebookActionByElectronicId.NoAction;
        }

        /// <summary>
        /// Returns an empty string rather than null without a back-end, unlike the other lookups
        /// here.
        /// </summary>
        public async Task<string> GetRackNumberByElectronicIdAsync(ElectronicId.Type type, string scancode)
        {
            if (_service != null)
                return await _service.GetRackNumberByElectronicIdAsync(type, scancode);

            return "";
        }

        /// <summary>
        /// False without a back-end; the two id-type lists below then come back empty.
        /// </summary>
        public async Task<bool> IsCheckPositionPossibleAsync()
        {
            return _service != null && await _service.IsCheckPositionPossibleAsync();
        }

        public IEnumerable<ElectronicId.Type> GetValidArticleElectronicIdsForCheckPosition()
        {
            return _service?.GetValidArticleElectronicIdsForCheckPosition() ?? Enumerable.Empty<ElectronicId.Type>();
        }

        public IEnumerable<ElectronicId.Type> GetValidStorePositionElectronicIdsForCheckPosition()
        {
            return _service?.GetValidStorePositionElectronicIdsForCheckPosition() ?? Enumerable.Empty<ElectronicId.Type>();
        }

        public async Task<bool> IsStorePositionListPossibleAsync()
        {
            return _service != null && await _service.IsStorePositionListPossibleAsync();
        }

        /// <summary>
        /// forceGetFromServer is passed through; null without a back-end.
        /// </summary>
        public async Task<IEnumerable<IStore>> GetStoreListAsync(bool forceGetFromServer)
        {
            if (_service != null)
                return await _service.GetStoreListAsync(forceGetFromServer);

            return null;
        }

        /// <summary>
        /// Positions of the store with id storeId; null without a back-end.
        /// </summary>
        public async Task<IEnumerable<IStorePosition>> GetStorePositionListAsync(int storeId, bool forceGetFromServer)
        {
            if (_service != null)
                return await _service.GetStorePositionListAsync(storeId, forceGetFromServer);

            return null;
        }

        /// <summary>
        /// Int-id overload of GetStorePositionAsync.
        /// </summary>
        public async Task<IStorePosition> GetStorePositionAsync(int id)
        {
            if (_service != null)
                return await _service.GetStorePositionAsync(id);

            return null;
        }

        /// <summary>
        /// Null array without a back-end; forceGetStorePosFromServer is forwarded unchanged.
        /// </summary>
        public async Task<IStorePositionWithPackages[]> GetStorePackageShortListAsync(int storeId, bool forceGetStorePosFromServer)
        {
            if (_service != null)
                return await _service.GetStorePackageShortListAsync(storeId, forceGetStorePosFromServer);

            return null;
        }

        public async Task<IStorePackage[]> GetStorePositionPackagesAsync(IStorePosition storePosition)
        {
            if (_service != null)
                return await _service.GetStorePositionPackagesAsync(storePosition);

            return null;
        }

        /// <summary>
        /// False without a back-end for every viewType.
        /// </summary>
        public bool IsStorePosListSearchEnabled(StorePosListViewType viewType)
        {
            return _service?.IsStorePosListSearchEnabled(viewType) ?? false;
        }

        /// <summary>
        /// False without a back-end, as are the filter-changed check and the other delivery-unit
        /// capability checks below.
        /// </summary>
        public async Task<bool> IsDeliveryUnitPossibleAsync()
        {
            return _service != null && await _service.IsDeliveryUnitPossibleAsync();
        }

        /// <summary>
        /// Null without a back-end; viewType is forwarded unchanged.
        /// </summary>
        public IDeliveryUnitListFilter GetDeliveryUnitListFilter(DeliveryUnitListViewType viewType)
        {
            return _service?.GetDeliveryUnitListFilter(viewType);
        }

        public bool IsDeliveryUnitListFilterChanged(DeliveryUnitListViewType viewType)
        {
            return _service?.IsDeliveryUnitListFilterChanged(viewType) ?? false;
        }

        /// <summary>
        /// Null, not empty, without a back-end.
        /// </summary>
        public async Task<IDeliveryUnit[]> GetDeliveryUnitListAsync(IDeliveryUnitListFilter filter)
        {
            if (_service != null)
                return await _service.GetDeliveryUnitListAsync(filter);

            return null;
        }

        /// <summary>
        /// Lookup by electronic id; the int overload further down handles a missing back-end the
        /// same way.
        /// </summary>
        public async Task<IDeliveryUnit> GetDeliveryUnitAsync(string electronicId)
        {
            if (_service != null)
                return await _service.GetDeliveryUnitAsync(electronicId);

            return null;
        }

        public IEnumerable<ElectronicId.Type> GetValidDeliveryUnitListElectronicIds()
        {
            return _service?.GetValidDeliveryUnitListElectronicIds() ?? Enumerable.Empty<ElectronicId.Type>();
        }

        public MainActionByElectronicId GetDeliveryUnitListActionByElectronicId(DeliveryUnitListViewType viewType, ElectronicId.Type type, string scancode)
        {
            return _service?.GetDeliveryUnitListActionByElectronicId(viewType, type, scancode) ?? MainActionByElectronicId.NoAction;
        }

        public async Task<IDeliveryUnit> GetDeliveryUnitAsync(int deliveryUnit_Id)
        {
            if (_service != null)
                return await _service.GetDeliveryUnitAsync(deliveryUnit_Id);

            return null;
        }

        /// <summary>
        /// Empty sequence, not null, without a back-end, unlike the array-returning list methods; a
        /// null from the back-end is passed through.
        /// </summary>
        public async Task<IEnumerable<(IArticleInfo article, IDeliveryUnit deliveryUnit)>> GetDeliveryUnitsByArticlesAsync(IEnumerable<IArticleInfo> articles)
        {
            if (_service != null)
                return await _service.GetDeliveryUnitsByArticlesAsync(articles);

            return Enumerable.Empty<(IArticleInfo article, IDeliveryUnit deliveryUnit)>();
        }

        /// <summary>
        /// No-op without a back-end; the task still completes normally.
        /// </summary>
        public async Task UpdateDeliveryUnitAsync(IDeliveryUnit deliveryUnit)
        {
            if (_service != null)
                await _service.UpdateDeliveryUnitAsync(deliveryUnit);
        }

        public async Task<bool> IsDeliveryUnitSetCheckedPossibleAsync()
        {
            return _service != null && await _service.IsDeliveryUnitSetCheckedPossibleAsync();
        }

        public async Task<bool> IsDeliveryUnitSetTrailerNumberPossibleAsync()
        {
            return _service != null && await _service.IsDeliveryUnitSetTrailerNumberPossibleAsync();
        }

        public async Task<bool> IsDeliveryUnitTrailerNumberNeededAsync()
        {
            return _service != null && await _service.IsDeliveryUnitTrailerNumberNeededAsync();
        }

        /// <summary>
        /// trailerNumber reaches the back-end unchanged; nothing happens without one.
        /// </summary>
        public async Task SetDeliveryUnitCheckedAsync(IDeliveryUnit deliveryUnit, string trailerNumber)
        {
            if (_service != null)
                await _service.SetDeliveryUnitCheckedAsync(deliveryUnit, trailerNumber);
        }

        /// <summary>
        /// Accessors attach and detach directly on the current instance and store nothing here: an
        /// add made while no back-end exists is dropped, and after a ServerType switch the handler
        /// stays on the old instance while remove targets the new one. The same holds for every
        /// event below.
        /// </summary>
        public event Action<int, bool> DeliveryUnitAddedOrChanged
        {
            add { if (_service != null) _service.DeliveryUnitAddedOrChanged += value; }
            remove { if (_service != null) _service.DeliveryUnitAddedOrChanged -= value; }
        }

        public event Action<int> DeliveryUnitDeleted
        {
            add { if (_service != null) _service.DeliveryUnitDeleted += value; }
            remove { if (_service != null) _service.DeliveryUnitDeleted -= value; }
        }

        public event Action<int, int> DeliveryUnitStateChanged
        {
            add { if (_service != null) _service.DeliveryUnitStateChanged += value; }
            remove { if (_service != null) _service.DeliveryUnitStateChanged -= value; }
        }

        /// <summary>
        /// recheck is forwarded unchanged; null without a back-end.
        /// </summary>
        public async Task<IDeliveryUnitItem[]> GetDeliveryUnitItemsForCheckAsync(IDeliveryUnit deliveryUnit, bool recheck)
        {
            if (_service != null)
                return await _service.GetDeliveryUnitItemsForCheckAsync(deliveryUnit, recheck);

            return null;
        }

        public async Task<IDeliveryUnitItem[]> GetDeliveryUnitItemsForDetailAsync(IDeliveryUnit deliveryUnit)
        {
            if (_service != null)
                return await _service.GetDeliveryUnitItemsForDetailAsync(deliveryUnit);

            return null;
        }

        public IEnumerable<ElectronicId.Type> GetValidArticleElectronicIdsForDUCheck()
        {
            return _service?.GetValidArticleElectronicIdsForDUCheck() ?? Enumerable.Empty<ElectronicId.Type>();
        }

        /// <summary>
        /// Awaited like the Async-suffixed commands; no-op without a back-end.
        /// </summary>
        public async Task SetDeliveryUnitItemChecked(IDeliveryUnitItem deliveryUnitItem)
        {
            if (_service != null)
                await _service.SetDeliveryUnitItemChecked(deliveryUnitItem);
        }

        public async Task ResetDeliveryUnitItem(IDeliveryUnitItem deliveryUnitItem)
        {
            if (_service != null)
                await _service.ResetDeliveryUnitItem(deliveryUnitItem);
        }

        /// <summary>
        /// Wired directly to the current instance, so subscribe again after changing ServerType.
        /// </summary>
        public event Action<int, int> DeliveryUnitItemStateChanged
        {
            add { if (_service != null) _service.DeliveryUnitItemStateChanged += value; }
            remove { if (_service != null) _service.DeliveryUnitItemStateChanged -= value; }
        }

        public async Task<bool> IsTransportListPossibleAsync()
        {
            return _service != null && await _service.IsTransportListPossibleAsync();
        }

        /// <summary>
        /// resourceId may be null and is passed as given; null array without a back-end.
        /// </summary>
        public async Task<IStoreCommissTransportDetail[]> GetTransportListAsync(int? resourceId)
        {
            if (_service != null)
                return await _service.GetTransportListAsync(resourceId);

            return null;
        }

        public async Task<IStoreCommissTransportDetail[]> GetTransportListByDeliveryUnitAsync(IDeliveryUnit deliveryUnit)
        {
            if (_service != null)
                return await _service.GetTransportListByDeliveryUnitAsync(deliveryUnit);

            return null;
        }

        /// <summary>
        /// This and the three accept/done commands below do nothing without a back-end and still
        /// complete normally.
        /// </summary>
        public async Task AcceptTransportAsync(ITransport transport)
        {
            if (_service != null)
                await _service.AcceptTransportAsync(transport);
        }

        public async Task AcceptStoreCommissAsync(IStoreCommiss storeCommiss)
        {
            if (_service != null)
                await _service.AcceptStoreCommissAsync(storeCommiss);
        }

        public async Task SetTransportDoneAsync(ITransport transport)
        {
            if (_service != null)
                await _service.SetTransportDoneAsync(transport);
        }

        public async Task SetStoreCommissDoneAsync(IStoreCommiss storeCommiss)
        {
            if (_service != null)
                await _service.SetStoreCommissDoneAsync(storeCommiss);
        }

        /// <summary>
        /// Subscriptions made before ServerType is set are lost, as with the delivery-unit events.
        /// </summary>
        public event Action<int, bool> StoreCommissAddedOrChanged
        {
            add { if (_service != null) _service.StoreCommissAddedOrChanged += value; }
            remove { if (_service != null) _service.StoreCommissAddedOrChanged -= value; }
        }

        public event Action<int> StoreCommissDeleted
        {
            add { if (_service != null) _service.StoreCommissDeleted += value; }
            remove { if (_service != null) _service.StoreCommissDeleted -= value; }
        }

        public event Action<int, int> StoreCommissStateChanged
        {
            add { if (_service != null) _service.StoreCommissStateChanged += value; }
            remove { if (_service != null) _service.StoreCommissStateChanged -= value; }
        }

        /// <summary>
        /// Same direct wiring to the current instance as the store-commission events above.
        /// </summary>
        public event Action<int, bool> TransportAddedOrChanged
        {
            add { if (_service != null) _service.TransportAddedOrChanged += value; }
            remove { if (_service != null) _service.TransportAddedOrChanged -= value; }
        }

        public event Action<int> TransportDeleted
        {
            add { if (_service != null) _service.TransportDeleted += value; }
            remove { if (_service != null) _service.TransportDeleted -= value; }
        }

        public event Action<int, int> TransportStateChanged
        {
            add { if (_service != null) _service.TransportStateChanged += value; }
            remove { if (_service != null) _service.TransportStateChanged -= value; }
        }
    }
}
