/*
 * Adapts the mobile app's client interfaces to a server whose contracts come in versions 1 to 5.
 * Each data call first asks GetUsedFeatureLevelAsync which version both sides support for a
 * feature, then calls the matching V1 to V5 method on a MobileClientCommunicationService and wraps
 * the reply in client model types. Feature levels load once per endpoint through one shared task
 * guarded by a lock on the communication service. Loading them also sets the static ActiveClient,
 * loads article states and may start a SignalR notification connection. Changing name or port
 * drops the session and the store caches, so the endpoint must be set before login.
 */
using BRATEDOR.PPS.Common.Client.Communication;
using BRATEDOR.PPS.Common.Client.Data;
using BRATEDOR.PPS.Common.Client.Enum;
using BRATEDOR.PPS.ServiceContract.Enum;
using BRATEDOR.PPS.ServiceContract.Tools;
using BRATEDOR.Stockyard.Common.Enum;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.ServiceModel;
using System.Threading.Tasks;
using Microsoft.AspNet.SignalR.Client;
using BRATEDOR.Barcode.Definitions;
using BRATEDOR.PPS.ServiceContract.Data;
using BRATEDOR.Stockyard.Common;
using BRATEDOR.Stockyard.Common.Communication;
using BRATEDOR.Stockyard.Common.Data;
using BRATEDOR.Stockyard.Common.Settings;

namespace BRATEDOR.PPS.Common.Client.Services
{
    /// <summary>
    /// One instance holds the endpoint, the loaded feature levels, the session token, the store
    /// caches and the notification connection; only ActiveClient is static and therefore shared by
    /// every instance.
    /// </summary>
    public class MobileClientService : IMobileClientService
    {
        /// <summary>
        /// Static and written only in InitializeFeatureLevelsAsync from the server's ClientId; it
        /// decides which scan types and delivery-unit check options are offered. It keeps its last
        /// value when a later server reports ClientId 0 or less.
        /// </summary>
        public static PpsClient ActiveClient;

        /// <summary>
        /// Created once per service and used both for every server call and as the lock object that
        /// guards _featureLevels and _initializeFeatureLevelsTask.
        /// </summary>
        private MobileClientCommunicationService CommunicationService { get; } =
            new MobileClientCommunicationService();

        /// <summary>
        /// Endpoint last passed to SetEndpointAddressOnly; compared there to detect a change and
        /// read again by feature-level loading and the notification setup.
        /// </summary>
        private string _serverName;
        private ushort? _serverPort;

        #region Methods

        /// <summary>
        /// async void, so callers cannot await it, and any exception from loading the feature
        /// levels is swallowed; a failed load only leaves _featureLevels null, and the next feature
        /// query tries again.
        /// </summary>
        public async void SetEndpointAddress(string serverName, ushort? port)
        {
            // Runs synchronously before the first await, so the new endpoint and the cleared state
            // are in place when control returns to the caller.
            SetEndpointAddressOnly(serverName, port);
            try
            {
                await InitializeFeatureLevelsAsync();
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Points the communication service at the new endpoint, drops cached and in-flight feature
        /// levels, and resets the session only when name or port differ from the previous pair.
        /// Example: moving from port 8080 to 8081 with the same name resets the session; calling
        /// again with the same pair keeps it.
        /// </summary>
        private void SetEndpointAddressOnly(string serverName, ushort? port)
        {
            CommunicationService.SetEndpointAddress(serverName, port);
            lock (CommunicationService)
            {
                // Clearing both under the lock makes the next GetUsedFeatureLevelAsync start a
                // fresh request to the new endpoint instead of reusing an answer from the old one.
                _featureLevels = null;
                _initializeFeatureLevelsTask = null;

                // Casting both ushort? values to int? compares them as nullable values, so two
                // nulls count as equal. The fields still hold the previous endpoint here because
                // they are written only after the lock.
                if (_serverName != serverName || (int?) _serverPort != (int?) port)
                    ResetSession();
                //Session-Reset
            }

            // Written after the comparison above; storing them earlier would make every change
            // look like no change and keep the old session.
            _serverName = serverName;
            _serverPort = port;
        }

        public bool IsEndpointAddressValid => CommunicationService.IsEndpointAddressValid;

        public static bool IsServerNameAndPortIsValid(string serverName, ushort? port) =>
            MobileClientCommunicationService.IsServerNameAndPortIsValid(serverName, port);

        /// <summary>
        /// Disposes only the communication service; the notification hub connection is left as it
        /// is.
        /// </summary>
        public void Close()
        {
            CommunicationService.Dispose();
        }

        /// <summary>
        /// Copied from ElementStateProvider.IsAvailable at the end of GetArticleStates; the
        /// status-changing methods fall back to literal state ids while it is false.
        /// </summary>
        private bool _isStateListAvailable = false;
        /// <summary>
        /// Null until a load succeeds and again after each endpoint change; every feature query
        /// reads it and triggers loading first when it is null.
        /// </summary>
        private FeatureLevels _featureLevels = null;
        /// <summary>
        /// Set at the start of each InitializeFeatureLevelsAsync call and cleared in its finally
        /// block, where it decides whether the notification client is started.
        /// </summary>
        private bool _isInitFeatureLevelsRunning = false;
        /// <summary>
        /// The one in-flight GetAvailableFeaturesAsync request, so concurrent initializations await
        /// the same call instead of sending another; set and cleared only under the
        /// CommunicationService lock.
        /// </summary>
        private Task<FeatureLevels> _initializeFeatureLevelsTask;

        /// <summary>
        /// Alias:
        ///   ClientFeatureLevelMobileInfo      Die Funktionen für Anzeige, Login, Passworrt-Vergessen-Textanzeige und die aktuell auf Android implementierte verwendet werden. (GetSessionToken, GetAvailableFeatures, RenewToken)
        ///   ClientFeatureLevelArticleInfo     Die Funktionen für GetElement, GetElementByElectronicId, GetElementsByLoadsheet, GetElementsByLDispo"
        ///                                     + Rebook, KeepAlive und Abmelden.
        ///                                     Aktuell wird dieser Level auf iOS und Android zum Anzeigen, Abmelden, Login, Passworrt-Vergessen-Textanzeige. Logoff-Button, KeepAlive-Meldung an den Service,
        ///                                     GetLDispo, GetRackNumber und für Transport-Verbuchnung, Ladezuschlag, GetElement, Rebook, GetLdispo,
        ///                                     Suche, Prüfung (statt allg. Rebook Posting R
        ///   ClientFeatureLevelStorePosition   Die Funktionen für GetLagerplatzGruppenV1, GetLagerplaetzeV1, GetLagerplatzV1, GetLagerplatzV1Async wird aktuell nur auf iOS und Android verwendet.
        ///   ClientFeatureLevelStoreCommiss    Aktuell wird dieser Level auf iOS und Android nicht genutzt. Wird ev. noch zukünftig für den ServerFeatureLevel-Check hinzugefügt
        ///   ClientFeatureLevelRebook          Aktuell wird auf iOS und Android einzig RebookV1Async in dieser StockyardVersion genutzt. In einen neueren Stockyard-Release (keine Releasebeschränkung) wird dazu RebookWithReceiptV2Async hinzugefügt.
        ///   ClientFeatureLevelStorePackage              Aktuell wird nur auf iOS und Android GetLagerplaetzeExtV1 verwendet wird. Es existiert aber auch den FeatureLevel '2', welcher in späteren einzelne Releases eingesetzt wird und auf ClientFeatureLevelStorePackage geprüft wird.
        ///   ClientFeatureLevelDeliveryUnit              Aktuell wird nur auf iOS und Android GetLDispoByDateV1, LDispoUpdateV1, GetLDispoByElectronicIdV1, GetLDispoByIdV1 verwendet wird.
        ///   ClientFeatureLevelDeliveryUnitItem        Aktuell wird nur auf iOS und Android SetElementCheckedV1 verwendet wird.
        /// </summary>
        private const int ClientFeatureLevelMobileInfo = 1;
        /// <summary>
        /// Each constant is the highest contract version this class handles for its feature;
        /// GetUsedFeatureLevelAsync caps the server level by it, so raising one means adding the
        /// matching case to every switch on that feature.
        /// </summary>
        private const int ClientFeatureLevelArticleInfo = 5;
        private const int ClientFeatureLevelStorePosition = 5;
        private const int ClientFeatureLevelStoreCommiss = 1;
        private const int ClientFeatureLevelRebook = 5;
        private const int ClientFeatureLevelStorePackage = 5;
        private const int ClientFeatureLevelDeliveryUnit = 5;
        private const int ClientFeatureLevelDeliveryUnitItem = 5;
        /// <summary>
        /// ArticleState is capped at 4 while most features go to 5, matching the highest case in
        /// GetArticleStates.
        /// </summary>
        private const int ClientFeatureLevelArticleState = 4;

        /// <summary>
        /// Lädt die verfügbaren Artikel-Status für die verschiedenfarbige Status-Hinterlegung.
        /// </summary> 
        public async void GetArticleStates()
        {
            // Called without awaiting from InitializeFeatureLevelsAsync, so the state list may
            // arrive after the feature levels are ready. Example: server ArticleState level 3 with
            // minimum client level 1 gives used level min(4, 3) = 3 and the V3 entry list.
            int clientFeatureLevel = await GetUsedFeatureLevelAsync(ServerFeature.ArticleState);

            switch (clientFeatureLevel)
            {
                // Level 1 has no separate call because the state list came with the feature
                // levels; _featureLevels is non-null here, since a used level of 1 can only be
                // computed from it.
                case 1:
                    if (_featureLevels.StatusList != null && _featureLevels.StatusList.Any())
                    {
                        // wenn im featureLevels alle AvailableElementStates pälistatisch vorhandesind, hier übergeben
                        ElementStateProvider.Create(_featureLevels.StatusList);
                    }

                    break;
                case 3:
                    // A null reply from the server leaves ElementStateProvider as it was; the same
                    // holds for the V4 reply below.
                    var stateListV3 = await CommunicationService.GetAvailableElementStateEntries();
                    if (stateListV3 != null)
                        ElementStateProvider.Create(stateListV3);
                    break;
                case 4:
                    var stateListV4 = await CommunicationService.GetAvailableElementStateEntriesV4();
                    if (stateListV4 != null)
                        ElementStateProvider.Create(stateListV4);
                    break;
            }

            // Runs for every level, including -1 and level 2, which create nothing; the flag then
            // reflects whatever the provider already held.
            _isStateListAvailable = ElementStateProvider.IsAvailable;
        }

        /// <summary>
        /// Set by ResetSession and cleared whenever InitiateSessionAsync completes without
        /// throwing; while true it blocks ReactivateSessionToken.
        /// </summary>
        private bool _isLoggedOut = false;

        /// <summary>
        /// Restores a token kept elsewhere only when none is held and no logout or endpoint change
        /// happened since the last login; an existing token is never overwritten.
        /// </summary>
        public void ReactivateSessionToken(SessionTokenV1 sessionToken)
        {
            if (SessionToken == null && !_isLoggedOut)
                SessionToken = sessionToken;
        }

        /// <summary>
        /// Asynchronously retrieves the feature levels.
        /// </summary>
        /// <returns>FeatureLevels.</returns>
        private async Task<FeatureLevels> GetFeatureLevelsAsync()
        {
            // Returns null when loading ends without a result, for example on an invalid endpoint;
            // exceptions from the server request propagate to the caller.
            if (_featureLevels == null)
            {
                await InitializeFeatureLevelsAsync();
            }

            return _featureLevels;
        }

        /// <summary>
        /// Asynchronously initializes the feature levels. Only one initialization can run at any time.
        /// </summary>
        private async Task InitializeFeatureLevelsAsync()
        {
            // The whole body sits in try/finally so the notification client is started after every
            // attempt, including the early return and a failed server request.
            try
            {
                _isInitFeatureLevelsRunning = true;

                // An invalid name or port clears any pending request and cached levels and returns
                // without contacting the server, so callers see null feature levels.
                if (!IsServerNameAndPortIsValid(_serverName, _serverPort))
                {
                    lock (CommunicationService)
                    {
                        _initializeFeatureLevelsTask = null;
                        _featureLevels = null;
                    }

                    return;
                }

                // Only a caller that finds nothing loaded and nothing pending creates the request;
                // later callers find the task set and await the same one.
                lock (CommunicationService)
                {
                    if (_initializeFeatureLevelsTask == null &&
                        _featureLevels == null)
                    {
                        _initializeFeatureLevelsTask = CommunicationService.GetAvailableFeaturesAsync();
                    }
                }

                // The task is read outside the lock; it can be null when another caller already
                // finished and cleared it, and this call then relies on the _featureLevels that
                // caller stored.
                if (_initializeFeatureLevelsTask != null)
                {
                    try
                    {
                        _featureLevels = await _initializeFeatureLevelsTask;
                    }
                    catch (Exception)
                    {
                        // On failure the shared task is dropped so the next call sends a fresh
                        // request instead of awaiting the faulted one; the exception still reaches
                        // the caller.
                        lock (CommunicationService)
                        {
                            _initializeFeatureLevelsTask = null;
                        }

                        throw;
                    }

                    if (_featureLevels != null)
                    {
                        // ClientId 0 or less leaves ActiveClient unchanged; a positive id that is
                        // not a defined PpsClient value is stored as (PpsClient)0. Example: if 7
                        // were undefined, 0 would be stored.
                        if (_featureLevels.ClientId > 0)
                        {
                            ActiveClient = (PpsClient) (System.Enum.IsDefined(typeof(PpsClient), _featureLevels.ClientId)
                                ? _featureLevels.ClientId
                                : 0);
                        }

                        // Fire-and-forget: GetArticleStates is async void and calls
                        // GetUsedFeatureLevelAsync itself, which then finds _featureLevels already
                        // set and sends no second feature request.
                        GetArticleStates();
                    }
                }

                // Cleared after success so a later reset or endpoint change can create a new
                // request; _featureLevels now answers later calls.
                lock (CommunicationService)
                {
                    _initializeFeatureLevelsTask = null;
                }
            }
            finally
            {
                // With overlapping calls the first finally to run clears the shared flag, so calls
                // finishing after it skip starting the notification client again.
                if (_isInitFeatureLevelsRunning)
                {
                    StartInitializeNotificationsClient();
                }

                _isInitFeatureLevelsRunning = false;
            }
        }

        private async void StartInitializeNotificationsClient()
        {
            // Runs the hub setup on the thread pool; NotificationsActive defaults to false when no
            // feature levels are loaded, which makes InitializeNotificationsClient return at once.
            await Task.Run(() => { InitializeNotificationsClient(_featureLevels?.NotificationsActive ?? false, _serverName, _serverPort); });
        }

        /// <summary>
        /// With reset true the current endpoint is applied again, which discards loaded feature
        /// levels but keeps the session because name and port are unchanged; the levels are then
        /// loaded afresh.
        /// </summary>
        public async Task<bool> IsConnectionValigAsync(bool reset)
        {
            if (reset)
                ResetForTryConnectionAsync();
            return await IsFeatureLevelsLoadedAsync();
        }

        /// <summary>
        /// An invalid endpoint gives false; exceptions from the server request propagate.
        /// </summary>
        private async Task<bool> IsFeatureLevelsLoadedAsync()
        {
            if (_featureLevels == null)
            {
                await InitializeFeatureLevelsAsync();
            }

            return _featureLevels != null;
        }

        /// <summary>
        /// Runs synchronously; it only reapplies the stored endpoint through
        /// SetEndpointAddressOnly.
        /// </summary>
        private void ResetForTryConnectionAsync()
        {
            SetEndpointAddressOnly(_serverName, _serverPort);
        }

        /// <summary>
        /// Compares the server's entry for the feature with this class's constant. Example:
        /// ArticleInfo with minimum client level 3 and server level 5 is enabled for client level
        /// 5.
        /// </summary>
        public async Task<bool> IsFeatureEnabledAsync(ServerFeature feature)
        {
            return IsFeatureEnabled(await GetFeatureLevelAsync(feature), GetClientFeatureLevel(feature));
        }

        // returns true if featurelevel greater equal defined feature level.
        // Server level info must be 'greater than 0' otherwise the server is a unknown (feature off).
        private static bool IsFeatureEnabled(FeatureLevelItem featureLevel, int clientFeatureLevel)
        {
            // A null entry means the feature is not listed or no levels could be loaded; both
            // count as disabled.
            if (featureLevel == null)
                return false;
            // Example: client 5 with minimum 6 gives false; client 5 with minimum 0 also gives
            // false, because the minimum must be positive as well.
            return (clientFeatureLevel >= featureLevel.MinimumClientLevel) &&
                   (featureLevel.MinimumClientLevel > 0) &&
                   (featureLevel.ServerLevel > 0);
        }

        /// <summary>
        /// Each case awaits GetFeatureLevelsAsync, so the first query after an endpoint change
        /// triggers loading. An enum value without a case yields null, which every caller treats as
        /// unavailable.
        /// </summary>
        private async Task<FeatureLevelItem> GetFeatureLevelAsync(ServerFeature feature)
        {
            switch (feature)
            {
                case ServerFeature.MobileInfo:
                    return (await GetFeatureLevelsAsync())?.MobileInfo;

                case ServerFeature.ArticleInfo:
                    return (await GetFeatureLevelsAsync())?.ArticleInfo;

                case ServerFeature.StorePosition:
                    return (await GetFeatureLevelsAsync())?.StorePosition;

                case ServerFeature.StoreCommiss:
                    return (await GetFeatureLevelsAsync())?.StoreCommiss;

                case ServerFeature.Rebook:
                    return (await GetFeatureLevelsAsync())?.Rebook;

                case ServerFeature.StorePackage:
                    return (await GetFeatureLevelsAsync())?.StorePackage;
                
                case ServerFeature.DeliveryUnit:
                    return (await GetFeatureLevelsAsync())?.DeliveryUnit;
                
                case ServerFeature.DeliveryUnitItem:
                    return (await GetFeatureLevelsAsync())?.DeliveryUnitItem;

                case ServerFeature.ArticleState:
                    return (await GetFeatureLevelsAsync())?.ArticleState;
                
                default:
                    return null;
            }
        }

        /// <summary>
        /// Gives -1 for a feature without a case; GetUsedFeatureLevelAsync then returns -1 whenever
        /// the server minimum is 0 or more.
        /// </summary>
        private int GetClientFeatureLevel(ServerFeature feature)
        {
            switch (feature)
            {
                case ServerFeature.MobileInfo: return ClientFeatureLevelMobileInfo;
                case ServerFeature.ArticleInfo: return ClientFeatureLevelArticleInfo;
                case ServerFeature.StorePosition: return ClientFeatureLevelStorePosition;
                case ServerFeature.StoreCommiss: return ClientFeatureLevelStoreCommiss;
                case ServerFeature.Rebook: return ClientFeatureLevelRebook;
                case ServerFeature.StorePackage: return ClientFeatureLevelStorePackage;
                case ServerFeature.DeliveryUnit: return ClientFeatureLevelDeliveryUnit;
                case ServerFeature.DeliveryUnitItem: return ClientFeatureLevelDeliveryUnitItem;
                case ServerFeature.ArticleState: return ClientFeatureLevelArticleState;
                default: return -1;
            }
        }

        /// <summary>
        /// Level negotiation used by the data methods: -1 when the server does not list the feature
        /// or demands more than this client offers, otherwise the lower of both levels. Example:
        /// client 5, server 3, minimum 2 gives 3; client 4, server 5 gives 4; client 5, minimum 6
        /// gives -1.
        /// </summary>
        private async Task<int> GetUsedFeatureLevelAsync(ServerFeature feature)
        {
            FeatureLevelItem featureLevel = await GetFeatureLevelAsync(feature);
            int clientFeatureLevel = GetClientFeatureLevel(feature);

            if (featureLevel == null)
                return -1;
            if (clientFeatureLevel < featureLevel.MinimumClientLevel)
                return -1;
            // A server level of 0 or less passes through unchanged; it matches no case in the
            // switches, so each operation falls to its default branch.
            return Math.Min(clientFeatureLevel, featureLevel.ServerLevel);
        }

        #endregion

        #region IStockyardClient

        /// <summary>
        /// Replaces any previous token with the server's answer and clears the logout flag whatever
        /// that answer is; the result is true only when a token came back.
        /// </summary>
        public async Task<bool> InitiateSessionAsync(string username, string password)
        {
            SessionToken = await CommunicationService.GetSessionTokenAsync(username, password);
            _isLoggedOut = false;
            return IsSessionTokenValid;
        }

        /// <summary>
        /// Also called from SetEndpointAddressOnly on every endpoint change. Clearing the caches
        /// here means the next store and store-position requests go to the server again.
        /// </summary>
        public void ResetSession()
        {
            SessionToken = null;
            _isLoggedOut = true;
            ResetDataCache();
        }

        public bool IsSessionTokenValid => SessionToken != null;

        private SessionTokenV1 SessionToken { get; set; }

        /// <summary>
        /// Asynchronously keeps the session alive.
        /// </summary>
        /// <returns>True if session is alive. False otherwise.</returns>
        public async Task<bool> KeepSessionAliveAsync()
        {
            // Passes the current token even when it is null; how that is answered is up to the
            // communication service.
            return await CommunicationService.KeepSessionAliveAsync(SessionToken);
        }

        /// <summary>
        /// Snapshot of the user name only; a null token gives a null UserName rather than an
        /// exception.
        /// </summary>
        private class SessionTokenInfo : ISessionTokenInfo
        {
            public SessionTokenInfo(SessionTokenV1 token)
            {
                UserName = token?.UserName;
            }

            public string UserName { get; }
        }

        public ISessionTokenInfo GetSessionTokenInfo()
        {
            return new SessionTokenInfo(SessionToken);
        }

        private class LocFunctionsVisibility : IFunctionsVisibility
        {
            /// <summary>
            /// The only instance ever returned. Keep-carrier, transports and check-position are
            /// off, matching IsRebookKeepCarrierPossibleAsync, IsTransportListPossibleAsync and
            /// IsCheckPositionPossibleAsync, which all return false; default for a bool is false.
            /// </summary>
            public static readonly LocFunctionsVisibility Default = new LocFunctionsVisibility(
                rebook: true,
                rebookKeepCarrier: default,
                storeOverview: true,
                checkDeliveryUnits: true,
                viewDeliveryUnits: true,
                deliveryUnitsTransports: false,
                transports: false,
                checkPosition: false,
                articleQualityCheck: true,
                storeIn: true
            );

            public LocFunctionsVisibility(bool rebook, bool rebookKeepCarrier, bool storeOverview,
                bool checkDeliveryUnits, bool viewDeliveryUnits, bool deliveryUnitsTransports, bool transports,
                bool checkPosition, bool articleQualityCheck, bool storeIn)
            {
                Rebook = rebook;
                RebookKeepCarrier = rebookKeepCarrier;
                StoreOverview = storeOverview;
                CheckDeliveryUnits = checkDeliveryUnits;
                ViewDeliveryUnits = viewDeliveryUnits;
                DeliveryUnitsTransports = deliveryUnitsTransports;
                Transports = transports;
                CheckPosition = checkPosition;
                ArticleQualityCheck = articleQualityCheck;
                StoreIn = storeIn;
            }

            public bool Rebook { get; }
            public bool RebookKeepCarrier { get; }
            public bool StoreOverview { get; }
            public bool CheckDeliveryUnits { get; }
            public bool ViewDeliveryUnits { get; }
            public bool DeliveryUnitsTransports { get; }
            public bool Transports { get; }
            public bool CheckPosition { get; }
            public bool ArticleQualityCheck { get; }
            public bool StoreIn { get; }
        }

        /// <summary>
        /// The initial and the async visibility are the same fixed instance; server feature levels
        /// do not change it.
        /// </summary>
        public IFunctionsVisibility GetInitialFunctionsVisibility()
        {
            return LocFunctionsVisibility.Default;
        }

        public async Task<IFunctionsVisibility> GetFunctionsVisibilityAsync()
        {
            return await Task.FromResult(LocFunctionsVisibility.Default);
        }

        /// <summary>
        /// Union drops duplicates and keeps first-seen order. For clients other than CompFrc the
        /// result is ProductKey, ExternCode, StoragePositionKey, DeliveryUnitCode; for CompFrc no
        /// scan type starts a main action.
        /// </summary>
        public IEnumerable<ElectronicId.Type> GetValidMainElectronicIds()
        {
            if (ActiveClient == PpsClient.CompFrc)
                return Enumerable.Empty<ElectronicId.Type>();

            return GetValidArticleElectronicIdsForRebook()
                .Union(GetValidStorePositionElectronicIdsForRebook())
                .Union(GetValidDeliveryUnitListElectronicIds());
        }

        public MainActionByElectronicId GetMainActionByElectronicId(ElectronicId.Type type, string scancode)
        {
            if (ElectronicId.IsInternArticle(type) || // Article
                type == ElectronicId.Type.ExternCode || // ReceiptLabel
                ElectronicId.IsStoragePosition(type)) // StorePosition
                return MainActionByElectronicId.OpenRebook;

            if (type == ElectronicId.Type.DeliveryUnitCode) // DeliveryUnit
                return MainActionByElectronicId.ShowDeliveryUnitDetails;

            return MainActionByElectronicId.NoAction;
        }

        public IEnumerable<ISettingsPage> GetServerSettingsPages()
        {
            return Enumerable.Empty<ISettingsPage>();
        }

        #endregion

        #region IArticleInfoClient

        public async Task<IArticleInfo> GetArticleInfoAsync(string electronicId)
        {
            int clientFeatureLevel = await GetUsedFeatureLevelAsync(ServerFeature.ArticleInfo);

            switch (clientFeatureLevel)
            {
                case 1:
                    var elementV1 = await CommunicationService.GetElementV1Async(electronicId);
                    return elementV1 != null ? new ArticleProductInfo(elementV1) : null;
                case 2:
                    var elementV2 = await CommunicationService.GetElementV2Async(electronicId);
                    return elementV2 != null ? new ArticleProductInfo(elementV2) : null;
                case 3:
                    var elementV3 = await CommunicationService.GetElementV3Async(electronicId);
                    return elementV3 != null ? new ArticleProductInfo(elementV3) : null;
                case 4:
                    var elementV4 = await CommunicationService.GetElementV4Async(electronicId);
                    return elementV4 != null ? new ArticleProductInfo(elementV4) : null;
                case 5:
                    var elementV5 = await CommunicationService.GetElementV5Async(electronicId);
                    return elementV5 != null ? new ArticleProductInfo(elementV5) : null;
                default:
                    return null;
            }
        }

        /// <summary>
        /// Builds the filter locally; nothing is sent to the server until GetArticleListAsync
        /// receives it.
        /// </summary>
        public IArticleListFilter GetArticleListFilter(ArticleListViewType viewType, IStore store,
            IStorePosition storePosition)
        {
            return new ArticleListFilter(viewType, store, storePosition);
        }

        public bool IsArticleListFilterChanged(ArticleListViewType viewType)
        {
            // Die Liste muss im MobileClient beim öffnen einmalig geladen werden.
            // True würde aktuell eine aktuelle von einer alten Liste unterscheiden.
            // Als Referenz: iOS-Client implementiert dies analog.
            return false;
        }

        /// <summary>
        /// Level 1 has no filter endpoint and falls to the default, returning null like an
        /// unsupported feature; a null reply also gives null, an empty reply an empty array.
        /// </summary>
        public async Task<IEnumerable<IArticleInfo>> GetArticleListAsync(IArticleListFilter articleListFilter)
        {
            int clientFeatureLevel = await GetUsedFeatureLevelAsync(ServerFeature.ArticleInfo);

            switch (clientFeatureLevel)
            {
                case 2:
                    var elementsV2 = await CommunicationService.GetElementsByFilterIdV2Async(articleListFilter);
                    return elementsV2?.Select(e => new ArticleProductInfo(e)).ToArray();
                case 3:
                    var elementsV3 = await CommunicationService.GetElementsByFilterIdV3Async(articleListFilter);
                    return elementsV3?.Select(e => new ArticleProductInfo(e)).ToArray();
                case 4:
                    var elementsV4 = await CommunicationService.GetElementsByFilterIdV4Async(articleListFilter);
                    return elementsV4?.Select(e => new ArticleProductInfo(e)).ToArray();
                case 5:
                    var elementsV5 = await CommunicationService.GetElementsByFilterIdV5Async(articleListFilter);
                    return elementsV5?.Select(e => new ArticleProductInfo(e)).ToArray();
                default:
                    return null;
            }
        }

        /// <summary>
        /// Quality check, store-in and search all need article level 2, since the status-setting
        /// and search calls in this class start at level 2.
        /// </summary>
        public async Task<bool> IsArticleQualityCheckPossibleAsync()
        {
            int clientFeatureLevel = await GetUsedFeatureLevelAsync(ServerFeature.ArticleInfo);

            return clientFeatureLevel >= 2;
        }

        public async Task<bool> IsStoreInPossibleAsync()
        {
            int clientFeatureLevel = await GetUsedFeatureLevelAsync(ServerFeature.ArticleInfo);

            return clientFeatureLevel >= 2;
        }

        /// <summary>
        /// Only level 5 sets the fabrication hold; other levels do nothing and report no error.
        /// Unlike the other status methods there is no literal fallback, so
        /// ElementStateProvider.FabHold is used even when no state list was loaded.
        /// </summary>
        public async Task SetArticleFabricationHoldAsync(IArticleInfo article)
        {
            int clientFeatureLevel = await GetUsedFeatureLevelAsync(ServerFeature.ArticleInfo);

            switch (clientFeatureLevel)
            {
                case 5:
                    // Articles of other types are skipped without an error.
                    if (article is ArticleProductInfo productArticleV5)
                    {
                        int fabHoldId = ElementStateProvider.FabHold;
                        // A stack is addressed by PlanId, PlanLe and StackId, a single element by
                        // its Id; both forms carry IsFt.
                        if (productArticleV5.IsStack)
                        {
                            await CommunicationService.SetStackStatusV5(productArticleV5.PlanId,
                                productArticleV5.PlanLe, productArticleV5.StackId, productArticleV5.IsFt, fabHoldId);
                        }
                        else
                        {
                            await CommunicationService.SetElementStatusV5(productArticleV5.Id, productArticleV5.IsFt,
                                fabHoldId);
                        }

                        // The local state changes only after the server call returns; if that call
                        // throws, the article keeps its old state.
                        productArticleV5.State.OriginalValue = fabHoldId;
                    }

                    break;
            }
        }

        /// <summary>
        /// Same pattern as the fabrication hold, but for levels 2 to 5; levels 2 to 4 have no stack
        /// form and always update the single element.
        /// </summary>
        public async Task SetArticleQualityCheckHoldAsync(IArticleInfo article)
        {
            int clientFeatureLevel = await GetUsedFeatureLevelAsync(ServerFeature.ArticleInfo);

            switch (clientFeatureLevel)
            {
                case 2:
                    if (article is ArticleProductInfo productArticleV2)
                    {
                        // The provider's id is used once a state list was loaded, otherwise the
                        // literal on this line. The value sent is the same one written into
                        // OriginalValue below, so the local state matches what was requested.
                        int qcHoldId = _isStateListAvailable ? ElementStateProvider.QcHold : 58; // QCHold
                        await CommunicationService.SetElementStatusV2(productArticleV2.Id, productArticleV2.IsFt,
                            qcHoldId);
                        productArticleV2.State.OriginalValue = qcHoldId;
                    }

                    break;
                case 3:
                    if (article is ArticleProductInfo productArticleV3)
                    {
                        int qcHoldId = _isStateListAvailable ? ElementStateProvider.QcHold : 58; // QCHold
                        await CommunicationService.SetElementStatusV3(productArticleV3.Id, productArticleV3.IsFt,
                            qcHoldId);
                        productArticleV3.State.OriginalValue = qcHoldId;
                    }

                    break;
                case 4:
                    if (article is ArticleProductInfo productArticleV4)
                    {
                        int qcHoldId = _isStateListAvailable ? ElementStateProvider.QcHold : 58; // QCHold
                        await CommunicationService.SetElementStatusV4(productArticleV4.Id, productArticleV4.IsFt,
                            qcHoldId);
                        productArticleV4.State.OriginalValue = qcHoldId;
                    }

                    break;
                case 5:
                    if (article is ArticleProductInfo productArticleV5)
                    {
                        int qcHoldId = _isStateListAvailable ? ElementStateProvider.QcHold : 58; // QCHold;
                        if (productArticleV5.IsStack)
                        {
                            await CommunicationService.SetStackStatusV5(productArticleV5.PlanId,
                                productArticleV5.PlanLe, productArticleV5.StackId, productArticleV5.IsFt, qcHoldId);
                        }
                        else
                        {
                            await CommunicationService.SetElementStatusV5(productArticleV5.Id, productArticleV5.IsFt,
                                qcHoldId);
                        }

                        productArticleV5.State.OriginalValue = qcHoldId;
                    }

                    break;
            }
        }

        /// <summary>
        /// Puts the article back into the inventory state with the same level dispatch and fallback
        /// rule as the hold methods.
        /// </summary>
        public async Task ResetArticleQualityCheckAsync(IArticleInfo article)
        {
            int clientFeatureLevel = await GetUsedFeatureLevelAsync(ServerFeature.ArticleInfo);

            switch (clientFeatureLevel)
            {
                case 2:
                    if (article is ArticleProductInfo productArticleV2)
                    {
                        int inventoryId = _isStateListAvailable ? ElementStateProvider.Inventory : 60; // Inventory
                        await CommunicationService.SetElementStatusV2(productArticleV2.Id, productArticleV2.IsFt,
                            inventoryId);
                        productArticleV2.State.OriginalValue = inventoryId;
                    }

                    break;
                case 3:
                    if (article is ArticleProductInfo productArticleV3)
                    {
                        int inventoryId = _isStateListAvailable ? ElementStateProvider.Inventory : 60; // Inventory
                        await CommunicationService.SetElementStatusV3(productArticleV3.Id, productArticleV3.IsFt,
                            inventoryId);
                        productArticleV3.State.OriginalValue = inventoryId;
                    }

                    break;
                case 4:
                    if (article is ArticleProductInfo productArticleV4)
                    {
                        int inventoryId = _isStateListAvailable ? ElementStateProvider.Inventory : 60; // Inventory
                        await CommunicationService.SetElementStatusV4(productArticleV4.Id, productArticleV4.IsFt,
                            inventoryId);
                        productArticleV4.State.OriginalValue = inventoryId;
                    }

                    break;
                case 5:
                    if (article is ArticleProductInfo productArticleV5)
                    {
                        int inventoryId = _isStateListAvailable ? ElementStateProvider.Inventory : 60; // Inventory;
                        if (productArticleV5.IsStack)
                        {
                            await CommunicationService.SetStackStatusV5(productArticleV5.PlanId,
                                productArticleV5.PlanLe, productArticleV5.StackId, productArticleV5.IsFt, inventoryId);
                        }
                        else
                        {
                            await CommunicationService.SetElementStatusV5(productArticleV5.Id, productArticleV5.IsFt,
                                inventoryId);
                        }

                        productArticleV5.State.OriginalValue = inventoryId;
                    }

                    break;
            }
        }

        /// <summary>
        /// A status change like the others: nothing is deleted, and the article object stays usable
        /// with its new state.
        /// </summary>
        public async Task ScrapArticleAsync(IArticleInfo article)
        {
            int clientFeatureLevel = await GetUsedFeatureLevelAsync(ServerFeature.ArticleInfo);

            switch (clientFeatureLevel)
            {
                case 2:
                    if (article is ArticleProductInfo productArticleV2)
                    {
                        int scrappedId = _isStateListAvailable ? ElementStateProvider.Scrapped : 76; // Scrapped
                        await CommunicationService.SetElementStatusV2(productArticleV2.Id, productArticleV2.IsFt,
                            scrappedId);
                        productArticleV2.State.OriginalValue = scrappedId;
                    }

                    break;
                case 3:
                    if (article is ArticleProductInfo productArticleV3)
                    {
                        int scrappedId = _isStateListAvailable ? ElementStateProvider.Scrapped : 76; // Scrapped
                        await CommunicationService.SetElementStatusV3(productArticleV3.Id, productArticleV3.IsFt,
                            scrappedId);
                        productArticleV3.State.OriginalValue = scrappedId;
                    }

                    break;
                case 4:
                    if (article is ArticleProductInfo productArticleV4)
                    {
                        int scrappedId = _isStateListAvailable ? ElementStateProvider.Scrapped : 76; // Scrapped
                        await CommunicationService.SetElementStatusV4(productArticleV4.Id, productArticleV4.IsFt,
                            scrappedId);
                        productArticleV4.State.OriginalValue = scrappedId;
                    }

                    break;
                case 5:
                    if (article is ArticleProductInfo productArticleV5)
                    {
                        int scrappedId = _isStateListAvailable ? ElementStateProvider.Scrapped : 76; // Scrapped;
                        if (productArticleV5.IsStack)
                        {
                            await CommunicationService.SetStackStatusV5(productArticleV5.PlanId,
                                productArticleV5.PlanLe, productArticleV5.StackId, productArticleV5.IsFt, scrappedId);
                        }
                        else
                        {
                            await CommunicationService.SetElementStatusV5(productArticleV5.Id, productArticleV5.IsFt,
                                scrappedId);
                        }

                        productArticleV5.State.OriginalValue = scrappedId;
                    }

                    break;
            }
        }

        #endregion

        #region IArticleSearchClient

        /// <summary>
        /// Same level-2 threshold as the quality-check and store-in checks.
        /// </summary>
        public async Task<bool> IsArticleSearchPossibleAsync()
        {
            int clientFeatureLevel = await GetUsedFeatureLevelAsync(ServerFeature.ArticleInfo);

            return clientFeatureLevel >= 2;
        }

        /// <summary>
        /// Guards the hub connection fields and the reconnect flag in the notification section; it
        /// is declared here but used only there.
        /// </summary>
        private readonly object _hubConnectionLock = new object();

        /// <summary>
        /// The result is NotFound for an empty reply and for any level without a case; otherwise
        /// the total count equals the number of hits returned. Each hit carries its current store
        /// position when the server sends one.
        /// </summary>
        public async Task<ArticleSearchResult> GetArticleSearchResultAsync(string searchText)
        {
            ArticleSearchResult articleSearchResult = null;
            int clientFeatureLevel = await GetUsedFeatureLevelAsync(ServerFeature.ArticleInfo);

            switch (clientFeatureLevel)
            {
                case 2:
                    var elementsV2 = (await CommunicationService.GetElementsBySearchV2Async(searchText)).ToArray();
                    if (elementsV2.Any())
                    {
                        var articlePositionsV2 = elementsV2.Select(e => new ArticleProductInfoPosition(e,
                            e.CurrentStorePosition != null ? new StorePosition(e.CurrentStorePosition) : null)).ToArray();
                        articleSearchResult = new ArticleSearchResult(articlePositionsV2, articlePositionsV2.Length);
                    }

                    break;
                case 3:
                    var elementsV3 = (await CommunicationService.GetElementsBySearchV3Async(searchText)).ToArray();
                    if (elementsV3.Any())
                    {
                        var articlePositionsV3 = elementsV3.Select(e => new ArticleProductInfoPosition(e,
                            e.CurrentStorePosition != null ? new StorePosition(e.CurrentStorePosition) : null)).ToArray();
                        articleSearchResult = new ArticleSearchResult(articlePositionsV3, articlePositionsV3.Length);
                    }

                    break;
                case 4:
                    var elementsV4 = (await CommunicationService.GetElementsBySearchV4Async(searchText)).ToArray();
                    if (elementsV4.Any())
                    {
                        var articlePositionsV4 = elementsV4.Select(e => new ArticleProductInfoPosition(e,
                            e.CurrentStorePosition != null ? new StorePosition(e.CurrentStorePosition) : null)).ToArray();
                        articleSearchResult = new ArticleSearchResult(articlePositionsV4, articlePositionsV4.Length);
                    }

                    break;
                case 5:
                    var elementsV5 = (await CommunicationService.GetElementsBySearchV5Async(searchText)).ToArray();
                    if (elementsV5.Any())
                    {
                        var articlePositionsV5 = elementsV5.Select(e => new ArticleProductInfoPosition(e,
                            e.CurrentStorePosition != null ? new StorePosition(e.CurrentStorePosition) : null)).ToArray();
                        articleSearchResult = new ArticleSearchResult(articlePositionsV5, articlePositionsV5.Length);
                    }

                    break;
            }

            return articleSearchResult ?? ArticleSearchResult.NotFound;
        }

        /// <summary>
        /// Position checks accept the same scan types as rebook.
        /// </summary>
        public IEnumerable<ElectronicId.Type> GetValidArticleElectronicIdsForCheckPosition()
        {
            return GetValidArticleElectronicIdsForRebook();
        }

        #endregion

        #region IRebookClient

        public async Task<bool> IsRebookKeepCarrierPossibleAsync()
        {
            return await Task.FromResult(false);
        }

        /// <summary>
        /// Any positive rebook level allows the single rebook; the multi rebook needs level 2.
        /// </summary>
        public async Task<bool> IsRebookPossibleAsync()
        {
            int clientFeatureLevel = await GetUsedFeatureLevelAsync(ServerFeature.Rebook);

            return clientFeatureLevel >= 1;
        }

        /// <summary>
        /// Single rebook. Unknown levels throw NotImplementedException; a rebook the server refuses
        /// without doAnyway is NotPossible (see RebookResultAsync), any other failed call throws.
        /// </summary>
        public async Task<RebookResult> RebookAsync(IArticleInfo article, IStorePosition destination, bool doAnyway,
            IStoreCommiss storeCommiss, ITransport transport, bool? keepCarrier)
        {
            // Level 1 sends plain ids and needs non-null storeCommiss and transport; levels 2 and
            // up send one DTO built from the article. Example: at level 5 a stack article is sent
            // with IsStack true, DrawingId = PlanId, DrawingLe = PlanLe and StackId.
            int clientFeatureLevel = await GetUsedFeatureLevelAsync(ServerFeature.Rebook);

            switch (clientFeatureLevel)
            {
                case 1:
                    return await RebookResultAsync(CommunicationService.RebookV1Async(
                        article.PackageId,
                        ((ArticleProductInfo) article).IsFt,
                        destination.Id,
                        doAnyway,
                        storeCommiss.Id,
                        transport.Id), doAnyway);
                case 2:
                    // The cast throws InvalidCastException for article types other than
                    // ArticleProductInfo; only a null article reaches the NotPossible return.
                    var productArticleV2 = (ArticleProductInfo) article;
                    if (productArticleV2 == null) return RebookResult.NotPossible;
                    var elementRebookDtoV2 = new ElementRebookDtoV2
                    {
                        PackageId = productArticleV2.PackageId,
                        IsFt = productArticleV2.IsFt
                    };
                    return await RebookResultAsync(CommunicationService.RebookV2Async(elementRebookDtoV2, destination.Id, doAnyway), doAnyway);
                case 3:
                    var productArticleV3 = (ArticleProductInfo) article;
                    if (productArticleV3 == null) return RebookResult.NotPossible;
                    var elementRebookDtoV3 = new ElementRebookDtoV3
                    {
                        PackageId = productArticleV3.PackageId,
                        IsFt = productArticleV3.IsFt
                    };
                    return await RebookResultAsync(CommunicationService.RebookV3Async(elementRebookDtoV3, destination.Id, doAnyway), doAnyway);
                case 4:
                    var productArticleV4 = (ArticleProductInfo) article;
                    if (productArticleV4 == null) return RebookResult.NotPossible;
                    var elementRebookDtoV4 = new ElementRebookDtoV4
                    {
                        PackageId = productArticleV4.PackageId,
                        IsFt = productArticleV4.IsFt
                    };

                    // A rack is rebooked by its rack number alone; the DTO is replaced, so
                    // PackageId and IsFt are not sent.
                    if (productArticleV4.IsRack)
                    {
                        elementRebookDtoV4 = new ElementRebookDtoV4
                        {
                            RackNumber = productArticleV4.RackNr
                        };
                    }

                    return await RebookResultAsync(CommunicationService.RebookV4Async(new List<ElementRebookDtoV4> {elementRebookDtoV4},
                        destination.Id, doAnyway), doAnyway);
                case 5:
                    var productArticleV5 = (ArticleProductInfo) article;
                    if (productArticleV5 == null) return RebookResult.NotPossible;
                    var elementRebookDtoV5 = new ElementRebookDtoV5
                    {
                        PackageId = productArticleV5.PackageId,
                        IsFt = productArticleV5.IsFt
                    };

                    if (productArticleV5.IsRack)
                    {
                        elementRebookDtoV5 = new ElementRebookDtoV5
                        {
                            RackNumber = productArticleV5.RackNr
                        };
                    }

                    // Checked after the rack test, so an article flagged as both rack and stack is
                    // sent in the stack form.
                    if (productArticleV5.IsStack)
                    {
                        elementRebookDtoV5 = new ElementRebookDtoV5
                        {
                            IsStack = true,
                            DrawingId = productArticleV5.PlanId,
                            DrawingLe = productArticleV5.PlanLe,
                            StackId = productArticleV5.StackId,
                            IsFt = productArticleV5.IsFt
                        };
                    }
                    
                    return await RebookResultAsync(CommunicationService.RebookV5Async(new List<ElementRebookDtoV5> {elementRebookDtoV5},
                        destination.Id,
                        doAnyway), doAnyway);

                default:
                    // Reached for -1 (feature missing) as well as unknown levels, so callers
                    // should check IsRebookPossibleAsync first.
                    throw new NotImplementedException();
            }
        }

        /// <summary>
        /// The contract's rebook operations return nothing: the server refuses a rebook it would
        /// not do (a conflict) with a sender fault unless doAnyway is set. That refusal is
        /// NotPossible, so the caller may ask and then rebook anyway; other faults throw.
        /// </summary>
        private static async Task<RebookResult> RebookResultAsync(Task rebook, bool doAnyway)
        {
            // With doAnyway true the filter does not match and even sender faults propagate;
            // receiver faults and all other exceptions always propagate.
            try
            {
                await rebook;
                return RebookResult.Ok;
            }
            catch (FaultException e) when (!doAnyway && e.Code.IsSenderFault)
            {
                return RebookResult.NotPossible;
            }
        }

        #endregion
        
        #region IMultiRebookClient

        /// <summary>
        /// The multi-article overload has cases only for levels 2 to 5, hence the threshold 2.
        /// </summary>
        public async Task<bool> IsMultiRebookPossibleAsync()
        {
            int clientFeatureLevel = await GetUsedFeatureLevelAsync(ServerFeature.Rebook);
            return clientFeatureLevel >= 2;
        }

        /// <summary>
        /// Both rack-number options report false; the rackNumber argument of the multi rebook is
        /// still placed in non-rack DTOs at levels 4 and 5.
        /// </summary>
        public async Task<bool> IsMultiRebookSetRackNumberPossibleAsync()
        {
            return await Task.FromResult(false);
        }

        public async Task<bool> IsMultiRebookRackNumberNeededAsync()
        {
            return await Task.FromResult(false);
        }

        public async Task<RebookResult> RebookAsync(IEnumerable<IArticleInfo> articleList, IStorePosition destination,
            bool doAnyway, string rackNumber, bool? keepCarrier)
        {
            // Every article is cast to ArticleProductInfo, which throws for other types; the
            // projections are deferred, so the casts and DTO creation happen when the sequence is
            // enumerated during the rebook call.
            int clientFeatureLevel = await GetUsedFeatureLevelAsync(ServerFeature.Rebook);

            switch (clientFeatureLevel)
            {
                case 2:
                    var elementRebookDtosV2 = articleList.Cast<ArticleProductInfo>().Select(product =>
                        new ElementRebookDtoV2
                        {
                            PackageId = product.PackageId,
                            IsFt = product.IsFt
                        });
                    return await RebookResultAsync(CommunicationService.RebookV2Async(elementRebookDtosV2, destination.Id, doAnyway), doAnyway);
                case 3:
                    var elementRebookDtosV3 = articleList.Cast<ArticleProductInfo>().Select(product =>
                        new ElementRebookDtoV3
                        {
                            PackageId = product.PackageId,
                            IsFt = product.IsFt
                        });
                    return await RebookResultAsync(CommunicationService.RebookV3Async(elementRebookDtosV3, destination.Id, doAnyway), doAnyway);
                case 4:
                    var elementRebookDtosV4 = articleList.Cast<ArticleProductInfo>().Select(product =>
                    {
                        // Racks keep their own rack number; all other packages get the rackNumber
                        // argument, which may be null.
                        if (product.IsRack)
                        {
                            return new ElementRebookDtoV4
                            {
                                RackNumber = product.RackNr
                            };
                        }

                        return new ElementRebookDtoV4
                        {
                            PackageId = product.PackageId,
                            IsFt = product.IsFt,
                            RackNumber = rackNumber
                        };
                    });

                    return await RebookResultAsync(CommunicationService.RebookV4Async(elementRebookDtosV4, destination.Id, doAnyway), doAnyway);
                case 5:
                    var elementRebookDtosV5 = articleList.Cast<ArticleProductInfo>().Select(product =>
                    {
                        if (product.IsRack)
                        {
                            return new ElementRebookDtoV5
                            {
                                RackNumber = product.RackNr
                            };
                        }

                        // Here the rack test runs before the stack test, so an article that is
                        // both is sent as a rack, while the single-article overload sends it as a
                        // stack.
                        if (product.IsStack)
                        {
                            return new ElementRebookDtoV5
                            {
                                IsStack = true,
                                DrawingId = product.PlanId,
                                DrawingLe = product.PlanLe,
                                StackId = product.StackId,
                                IsFt = product.IsFt
                            };
                        }
                        
                        return new ElementRebookDtoV5
                        {
                            PackageId = product.PackageId,
                            IsFt = product.IsFt,
                            RackNumber = rackNumber
                        };
                    });

                    return await RebookResultAsync(CommunicationService.RebookV5Async(elementRebookDtosV5, destination.Id, doAnyway), doAnyway);

                default:
                    throw new NotImplementedException();
            }
        }

        /// <summary>
        /// Awaits the level so feature levels get loaded, then throws NotImplementedException
        /// whatever the level.
        /// </summary>
        public async Task<RebookResult> RebookByPositionsAsync(IStorePosition source, IStorePosition destination,
            bool doAnyway, bool? keepCarrier)
        {
            await GetUsedFeatureLevelAsync(ServerFeature.Rebook);
            // Kann nicht unterstützt werden, lediglich über einen globalen Plan-Id umzulagern.
            throw new NotImplementedException();
        }

        public IEnumerable<ElectronicId.Type> GetValidArticleElectronicIdsForRebook()
        {
            if (ActiveClient == PpsClient.CompFrc)
                return new[]
                {
                    ElectronicId.Type.ProductKey, // IntArticle
                    ElectronicId.Type.ExternCode,
                };

            return new[]
            {
                ElectronicId.Type.ProductKey, // IntArticle
                ElectronicId.Type.ExternCode,
            };
        }

        /// <summary>
        /// CompFrc also accepts carrier store position codes; other clients accept only plain store
        /// position keys.
        /// </summary>
        public IEnumerable<ElectronicId.Type> GetValidStorePositionElectronicIdsForRebook()
        {
            if (ActiveClient == PpsClient.CompFrc)
                return new[]
                {
                    ElectronicId.Type.StoragePositionKey,
                    ElectronicId.Type.CarrierStoragePositionCode,
                };

            return new[]
            {
                ElectronicId.Type.StoragePositionKey,
            };
        }

        /// <summary>
        /// Both plain and carrier store positions lead to a rebook. Every other scan type is
        /// NoAction.
        /// </summary>
        public MultiRebookActionByElectronicId GetMultiRebookActionByElectronicId(ArticleListViewType parentViewType,
            ElectronicId.Type type, string scancode)
        {
            if (ElectronicId.IsCarrierStoragePosition(type) ||
                ElectronicId.IsStoragePosition(
                    type)) // Eigentlich nicht nötig, da ArticleRebookView schon nur Carrier-StorePositions erlaubt.
                return MultiRebookActionByElectronicId.SetDestination;

            return MultiRebookActionByElectronicId.NoAction;
        }

        /// <summary>
        /// The scan type is sent as its integer enum value. Levels below 4, including an
        /// unsupported feature, give an empty string instead of null.
        /// </summary>
        public async Task<string> GetRackNumberByElectronicIdAsync(ElectronicId.Type type, string scancode)
        {
            int clientFeatureLevel = await GetUsedFeatureLevelAsync(ServerFeature.Rebook);

            switch (clientFeatureLevel)
            {
                case 4:
                    return await CommunicationService.GetRackNumberByElectronicIdV4Async((int)type, scancode);
                case 5:
                    return await CommunicationService.GetRackNumberByElectronicIdV5Async((int)type, scancode);
                default:
                    return String.Empty;
            }
        }

        #endregion

        #region IStoreOverviewClient

        /// <summary>
        /// Store positions and store packages must both be usable; the package level is queried
        /// only when the position level passes.
        /// </summary>
        public async Task<bool> IsStorePositionListPossibleAsync()
        {
            var available = await GetUsedFeatureLevelAsync(ServerFeature.StorePosition) >= 1;
            if (available)
                available = await GetUsedFeatureLevelAsync(ServerFeature.StorePackage) >= 1;
            return available;
        }

        /// <summary>
        /// Alias to Rebook REST service: IRebookRestService.GetLagerplatzGruppen or IRebookRestService.GetLagerplatzGruppenV2 or IRebookRestService.GetLagerplatzGruppenV3 
        /// Result will be cached.
        /// </summary>
        public async Task<IEnumerable<IStore>> GetStoreListAsync(bool forceGetFromServer)
        {
            // A null server reply caches an empty dictionary, so later calls without
            // forceGetFromServer return no stores until the cache is reset. ToDictionary throws if
            // two stores share an Id.
            if (_stores == null | forceGetFromServer)
            {
                IEnumerable<IStore> stores = await GetStoreListFromServerAsync();
                _stores = (stores ?? Enumerable.Empty<IStore>()).ToDictionary(d => d.Id);
            }

            return _stores.Values;
        }

        /// <summary>
        /// These calls pass the session token explicitly. An unsupported level gives null, which
        /// GetStoreListAsync turns into an empty cache.
        /// </summary>
        private async Task<Store[]> GetStoreListFromServerAsync()
        {
            int usedFeatureLevel = await GetUsedFeatureLevelAsync(ServerFeature.StorePosition);
            switch (usedFeatureLevel)
            {
                case 1:
                    return (await CommunicationService.GetLagerplatzGruppenV1Async(SessionToken))
                        .Select(e => new Store(e)).ToArray();
                case 2:
                    return (await CommunicationService.GetLagerplatzGruppenV2Async(SessionToken))
                        .Select(e => new Store(e)).ToArray();
                case 3:
                    return (await CommunicationService.GetLagerplatzGruppenV3Async(SessionToken))
                        .Select(e => new Store(e)).ToArray();
                case 4:
                    return (await CommunicationService.GetLagerplatzGruppenV4Async(SessionToken))
                        .Select(e => new Store(e)).ToArray();
                case 5:
                    return (await CommunicationService.GetLagerplatzGruppenV5Async(SessionToken))
                        .Select(e => new Store(e)).ToArray();
                default:
                    return null;
            }
        }

        /// <summary>
        /// Constant true; nothing in this class changes it.
        /// </summary>
        public bool IsStorePosListSessionValidation { get; } = true;

        /// <summary>
        /// Each level calls its own by-id endpoint; a missing position or an unsupported level
        /// gives null.
        /// </summary>
        public async Task<IStorePosition> GetStorePositionAsync(int id)
        {
            int clientFeatureLevel = await GetUsedFeatureLevelAsync(ServerFeature.StorePosition);

            switch (clientFeatureLevel)
            {
                case 1:
                    var positionV1 = await CommunicationService.GetLagerplatzV1Async(id);
                    return positionV1 != null ? new StorePosition(positionV1) : null;
                case 2:
                    var positionV2 = await CommunicationService.GetLagerplatzV2Async(id);
                    return positionV2 != null ? new StorePosition(positionV2) : null;
                case 3:
                    var positionV3 = await CommunicationService.GetLagerplatzV3Async(id);
                    return positionV3 != null ? new StorePosition(positionV3) : null;
                case 4:
                    var positionV4 = await CommunicationService.GetLagerplatzV4Async(id);
                    return positionV4 != null ? new StorePosition(positionV4) : null;
                case 5:
                    var positionV5 = await CommunicationService.GetLagerplatzV5Async(id);
                    return positionV5 != null ? new StorePosition(positionV5) : null;
                default:
                    return null;
            }
        }

        public IEnumerable<ElectronicId.Type> GetValidStorePositionElectronicIdsForCheckPosition()
        {
            return GetValidStorePositionElectronicIdsForRebook();
        }

        /// <summary>
        /// Same dispatch as the id overload, but the key is the scanned electronic id.
        /// </summary>
        public async Task<IStorePosition> GetStorePositionAsync(string electronicId)
        {
            int clientFeatureLevel = await GetUsedFeatureLevelAsync(ServerFeature.StorePosition);

            switch (clientFeatureLevel)
            {
                case 1:
                    var positionV1 = await CommunicationService.GetLagerplatzV1Async(electronicId);
                    return positionV1 != null ? new StorePosition(positionV1) : null;
                case 2:
                    var positionV2 = await CommunicationService.GetLagerplatzV2Async(electronicId);
                    return positionV2 != null ? new StorePosition(positionV2) : null;
                case 3:
                    var positionV3 = await CommunicationService.GetLagerplatzV3Async(electronicId);
                    return positionV3 != null ? new StorePosition(positionV3) : null;
                case 4:
                    var positionV4 = await CommunicationService.GetLagerplatzV4Async(electronicId);
                    return positionV4 != null ? new StorePosition(positionV4) : null;
                case 5:
                    var positionV5 = await CommunicationService.GetLagerplatzV5Async(electronicId);
                    return positionV5 != null ? new StorePosition(positionV5) : null;
                default:
                    return null;
            }
        }

        /// <summary>
        /// Alias to Rebook REST service: IRebookRestService.GetLagerplaetze
        /// </summary>
        public async Task<IEnumerable<IStorePosition>> GetStorePositionListAsync(int storeId,
            bool forceGetFromServer = false)
        {
            // The lookup is rebuilt from one store's positions, so it holds one store at a time:
            // loading store 2 after store 1 drops store 1, and asking for store 1 again goes to
            // the server. A store without positions is never found by Contains, so it is fetched
            // on every call.
            if (_storepositions == null || !_storepositions.Contains(storeId) || forceGetFromServer)
            {
                IEnumerable<IStorePosition> storePositions = await GetStorePositionListFromServerAsync(storeId);
                _storepositions = (storePositions ?? Enumerable.Empty<IStorePosition>()).ToLookup(e => e.StoreId);
            }

            // An ILookup indexer returns an empty sequence for a missing key, so a failed load
            // yields no positions rather than an exception.
            return _storepositions[storeId];
        }

        /// <summary>
        /// Positions are wrapped in StorePosition at every level; an unsupported level returns
        /// null, which the caller caches as empty.
        /// </summary>
        private async Task<StorePosition[]> GetStorePositionListFromServerAsync(int storeId)
        {
            int usedFeatureLevel = await GetUsedFeatureLevelAsync(ServerFeature.StorePosition);
            switch (usedFeatureLevel)
            {
                case 1:
                    return (await CommunicationService.GetLagerplaetzeV1(storeId))
                        .Select(e => new StorePosition(e))
                        .ToArray();
                case 2:
                    return (await CommunicationService.GetLagerplaetzeV2(storeId))
                        .Select(e => new StorePosition(e))
                        .ToArray();
                case 3:
                    return (await CommunicationService.GetLagerplaetzeV3(storeId))
                        .Select(e => new StorePosition(e))
                        .ToArray();
                case 4:
                    return (await CommunicationService.GetLagerplaetzeV4(storeId))
                        .Select(e => new StorePosition(e))
                        .ToArray();
                case 5:
                    return (await CommunicationService.GetLagerplaetzeV5(storeId))
                        .Select(e => new StorePosition(e))
                        .ToArray();
                default:
                    return null;
            }
        }

        /// <summary>
        /// Alias to Rebook REST service: IRebookRestService.GetLagerplaetzeExt
        /// Result will NOT cached.
        /// </summary>
        /// <param name="storeId"></param>
        /// <param name="forceGetStorePosFromServer">True forces that storePositions will loaded from server. (Load dependency)</param>
        /// <returns></returns>
        public async Task<IStorePositionWithPackages[]> GetStorePackageShortListAsync(int storeId,
            bool forceGetStorePosFromServer = false)
        {
            // Starts as an empty array so unsupported levels return no entries rather than null.
            IStorePositionWithPackages[] storePositionWithPackages = new IStorePositionWithPackages[] { };
            int clientFeatureLevel = await GetUsedFeatureLevelAsync(ServerFeature.StorePackage);

            switch (clientFeatureLevel)
            {
                // Level 1 has a single server call that returns positions with their packages;
                // levels 2 to 5 combine the cached positions with a package query in
                // InnerGetStorePackageShortListAsync.
                case 1:
                    var ext1List = await CommunicationService.GetLagerplaetzeExtV1Async(storeId);
                    storePositionWithPackages = ext1List.Select(e => new StorePositionWithPackages(e)).ToArray();
                    break;
                case 2:
                case 3:
                case 4:
                case 5:
                    storePositionWithPackages = (await InnerGetStorePackageShortListAsync(storeId, forceGetStorePosFromServer)).ToArray();
                    break;
            }

            return storePositionWithPackages;
        }

        private async Task<List<IStorePositionWithPackages>> InnerGetStorePackageShortListAsync(int storeId, bool forceGetStorePosFromServer = false)
        {
            // The position cache must hold this store before
            // GetStorePackagesByStoreIdFromServerAsync runs, because that method reads the store's
            // position ids from it.
            if (forceGetStorePosFromServer || _storepositions == null || !_storepositions.Contains(storeId))
            {
                // Forcing the load replaces the cache with this store's positions even when
                // another store is cached.
                await GetStorePositionListAsync(storeId, true);
            }

            var resultList = new List<IStorePositionWithPackages>();

            var packageList = await GetStorePackagesByStoreIdFromServerAsync(storeId);

            // Each position gets the packages whose StorePositionId matches its Id; a position
            // without packages still appears in the result.
            foreach (var storePosition in _storepositions[storeId])
            {
                var filteredPackages = packageList.Where(e => e.StorePositionId == storePosition.Id);
                resultList.Add(new StorePositionWithPackages(storePosition, filteredPackages));
            }
            return resultList;
        }

        /// <summary>
        /// Alias to Rebook REST service: IRebookRestService.GetPackagesByStorePositionId or IRebookRestService.GetPackagesByStorePositionIdV2 
        /// </summary>
        /// <param name="storePosition"></param>
        /// <returns></returns>
        public async Task<IStorePackage[]> GetStorePositionPackagesAsync(IStorePosition storePosition)
        {
            // Level 1 builds packages without their position, levels 2 to 5 attach the given
            // position; unsupported levels return null.
            int clientFeatureLevel = await GetUsedFeatureLevelAsync(ServerFeature.StorePackage);

            switch (clientFeatureLevel)
            {
                case 1:
                    var packagesV1 = await CommunicationService.GetPackagesByStorePositionIdV1Async(storePosition.Id);
                    return packagesV1.Select(e => new StorePackage(e)).ToArray();

                case 2:
                    var packagesV2 = await CommunicationService.GetPackagesByStorePositionIdV2Async(storePosition.Id);
                    return packagesV2.Select(e => new StorePackage(storePosition, e)).ToArray();

                case 3:
                    var packagesV3 = await CommunicationService.GetPackagesByStorePositionIdV3Async(storePosition.Id);
                    return packagesV3.Select(e => new StorePackage(storePosition, e)).ToArray();

                case 4:
                    var packagesV4 = await CommunicationService.GetPackagesByStorePositionIdV4Async(storePosition.Id);
                    return packagesV4.Select(e => new StorePackage(storePosition, e)).ToArray();

                case 5:
                    var packagesV5 = await CommunicationService.GetPackagesByStorePositionIdV5Async(storePosition.Id);
                    return packagesV5.Select(e => new StorePackage(storePosition, e)).ToArray();

                default:
                    return null;
            }
        }

        public bool IsStorePosListSearchEnabled(StorePosListViewType viewType)
        {
            return true;
        }

        #endregion

        #region IDeliveryUnit

        /// <summary>
        /// Any positive delivery-unit level enables the delivery-unit functions.
        /// </summary>
        public async Task<bool> IsDeliveryUnitPossibleAsync()
        {
            var clientFeatureLevel = await GetUsedFeatureLevelAsync(ServerFeature.DeliveryUnit); 
            return clientFeatureLevel >= 1;
        }

        /// <summary>
        /// Blocks the calling thread through Result until the level is known, which can include
        /// loading the feature levels from the server.
        /// </summary>
        public IDeliveryUnitListFilter GetDeliveryUnitListFilter(DeliveryUnitListViewType viewType)
        {
            return InnerGetDeliveryUnitListFilter(viewType).Result;
        }

        /// <summary>
        /// Each level has its own filter factory, which also receives ActiveClient; an unsupported
        /// level gives null.
        /// </summary>
        private async Task<DeliveryUnitListFilter> InnerGetDeliveryUnitListFilter(DeliveryUnitListViewType viewType)
        {
            var clientFeatureLevel = await GetUsedFeatureLevelAsync(ServerFeature.DeliveryUnit); 
            switch (clientFeatureLevel)
            {
                case 1:
                    return DeliveryUnitListFilter.GetFilterV1(viewType, ActiveClient);
                case 2:
                    return DeliveryUnitListFilter.GetFilterV2(viewType, ActiveClient);
                case 3:
                    return DeliveryUnitListFilter.GetFilterV3(viewType, ActiveClient);
                case 4:
                    return DeliveryUnitListFilter.GetFilterV4(viewType, ActiveClient);
                case 5:
                    return DeliveryUnitListFilter.GetFilterV5(viewType, ActiveClient);
                default:
                    return null;
            }
        }

        public bool IsDeliveryUnitListFilterChanged(DeliveryUnitListViewType viewType)
        {
            // Die Liste muss im MobileClient beim öffnen einmalig geladen werden.
            // True würde aktuell eine aktuelle von einer alten Liste unterscheiden.
            // Als Referenz: iOS-Client implementiert dies analog.
            return false;
        }

        /// <summary>
        /// Levels 1 and 2 query only by loading date, using today when the filter is not a
        /// DeliveryUnitListFilter; levels 3 to 5 translate the filter. Unsupported levels give
        /// null.
        /// </summary>
        public async Task<IDeliveryUnit[]> GetDeliveryUnitListAsync(IDeliveryUnitListFilter filter)
        {
            var clientFeatureLevel = await GetUsedFeatureLevelAsync(ServerFeature.DeliveryUnit);
            switch (clientFeatureLevel)
            {
                    case 1:
                        var stockyardFilterV1 = filter as DeliveryUnitListFilter;
                        return (await CommunicationService.GetLDispoByDateV1Async(stockyardFilterV1?.LoadingTime ?? DateTime.Today))
                            .Select(e => new DeliveryUnit(e)).ToArray();
                    case 2:
                        var stockyardFilterV2 = filter as DeliveryUnitListFilter;
                        return (await CommunicationService.GetLDispoByDateV2Async(stockyardFilterV2?.LoadingTime ?? DateTime.Today))
                            .Select(e => new DeliveryUnit(e)).ToArray();
                    case 3:
                        // An untranslatable filter is not sent; the empty array keeps a supported
                        // level from returning null.
                        var filterV3 = GetDeliveryUnitFilterV3(filter);
                        if (filterV3 != null)
                        {
                            return (await CommunicationService.GetLDispoByFilterV3Async(filterV3))
                                .Select(e => new DeliveryUnit(e)).ToArray();
                        }
                        return Array.Empty<IDeliveryUnit>();
                    case 4:
                        var filterV4 = GetDeliveryUnitFilterV4(filter);
                        if (filterV4 != null)
                        {
                            return (await CommunicationService.GetLDispoByFilterV4Async(filterV4))
                                .Select(e => new DeliveryUnit(e)).ToArray();
                        }
                        return Array.Empty<IDeliveryUnit>();
                    case 5:
                        var filterV5 = GetDeliveryUnitFilterV5(filter);
                        if (filterV5 != null)
                        {
                            return (await CommunicationService.GetLDispoByFilterV5Async(filterV5))
                                .Select(e => new DeliveryUnit(e)).ToArray();
                        }
                        return Array.Empty<IDeliveryUnit>();
                default:
                    return null;
            }
        }

        /// <summary>
        /// Maps the client filter to the V3 contract: delivery date passes the loading time, open
        /// and loaded deliveries need no parameter, and any loadsheet filter lists available
        /// loadsheets. Filter types without a case, such as the hollowcore and wetcast ones, give
        /// null and thus an empty list.
        /// </summary>
        private LDispoFilterV3 GetDeliveryUnitFilterV3(IDeliveryUnitListFilter filter)
        {
            switch (filter)
            {
                case DeliveryUnitListFilter dFilter:
                {
                    switch (dFilter.FilterType)
                    {
                        case DeliveryUnitListFilter.Type.DeliveryDate:
                            return new LDispoFilterV3()
                            {
                                FilterType = DeliveryUnitFilterType.ViewTransportsByDate,
                                DeliveryDate = dFilter.LoadingTime
                            };
                        case DeliveryUnitListFilter.Type.OpenDeliveries:
                            return new LDispoFilterV3()
                            {
                                FilterType = DeliveryUnitFilterType.ViewOpenDeliveries
                            };
                        case DeliveryUnitListFilter.Type.LoadedDeliveries:
                            return new LDispoFilterV3()
                            {
                                FilterType = DeliveryUnitFilterType.ViewLoadedDeliveries
                            };
                    }
                    break;
                }
                case DeliveryUnitLoadsheetFilter lFilter:
                    return new LDispoFilterV3()
                    {
                        FilterType = DeliveryUnitFilterType.ViewAvailableLoadsheets
                    };
            }

            return null;
        }
        
        /// <summary>
        /// V4 adds hollowcore and wetcast open deliveries to the V3 mapping; unmatched filters
        /// still give null.
        /// </summary>
        private LDispoFilterV4 GetDeliveryUnitFilterV4(IDeliveryUnitListFilter filter)
        {
            switch (filter)
            {
                case DeliveryUnitListFilter dFilter:
                {
                    switch (dFilter.FilterType)
                    {
                        case DeliveryUnitListFilter.Type.DeliveryDate:
                            return new LDispoFilterV4()
                            {
                                FilterType = DeliveryUnitFilterTypeV4.ViewTransportsByDate,
                                DeliveryDate = dFilter.LoadingTime
                            };
                        case DeliveryUnitListFilter.Type.OpenDeliveries:
                            return new LDispoFilterV4
                            {
                                FilterType = DeliveryUnitFilterTypeV4.ViewOpenDeliveries
                            };
                        case DeliveryUnitListFilter.Type.LoadedDeliveries:
                            return new LDispoFilterV4
                            {
                                FilterType = DeliveryUnitFilterTypeV4.ViewLoadedDeliveries
                            };
                        case DeliveryUnitListFilter.Type.OpenHollowcoreDeliveries:
                            return new LDispoFilterV4
                            {
                                FilterType = DeliveryUnitFilterTypeV4.ViewOpenHollowcoreDeliveries
                            };                        case DeliveryUnitListFilter.Type.OpenWetcastDeliveries:
                            return new LDispoFilterV4
                            {
                                FilterType = DeliveryUnitFilterTypeV4.ViewOpenWetcastDeliveries
                            };
                    }
                    break;
                }
                case DeliveryUnitLoadsheetFilter lFilter:
                    return new LDispoFilterV4
                    {
                        FilterType = DeliveryUnitFilterTypeV4.ViewAvailableLoadsheets
                    };
            }

            return null;
        }        private LDispoFilterV5 GetDeliveryUnitFilterV5(IDeliveryUnitListFilter filter)
        {
            // Same mapping as V4, expressed in the V5 filter types.
            switch (filter)
            {
                case DeliveryUnitListFilter dFilter:
                {
                    switch (dFilter.FilterType)
                    {
                        case DeliveryUnitListFilter.Type.DeliveryDate:
                            return new LDispoFilterV5()
                            {
                                FilterType = DeliveryUnitFilterTypeV5.ViewTransportsByDate,
                                DeliveryDate = dFilter.LoadingTime
                            };
                        case DeliveryUnitListFilter.Type.OpenDeliveries:
                            return new LDispoFilterV5
                            {
                                FilterType = DeliveryUnitFilterTypeV5.ViewOpenDeliveries
                            };
                        case DeliveryUnitListFilter.Type.LoadedDeliveries:
                            return new LDispoFilterV5
                            {
                                FilterType = DeliveryUnitFilterTypeV5.ViewLoadedDeliveries
                            };
                        case DeliveryUnitListFilter.Type.OpenHollowcoreDeliveries:
                            return new LDispoFilterV5
                            {
                                FilterType = DeliveryUnitFilterTypeV5.ViewOpenHollowcoreDeliveries
                            };                        
                        case DeliveryUnitListFilter.Type.OpenWetcastDeliveries:
                            return new LDispoFilterV5
                            {
                                FilterType = DeliveryUnitFilterTypeV5.ViewOpenWetcastDeliveries
                            };
                    }
                    break;
                }
                case DeliveryUnitLoadsheetFilter lFilter:
                    return new LDispoFilterV5
                    {
                        FilterType = DeliveryUnitFilterTypeV5.ViewAvailableLoadsheets
                    };
            }

            return null;
        }

        /// <summary>
        /// Looks up one delivery unit by scanned electronic id; a missing unit or an unsupported
        /// level gives null.
        /// </summary>
        public async Task<IDeliveryUnit> GetDeliveryUnitAsync(string electronicId)
        {
            var clientFeatureLevel = await GetUsedFeatureLevelAsync(ServerFeature.DeliveryUnit);
            switch (clientFeatureLevel)
            {
                case 1:
                    var deliveryUnitV1 = await CommunicationService.GetLDispoByElectronicIdV1Async(electronicId);
                    return deliveryUnitV1 != null ? new DeliveryUnit(deliveryUnitV1) : null;
                case 2:
                    var deliveryUnitV2 = await CommunicationService.GetLDispoByElectronicIdV2Async(electronicId);
                    return deliveryUnitV2 != null ? new DeliveryUnit(deliveryUnitV2) : null;
                case 3:
                    var deliveryUnitV3 = await CommunicationService.GetLDispoByElectronicIdV3Async(electronicId);
                    return deliveryUnitV3 != null ? new DeliveryUnit(deliveryUnitV3) : null;
                case 4:
                    var deliveryUnitV4 = await CommunicationService.GetLDispoByElectronicIdV4Async(electronicId);
                    return deliveryUnitV4 != null ? new DeliveryUnit(deliveryUnitV4) : null;
                case 5:
                    var deliveryUnitV5 = await CommunicationService.GetLDispoByElectronicIdV5Async(electronicId);
                    return deliveryUnitV5 != null ? new DeliveryUnit(deliveryUnitV5) : null;
                default:
                    return null;
            }
        }

        /// <summary>
        /// Same dispatch as the electronic-id overload, keyed by the unit's id.
        /// </summary>
        public async Task<IDeliveryUnit> GetDeliveryUnitAsync(int deliveryUnit_Id)
        {
            var clientFeatureLevel = await GetUsedFeatureLevelAsync(ServerFeature.DeliveryUnit);
            switch (clientFeatureLevel)
            {
                case 1:
                    var deliveryUnitV1 = await CommunicationService.GetLDispoByIdV1Async(deliveryUnit_Id);
                    return deliveryUnitV1 != null ? new DeliveryUnit(deliveryUnitV1) : null;
                case 2:
                    var deliveryUnitV2 = await CommunicationService.GetLDispoByIdV2Async(deliveryUnit_Id);
                    return deliveryUnitV2 != null ? new DeliveryUnit(deliveryUnitV2) : null;
                case 3:
                    var deliveryUnitV3 = await CommunicationService.GetLDispoByIdV3Async(deliveryUnit_Id);
                    return deliveryUnitV3 != null ? new DeliveryUnit(deliveryUnitV3) : null;
                case 4:
                    var deliveryUnitV4 = await CommunicationService.GetLDispoByIdV4Async(deliveryUnit_Id);
                    return deliveryUnitV4 != null ? new DeliveryUnit(deliveryUnitV4) : null;
                case 5:
                    var deliveryUnitV5 = await CommunicationService.GetLDispoByIdV5Async(deliveryUnit_Id);
                    return deliveryUnitV5 != null ? new DeliveryUnit(deliveryUnitV5) : null;
                default:
                    return null;
            }
        }

        /// <summary>
        /// Only level 5 has a batch lookup; other levels return an empty sequence. Articles without
        /// a positive DispoId or without a matching unit are left out. Example: DispoIds 7, 7 and 0
        /// send ids {7} once, and the first two articles each get their own DeliveryUnit wrapper of
        /// the same record.
        /// </summary>
        public async Task<IEnumerable<(IArticleInfo, IDeliveryUnit)>> GetDeliveryUnitsByArticlesAsync(IEnumerable<IArticleInfo> articles)
        {
            var clientFeatureLevel = await GetUsedFeatureLevelAsync(ServerFeature.DeliveryUnit);
            if (clientFeatureLevel == 5)
            {
                var resultListV5 = new List<(IArticleInfo, IDeliveryUnit)>();
                // The cast throws for articles of other types; the list is built once so it can be
                // checked and walked without casting again.
                var articleList = articles.Cast<ArticleProductInfo>().ToList();
                if (!articleList.Any()) return resultListV5;
                
                // Deferred query; Any() and the server call each enumerate it over the list built
                // above.
                var ids = articleList.Where(e =>  e.DispoId > 0).Select(e => e.DispoId).Distinct();
                if (!ids.Any()) return resultListV5;
                var deliveryUnitsV5 = (await CommunicationService.GetLDispoByIdsV5(ids)).ToList();
                foreach (var article in articleList)
                {
                    // Searches the fetched units once per article, so the cost grows with articles
                    // times units.
                    var lDispoV5 = deliveryUnitsV5.FirstOrDefault(e => e.Id == article.DispoId);
                    if (lDispoV5 != null)
                    {
                        resultListV5.Add((article, new DeliveryUnit(lDispoV5)));
                    }
                }
                
                return resultListV5;
            }
            
            return await Task.FromResult(Enumerable.Empty<(IArticleInfo, IDeliveryUnit)>()); 
        }

        /// <summary>
        /// Does nothing; the returned task completes at once.
        /// </summary>
        public async Task UpdateDeliveryUnitAsync(IDeliveryUnit deliveryUnit)
        {
            await Task.FromResult((object) null);
        }

        /// <summary>
        /// All three check options are tied to CompFrc; every other client gets false for each.
        /// </summary>
        public async Task<bool> IsDeliveryUnitSetCheckedPossibleAsync()
        {
            return await Task.FromResult(ActiveClient == PpsClient.CompFrc);
        }

        public async Task<bool> IsDeliveryUnitSetTrailerNumberPossibleAsync()
        {
            return await Task.FromResult(ActiveClient == PpsClient.CompFrc);
        }

        public async Task<bool> IsDeliveryUnitTrailerNumberNeededAsync()
        {
            return await Task.FromResult(ActiveClient == PpsClient.CompFrc);
        }

        /// <summary>
        /// Levels 1 and 2 pass the unit id beside the update; levels 3 to 5 put it into the DTO.
        /// Unsupported levels do nothing and report no error.
        /// </summary>
        public async Task SetDeliveryUnitCheckedAsync(IDeliveryUnit deliveryUnit, string trailerNumber)
        {
            var clientFeatureLevel = await GetUsedFeatureLevelAsync(ServerFeature.DeliveryUnit);
            switch (clientFeatureLevel)
            {
                case 1:
                    var updateV1 = new LDispoUpdateV1()
                    {
                        IsChecked = true,
                        TrailerNumber = trailerNumber
                    };
                    await CommunicationService.UpdateLDispoV1(deliveryUnit.Id, updateV1);
                    break;
                case 2:
                    var updateV2 = new LDispoUpdateV2()
                    {
                        IsChecked = true,
                        TrailerNumber = trailerNumber
                    };
                    await CommunicationService.UpdateLDispoV2(deliveryUnit.Id, updateV2);
                    break;
                case 3:
                    var updateV3 = new LDispoUpdateV3()
                    {
                        LDispoId = deliveryUnit.Id,
                        IsChecked = true,
                        TrailerNumber = trailerNumber
                    };
                    if (deliveryUnit is DeliveryUnit duV3)
                    {
                        // Copied only for DeliveryUnit instances; other IDeliveryUnit types send
                        // id, checked flag and trailer number alone.
                        updateV3.DrawingNumber = duV3.DrawingNumber;
                        updateV3.StackId = duV3.StackId;
                    }
                    await CommunicationService.UpdateLDispoV3(updateV3);
                    break;
                case 4:
                    var updateV4 = new LDispoUpdateV4()
                    {
                        LDispoId = deliveryUnit.Id,
                        IsChecked = true,
                        TrailerNumber = trailerNumber
                    };
                    if (deliveryUnit is DeliveryUnit duV4)
                    {
                        updateV4.DrawingNumber = duV4.DrawingNumber;
                        updateV4.StackId = duV4.StackId;
                    }
                    await CommunicationService.UpdateLDispoV4(updateV4);
                    break;
                case 5:
                    var updateV5 = new LDispoUpdateV5()
                    {
                        LDispoId = deliveryUnit.Id,
                        IsChecked = true,
                        TrailerNumber = trailerNumber
                    };
                    if (deliveryUnit is DeliveryUnit duV5)
                    {
                        updateV5.DrawingNumber = duV5.DrawingNumber;
                        updateV5.StackId = duV5.StackId;
                    }
                    await CommunicationService.UpdateLDispoV5(updateV5);
                    break;
            }
        }

        public IEnumerable<ElectronicId.Type> GetValidDeliveryUnitListElectronicIds()
        {
            return new[]
            {
                ElectronicId.Type.DeliveryUnitCode,
            };
        }

        /// <summary>
        /// Scans other than delivery-unit codes do nothing in any view; the view type picks between
        /// details, check and transports.
        /// </summary>
        public MainActionByElectronicId GetDeliveryUnitListActionByElectronicId(
            DeliveryUnitListViewType viewType, ElectronicId.Type type, string scancode)
        {
            if (type != ElectronicId.Type.DeliveryUnitCode)
                return MainActionByElectronicId.NoAction;
            
            switch (viewType)
            {
                case DeliveryUnitListViewType.View:
                    return MainActionByElectronicId.ShowDeliveryUnitDetails;
                case DeliveryUnitListViewType.Check:
                    return MainActionByElectronicId.OpenDeliveryUnitCheck;
                case DeliveryUnitListViewType.Transports:
                    return MainActionByElectronicId.OpenDeliveryUnitTransports;
                default:
                    return MainActionByElectronicId.NoAction;
            }
        }

        /// <summary>
        /// CompFrc gets no article scan in the delivery-unit check; other clients scan by
        /// ProductKey.
        /// </summary>
        public IEnumerable<ElectronicId.Type> GetValidArticleElectronicIdsForDUCheck()
        {
            if (ActiveClient == PpsClient.CompFrc)
            {
                return Enumerable.Empty<ElectronicId.Type>();
            }

            return new[]
            {
                ElectronicId.Type.ProductKey // IntArticle
            };
        }
        
        /// <summary>
        /// The item level decides the call. A DeliveryUnit with Id 0 or less is read by loadsheet
        /// (DrawingNumber, StackId) instead of by id. Example: Id 0, empty drawing number and
        /// StackId 4 return an empty array without a server call; Id 0 with a drawing number
        /// queries the loadsheet.
        /// </summary>
        public async Task<IDeliveryUnitItem[]> GetDeliveryUnitItemsForCheckAsync(IDeliveryUnit deliveryUnit, bool recheck)
        {
            var usedFeatureLevel = await GetUsedFeatureLevelAsync(ServerFeature.DeliveryUnitItem);
            switch (usedFeatureLevel)
            {
                case 1:
                    var itemsV1 = await CommunicationService.GetElementsByLDispoV1Async(deliveryUnit.Id);
                    return itemsV1.Select(e => new DeliveryUnitItem(e)).ToArray();
                case 2:
                    // At item level 2 the loadsheet path also needs delivery-unit level 3 or more;
                    // otherwise even a unit without a positive id is read by id.
                    if (await GetUsedFeatureLevelAsync(ServerFeature.DeliveryUnit) >= 3 &&
                        deliveryUnit is DeliveryUnit duV2 && duV2.Id <= 0)
                    {
                        if (string.IsNullOrEmpty(duV2.DrawingNumber) && duV2.StackId > 0)
                        {
                            return Array.Empty<IDeliveryUnitItem>();
                        }

                        var itemsLoadsheetV2 = await CommunicationService.GetElementsByLoadsheetV2Async(duV2.DrawingNumber, duV2.StackId);
                        return itemsLoadsheetV2.Select(e => new DeliveryUnitItem(e)).ToArray();
                    }

                    var itemsV2 = await CommunicationService.GetElementsByLDispoV2Async(deliveryUnit.Id);
                    return itemsV2.Select(e => new DeliveryUnitItem(e)).ToArray();
                // The guarded case must stay before the plain case 3, which handles units with a
                // positive id or of another type.
                case 3 when (deliveryUnit is DeliveryUnit duV3 && duV3.Id <= 0):
                    if (string.IsNullOrEmpty(duV3.DrawingNumber) && duV3.StackId > 0)
                    {
                        return Array.Empty<IDeliveryUnitItem>();
                    }

                    var itemsLoadsheetV3 = await CommunicationService.GetElementsByLoadsheetV3Async(duV3.DrawingNumber, duV3.StackId);
                    return itemsLoadsheetV3.Select(e => new DeliveryUnitItem(e)).ToArray();
                case 3:
                    var itemsV3 = await CommunicationService.GetElementsByLDispoV3Async(deliveryUnit.Id);
                    return itemsV3.Select(e => new DeliveryUnitItem(e)).ToArray();
                case 4 when (deliveryUnit is DeliveryUnit duV4 && duV4.Id <= 0):
                    if (string.IsNullOrEmpty(duV4.DrawingNumber) && duV4.StackId > 0)
                    {
                        return Array.Empty<IDeliveryUnitItem>();
                    }
                    
                    var itemsLoadsheetV4 = await CommunicationService.GetElementsByLoadsheetV4Async(duV4.DrawingNumber, duV4.StackId);
                    return itemsLoadsheetV4.Select(e => new DeliveryUnitItem(e)).ToArray();
                case 4:
                    var itemsV4 = await CommunicationService.GetElementsByLDispoV4Async(deliveryUnit.Id);
                    return itemsV4.Select(e => new DeliveryUnitItem(e)).ToArray();
                case 5 when (deliveryUnit is DeliveryUnit duV5 && duV5.Id <= 0):
                    if (string.IsNullOrEmpty(duV5.DrawingNumber) && duV5.StackId > 0)
                    {
                        return Array.Empty<IDeliveryUnitItem>();
                    }
                    
                    var itemsLoadsheetV5 = await CommunicationService.GetElementsByLoadsheetV5Async(duV5.DrawingNumber, duV5.StackId);
                    return itemsLoadsheetV5.Select(e => new DeliveryUnitItem(e)).ToArray();
                case 5:
                    var itemsV5 = await CommunicationService.GetElementsByLDispoV5Async(deliveryUnit.Id);
                    return itemsV5.Select(e => new DeliveryUnitItem(e)).ToArray();
                default:
                    return null;
            }
        }

        /// <summary>
        /// Uses the same selection as GetDeliveryUnitItemsForCheckAsync, including the loadsheet
        /// branch and the empty result for a stack without drawing number.
        /// </summary>
        public async Task<IDeliveryUnitItem[]> GetDeliveryUnitItemsForDetailAsync(IDeliveryUnit deliveryUnit)
        {
            var usedFeatureLevel = await GetUsedFeatureLevelAsync(ServerFeature.DeliveryUnitItem);
            switch (usedFeatureLevel)
            {
                case 1:
                    var itemsV1 = await CommunicationService.GetElementsByLDispoV1Async(deliveryUnit.Id);
                    return itemsV1.Select(e => new DeliveryUnitItem(e)).ToArray();
                case 2:
                    if (await GetUsedFeatureLevelAsync(ServerFeature.DeliveryUnit) >= 3 &&
                        deliveryUnit is DeliveryUnit duV2 && duV2.Id <= 0)
                    {
                        if (string.IsNullOrEmpty(duV2.DrawingNumber) && duV2.StackId > 0)
                        {
                            return Array.Empty<IDeliveryUnitItem>();
                        }

                        var itemsLoadsheetV2 = await CommunicationService.GetElementsByLoadsheetV2Async(duV2.DrawingNumber, duV2.StackId);
                        return itemsLoadsheetV2.Select(e => new DeliveryUnitItem(e)).ToArray();
                    }

                    var itemsV2 = await CommunicationService.GetElementsByLDispoV2Async(deliveryUnit.Id);
                    return itemsV2.Select(e => new DeliveryUnitItem(e)).ToArray();
                case 3 when (deliveryUnit is DeliveryUnit duV3 && duV3.Id <= 0):
                    if (string.IsNullOrEmpty(duV3.DrawingNumber) && duV3.StackId > 0)
                    {
                        return Array.Empty<IDeliveryUnitItem>();
                    }
                    
                    var itemsLoadsheetV3 = await CommunicationService.GetElementsByLoadsheetV3Async(duV3.DrawingNumber, duV3.StackId);
                    return itemsLoadsheetV3.Select(e => new DeliveryUnitItem(e)).ToArray();
                case 3:
                    var itemsV3 = await CommunicationService.GetElementsByLDispoV3Async(deliveryUnit.Id);
                    return itemsV3.Select(e => new DeliveryUnitItem(e)).ToArray();
                case 4 when (deliveryUnit is DeliveryUnit duV4 && duV4.Id <= 0):
                    if (string.IsNullOrEmpty(duV4.DrawingNumber) && duV4.StackId > 0)
                    {
                        return Array.Empty<IDeliveryUnitItem>();
                    }
                    
                    var itemsLoadsheetV4 = await CommunicationService.GetElementsByLoadsheetV4Async(duV4.DrawingNumber, duV4.StackId);
                    return itemsLoadsheetV4.Select(e => new DeliveryUnitItem(e)).ToArray();
                case 4:
                    var itemsV4 = await CommunicationService.GetElementsByLDispoV4Async(deliveryUnit.Id);
                    return itemsV4.Select(e => new DeliveryUnitItem(e)).ToArray();
                case 5 when (deliveryUnit is DeliveryUnit duV5 && duV5.Id <= 0):
                    if (string.IsNullOrEmpty(duV5.DrawingNumber) && duV5.StackId > 0)
                    {
                        return Array.Empty<IDeliveryUnitItem>();
                    }
                    
                    var itemsLoadsheetV5 = await CommunicationService.GetElementsByLoadsheetV5Async(duV5.DrawingNumber, duV5.StackId);
                    return itemsLoadsheetV5.Select(e => new DeliveryUnitItem(e)).ToArray();
                case 5:
                    var itemsV5 = await CommunicationService.GetElementsByLDispoV5Async(deliveryUnit.Id);
                    return itemsV5.Select(e => new DeliveryUnitItem(e)).ToArray();
                default:
                    return null;
            }
        }
        
        /// <summary>
        /// After the server call the item is marked complete by copying Amount into CurrentAmount,
        /// and its state is set locally: 61 at level 1, 0 at levels 2 to 5. Levels 1 to 4 cast to
        /// DeliveryUnitItem and throw for other types; level 5 skips them.
        /// </summary>
        public async Task SetDeliveryUnitItemChecked(IDeliveryUnitItem deliveryUnitItem)
        {
            var usedFeatureLevel = await GetUsedFeatureLevelAsync(ServerFeature.DeliveryUnitItem);
            switch (usedFeatureLevel)
            {
                case 1:
                    await CommunicationService.SetElementCheckedV1(deliveryUnitItem.Id,
                        ((DeliveryUnitItem)deliveryUnitItem).IsFt, true);
                    deliveryUnitItem.CurrentAmount = deliveryUnitItem.Amount;
                    deliveryUnitItem.State.OriginalValue = 61;
                    break;
                case 2:
                    await CommunicationService.SetElementCheckedV2(deliveryUnitItem.Id,
                        ((DeliveryUnitItem) deliveryUnitItem).IsFt, true);
                    deliveryUnitItem.CurrentAmount = deliveryUnitItem.Amount;
                    deliveryUnitItem.State.OriginalValue = 0;
                    break;
                case 3:
                    await CommunicationService.SetElementCheckedV3(deliveryUnitItem.Id,
                        ((DeliveryUnitItem) deliveryUnitItem).IsFt, true);
                    deliveryUnitItem.CurrentAmount = deliveryUnitItem.Amount;
                    deliveryUnitItem.State.OriginalValue = 0;
                    break;
                case 4:
                    await CommunicationService.SetElementCheckedV4(deliveryUnitItem.Id,
                        ((DeliveryUnitItem) deliveryUnitItem).IsFt, true);
                    deliveryUnitItem.CurrentAmount = deliveryUnitItem.Amount;
                    deliveryUnitItem.State.OriginalValue = 0;
                    break;
                case 5:
                    var productArticleV5 = deliveryUnitItem as DeliveryUnitItem;
                    if (productArticleV5 != null)
                    {
                        // Stack items are checked by PlanId, PlanLe and StackId, other items by
                        // their Id.
                        if (productArticleV5.IsStack)
                        {
                            await CommunicationService.SetStackCheckedV5(productArticleV5.PlanId, productArticleV5.PlanLe,
                                productArticleV5.StackId, productArticleV5.IsFt, true);
                        }
                        else
                        {
                            await CommunicationService.SetElementCheckedV5(deliveryUnitItem.Id, productArticleV5.IsFt,
                                true);
                        }
                        deliveryUnitItem.CurrentAmount = deliveryUnitItem.Amount;
                        deliveryUnitItem.State.OriginalValue = 0;
                    }
                    break;
            }
        }

        /// <summary>
        /// Unchecks the item on the server, then restores a local state: the item's own StatusId at
        /// level 1, 1 at levels 2 to 5. Unsupported levels return before CurrentAmount is zeroed.
        /// </summary>
        public async Task ResetDeliveryUnitItem(IDeliveryUnitItem deliveryUnitItem)
        {
            var usedFeatureLevel = await GetUsedFeatureLevelAsync(ServerFeature.DeliveryUnitItem);
            switch (usedFeatureLevel)
            {
                case 1:
                    await CommunicationService.SetElementCheckedV1(deliveryUnitItem.Id,
                        ((DeliveryUnitItem) deliveryUnitItem).IsFt, false);
                    deliveryUnitItem.State.OriginalValue = ((DeliveryUnitItem) deliveryUnitItem).StatusId;
                    break;
                case 2:
                    await CommunicationService.SetElementCheckedV2(deliveryUnitItem.Id,
                        ((DeliveryUnitItem) deliveryUnitItem).IsFt, false);
                    deliveryUnitItem.State.OriginalValue = 1;
                    break;
                case 3:
                    await CommunicationService.SetElementCheckedV3(deliveryUnitItem.Id,
                        ((DeliveryUnitItem) deliveryUnitItem).IsFt, false);
                    deliveryUnitItem.State.OriginalValue = 1;
                    break;
                case 4:
                    await CommunicationService.SetElementCheckedV4(deliveryUnitItem.Id,
                        ((DeliveryUnitItem) deliveryUnitItem).IsFt, false);
                    deliveryUnitItem.State.OriginalValue = 1;
                    break;
                case 5:
                    var productArticleV5 = deliveryUnitItem as DeliveryUnitItem;
                    if (productArticleV5 != null)
                    {
                        if (productArticleV5.IsStack)
                        {
                            await CommunicationService.SetStackCheckedV5(productArticleV5.PlanId, productArticleV5.PlanLe,
                                productArticleV5.StackId, productArticleV5.IsFt, false);
                        }
                        else
                        {
                            await CommunicationService.SetElementCheckedV5(deliveryUnitItem.Id, productArticleV5.IsFt,
                                false);
                        }

                        deliveryUnitItem.State.OriginalValue = 1;
                    }
                    break;
                default:
                    return;
            }

            // Runs for levels 1 to 5, including a level-5 item of another type for which no server
            // call was made.
            deliveryUnitItem.CurrentAmount = 0;
        }

        #endregion

        #region Local

        #region GetStorePackagesByStoreId

        /// <summary>
        /// Precondition: _storepositions holds storeId, as InnerGetStorePackageShortListAsync
        /// ensures; a null cache throws here. Level 1 has no by-ids endpoint and returns null like
        /// an unsupported level.
        /// </summary>
        private async Task<IEnumerable<Package>> GetStorePackagesByStoreIdFromServerAsync(int storeId)
        {
            int usedFeatureLevel = await GetUsedFeatureLevelAsync(ServerFeature.StorePackage);
            switch (usedFeatureLevel)
            {
                case 2:
                    // Sends all position ids of the store in one request instead of one request
                    // per position.
                    var posIdsV2 = _storepositions[storeId].Select(e => e.Id);
                    return (await CommunicationService.GetPackagesByStorePositionIdsV2Async(posIdsV2))
                        .Select(e => new Package(e));
                case 3:
                    var posIdsV3 = _storepositions[storeId].Select(e => e.Id);
                    return (await CommunicationService.GetPackagesByStorePositionIdsV3Async(posIdsV3))
                        .Select(e => new Package(e));
                case 4:
                    var posIdsV4 = _storepositions[storeId].Select(e => e.Id);
                    return (await CommunicationService.GetPackagesByStorePositionIdsV4Async(posIdsV4))
                        .Select(e => new Package(e));
                case 5:
                    var posIdsV5 = _storepositions[storeId].Select(e => e.Id);
                    return (await CommunicationService.GetPackagesByStorePositionIdsV5Async(posIdsV5))
                        .Select(e => new Package(e));
                default:
                    return null;
            }
        }

        #endregion

        /// <summary>
        /// Filled on demand by GetStoreListAsync and GetStorePositionListAsync and cleared by
        /// ResetDataCache on every session reset.
        /// </summary>
        private Dictionary<int, IStore> _stores = null;
        private ILookup<int, IStorePosition> _storepositions = null;

        private void ResetDataCache()
        {
            _stores = null;
            _storepositions = null;
        }

        #endregion

        #region Not implemented

        /// <summary>
        /// The members in this region return null, false or a completed task without calling a data
        /// endpoint.
        /// </summary>
        public async Task<IStoreResource> GetStoreResourceAsync(int id)
        {
            return await Task.FromResult<IStoreResource>(null);
        }

        public async Task<IEnumerable<IStoreResource>> GetStoreResourceListAsync()
        {
            return await Task.FromResult<IEnumerable<IStoreResource>>(null);
        }

        /// <summary>
        /// Awaits the level so feature levels get loaded, but returns null whatever the level.
        /// </summary>
        public async Task<IStoreCommissTransport> GetStoreCommissDetailAsync(string electronicId)
        {
            await GetUsedFeatureLevelAsync(ServerFeature.StoreCommiss);
            return null;
        }

        public async Task SetStoreCommissDoneAsync(IStoreCommiss storeCommiss)
        {
            await Task.FromResult<object>(null);
        }

        public async Task AcceptStoreCommissAsync(IStoreCommiss storeCommiss)
        {
            await Task.FromResult<object>(null);
        }

        public async Task<bool> IsCheckPositionPossibleAsync()
        {
            return await Task.FromResult(false);
        }

        public async Task<IArticleInfoPosition> GetArticlePositionAsync(string electronicId)
        {
            return await Task.FromResult<IArticleInfoPosition>(null);
        }

        public async Task<bool> IsTransportListPossibleAsync()
        {
            return await Task.FromResult(false);
        }

        public async Task<IStoreCommissTransportDetail[]> GetTransportListAsync(int? resourceId)
        {
            return await Task.FromResult<IStoreCommissTransportDetail[]>(null);
        }

        public async Task<IStoreCommissTransportDetail[]> GetTransportListByDeliveryUnitAsync(IDeliveryUnit deliveryUnit)
        {
            return await Task.FromResult<IStoreCommissTransportDetail[]>(null);
        }

        public async Task AcceptTransportAsync(ITransport transport)
        {
            await Task.FromResult<object>(null);
        }

        public async Task SetTransportDoneAsync(ITransport transport)
        {
            await Task.FromResult<object>(null);
        }

        #endregion

        #region IMobileClientNotificationService

        /// <summary>
        /// Replaced together in InitializeNotificationsClient and cleared together in
        /// DisposeHubItems, both times under _hubConnectionLock.
        /// </summary>
        private HubConnection _hubConnection;
        private IHubProxy _hubProxy;
        private IDisposable[] _hubRegisteredEvents;

        /// <summary>
        /// Runs on a thread-pool thread from StartInitializeNotificationsClient. Inactive
        /// notifications or an invalid endpoint leave any existing connection as it is; otherwise
        /// the old connection is torn down before a new one is built.
        /// </summary>
        private void InitializeNotificationsClient(bool isNotificationActive, string serverName, ushort? port)
        {
            if (!isNotificationActive || !IsServerNameAndPortIsValid(serverName, port))
                return;
            lock (_hubConnectionLock)
            {
                // Tearing down first means at most one connection is held, and its handlers are
                // detached before the replacement subscribes.
                DisposeHubItems();

                try
                {
                    // The SignalR address comes from EndpointAddressTool for the MobileHttpSignalR
                    // connection type; port.Value throws on a null port, which the catch below
                    // turns into a teardown.
                    _hubConnection =
                        new HubConnection(EndpointAddressTool.GetEndpointAddress(ConnectionType.MobileHttpSignalR,
                            serverName, port.Value, false));
                    _hubProxy = _hubConnection.CreateHubProxy("NotificationHub");
                    // Closed restarts the connection while reconnecting is active; StateChanged
                    // forwards the SignalR state to NotifConnectionState.
                    _hubConnection.Closed += _hubConnection_Closed;
                    _hubConnection.StateChanged += _hubConnection_StateChanged;
                    _hubRegisteredEvents = RegisterProxyEvents(_hubProxy);
                }
                catch (Exception)
                {
                    // On a setup failure all fields are cleared again, so no half-built connection
                    // keeps its handlers.
                    DisposeHubItems();
                }

                try
                {
                    // The flag is set before Start so a Closed event during the first connect
                    // attempt already triggers a restart.
                    _isHubReconectActive = true;
                    _hubConnection.Start();
                }
                catch (Exception)
                {
                    // Im lokalen Debug wird ggf. keine Verbindung zustande kommen.
                }
            }
        }

        /// <summary>
        /// Turned on just before starting and off first thing in DisposeHubItems, so a connection
        /// being torn down is not restarted by its Closed event.
        /// </summary>
        private bool _isHubReconectActive = false;

        /// <summary>
        /// The caller must hold _hubConnectionLock. Setting the state to Deactivated raises
        /// NotifConnectionStateChanged when the state was different.
        /// </summary>
        private void DisposeHubItems()
        {
            _isHubReconectActive = false;
            NotifConnectionState = NotifConnectionState.Deactivated;
            if (_hubConnection != null)
            {
                _hubConnection.Closed -= _hubConnection_Closed;
                _hubConnection.StateChanged -= _hubConnection_StateChanged;

                // Handlers are removed before disposal so the disposal's own Closed or state
                // events do not reach this instance.
                _hubRegisteredEvents?.ToList().ForEach(e => e.Dispose());
                
                // Disposal runs on the thread pool so this method does not wait for it; the local
                // copy is needed because the field is set to null right below.
                HubConnection hubConnection = _hubConnection;
                Task.Run(() => hubConnection.Dispose());
            }

            _hubRegisteredEvents = null;
            _hubConnection = null;
            _hubProxy = null;
        }

        /// <summary>
        /// Runs on a SignalR thread. The lock makes it wait for a running setup or teardown; after
        /// a teardown the flag is false and nothing restarts.
        /// </summary>
        private void _hubConnection_Closed()
        {
            lock (_hubConnectionLock)
            {
                if (_isHubReconectActive)
                    _hubConnection?.Start();
            }
        }

        private void _hubConnection_StateChanged(StateChange stateChange)
        {
            NotifConnectionState = ConvertNotifConnectionState(stateChange.NewState);
        }

        /// <summary>
        /// Any state without a case maps to Deactivated.
        /// </summary>
        private NotifConnectionState ConvertNotifConnectionState(ConnectionState state)
        {
            switch (state)
            {
                case ConnectionState.Connecting:
                    return NotifConnectionState.Connecting;
                case ConnectionState.Connected:
                    return NotifConnectionState.Connected;
                case ConnectionState.Reconnecting:
                    return NotifConnectionState.Reconnecting;
                case ConnectionState.Disconnected:
                    return NotifConnectionState.Disconnected;
            }

            return NotifConnectionState.Deactivated;
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private NotifConnectionState _notifConnectionState = NotifConnectionState.Deactivated;

        /// <summary>
        /// The setter raises NotifConnectionStateChanged only on a real change and on the thread
        /// that sets it, which can be a SignalR callback thread.
        /// </summary>
        public NotifConnectionState NotifConnectionState
        {
            get => _notifConnectionState;
            set
            {
                if (_notifConnectionState == value) return;
                _notifConnectionState = value;
                OnNotifConnectionStateChanged(new NotifConnectionStateChangedEventArgs(value));
            }
        }


        public event EventHandler<NotifConnectionStateChangedEventArgs> NotifConnectionStateChanged;

        protected virtual void OnNotifConnectionStateChanged(NotifConnectionStateChangedEventArgs e)
        {
            NotifConnectionStateChanged?.Invoke(this, e);
        }

        /// <summary>
        /// Returns an empty array: no hub method handlers are attached to the proxy, so
        /// DisposeHubItems has nothing to dispose.
        /// </summary>
        private IDisposable[] RegisterProxyEvents(IHubProxy hubProxy)
        {
            return new IDisposable[] { };
        }

        public event Action<int, bool> DeliveryUnitAddedOrChanged;
        public event Action<int> DeliveryUnitDeleted;
        public event Action<int, int> DeliveryUnitStateChanged;
        
        public event Action<int, int> DeliveryUnitItemStateChanged;

        public event Action<int, bool> StoreCommissAddedOrChanged;
        public event Action<int> StoreCommissDeleted;
        public event Action<int, int> StoreCommissStateChanged;

        public event Action<int, bool> TransportAddedOrChanged;

        public event Action<int> TransportDeleted;

        public event Action<int, int> TransportStateChanged;

        #endregion
    }
}
