/*
 * Implements the mobile client's service layer on top of a communication service. It loads the
 * server's per-feature levels once per endpoint, keeps the login session token, and caches stores,
 * store positions and storage resources. It also maps server data into client objects. Server
 * operations first ask GetUsedFeatureLevelAsync which protocol version to use; that loads the
 * levels lazily and afterwards starts or tears down a SignalR notification hub. Changing the
 * endpoint clears the levels, and when server or port differ it also clears the session and
 * caches. Rebooks are sent through the communication service but completed by a ResponseRebook hub
 * message, so only one can be pending.
 */
using Microsoft.AspNet.SignalR.Client;
using BRATEDOR.Barcode.Definitions;
using BRATEDOR.BELRAVEL.Common.Client.Communication;
using BRATEDOR.BELRAVEL.Common.Client.Data;
using BRATEDOR.BELRAVEL.Common.Client.Enum;
using BRATEDOR.BELRAVEL.Common.Client.Settings;
using BRATEDOR.BELRAVEL.ServiceContract.Data;
using BRATEDOR.BELRAVEL.ServiceContract.Tools;
using BRATEDOR.Stockyard.Common;
using BRATEDOR.Stockyard.Common.Communication;
using BRATEDOR.Stockyard.Common.Data;
using BRATEDOR.Stockyard.Common.Enum;
using BRATEDOR.Stockyard.Common.Settings;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace BRATEDOR.BELRAVEL.Common.Client.Services
{
    public partial class MobileClientService : IMobileClientService
    {
        /// <summary>
        /// Single communication service for the instance. It is also the lock object that guards
        /// _featureLevels and _initializeFeatureLevelsTask in both SetEndpointAddressOnly and
        /// InitializeFeatureLevelsAsync.
        /// </summary>
        private MobileClientCommunicationService CommunicationService { get; } = new MobileClientCommunicationService();
        /// <summary>
        /// Server feature levels. Null means not loaded yet, or cleared by an endpoint change, and
        /// makes the next feature query fetch them again.
        /// </summary>
        private FeatureLevels _featureLevels;
        /// <summary>
        /// Set while InitializeFeatureLevelsAsync runs; its finally block starts the notification
        /// client only while this flag is still set.
        /// </summary>
        private bool _isInitFeatureLevelsRunning = false;

        /// <summary>
        /// Pending server request for feature levels, shared so that callers arriving during a
        /// fetch await the same task instead of sending another request.
        /// </summary>
        private Task<FeatureLevels> _initializeFeatureLevelsTask;

        /// <summary>
        /// Highest protocol level this client implements per feature. GetUsedFeatureLevelAsync
        /// takes the minimum of this and the server level, so a feature set to 1 here is only ever
        /// used at level 1.
        /// </summary>
        private const int ClientFeatureLevelMobileInfo = 1;
        private const int ClientFeatureLevelArticleInfo = 1;
        private const int ClientFeatureLevelStorePosition = 1;
        private const int ClientFeatureLevelStoreCommissTransport = 1;
        /// <summary>
        /// Rebook and DeliveryUnit are implemented up to level 2, so depending on the server they
        /// run either their V1 or their V2 calls.
        /// </summary>
        private const int ClientFeatureLevelRebook = 2;
        private const int ClientFeatureLevelStorePackage = 1;
        private const int ClientFeatureLevelDeliveryUnit = 2;
        private const int ClientFeatureLevelStoreResource = 1;

        private readonly bool _isActiveOnlyForTesting;

        #region Service Access Initializing

        /// <summary>
        /// Last endpoint applied. SetEndpointAddressOnly compares against it to detect a real
        /// change, and the feature and notification initialization read it.
        /// </summary>
        private string _serverName;
        private ushort? _serverPort;

        /// <summary>
        /// Applies the endpoint and then tries to load feature levels right away. Being async void,
        /// it returns to the caller at the first incomplete await. A failed load is swallowed and
        /// leaves _featureLevels null, so the next feature query tries again.
        /// </summary>
        public async void SetEndpointAddress(string serverName, ushort? port)
        {
            SetEndpointAddressOnly(serverName, port);
            try
            {
                await InitializeFeatureLevelsAsync();
            }
            catch (Exception)
            {
                // Nothing to do
            }
        }
        /// <summary>
        /// Every call drops the feature levels and any pending fetch, so the next query reloads
        /// them from the given endpoint; only the session reset depends on the address actually
        /// changing.
        /// </summary>
        private void SetEndpointAddressOnly(string serverName, ushort? port)
        {
            CommunicationService.SetEndpointAddress(serverName, port);

            // Shares the lock with InitializeFeatureLevelsAsync so clearing does not interleave
            // with its check-and-create step for the fetch task.
            lock (CommunicationService)
            {
                _featureLevels = null;
                _initializeFeatureLevelsTask = null;

                // The comparison must run before the fields are updated below, otherwise a change
                // would never be seen. Example: same server, port 8080 to 8081 resets the session;
                // reapplying identical values, as ResetForTryConnectionAsync does, keeps it.
                if ((_serverName != serverName) || (_serverPort != port))
                    ResetSession();
            }

            _serverName = serverName;
            _serverPort = port;
        }

        public bool IsEndpointAddressValid => CommunicationService.IsEndpointAddressValid;

        /// <summary>
        /// Static check usable without an instance. InitializeFeatureLevelsAsync and
        /// InitializeNotificationsClient use it to skip network work for an invalid address.
        /// </summary>
        public static bool IsServerNameAndPortIsValid(string serverName, ushort? port)
            => MobileClientCommunicationService.IsServerNameAndPortIsValid(serverName, port);

        public void Close() => CommunicationService.Dispose();

        /// <summary>
        /// Reapplies the stored endpoint. Feature levels are dropped and reloaded on the next
        /// query, while the session survives because server and port are unchanged.
        /// </summary>
        private void ResetForTryConnectionAsync() => SetEndpointAddressOnly(_serverName, _serverPort);

        /// <summary>
        /// Set by ResetSession and cleared by InitiateSessionAsync. While it is set,
        /// ReactivateSessionToken refuses a stored token, so a logout or server switch is not
        /// undone.
        /// </summary>
        private bool _isLoggedOut;

        #endregion
#region Session initializing with UserName and Password

        /// <summary>
        /// Only checks that a token is held; it says nothing about whether the server still accepts
        /// it.
        /// </summary>
        public bool IsSessionTokenValid => SessionToken != null;

        /// <summary>
        /// Passed to every session-bound server call and compared with the session id carried by
        /// ResponseRebook messages.
        /// </summary>
        private SessionTokenV1 SessionToken { get; set; }

        /// <summary>
        /// Restores a saved token only if none is held and no reset happened since the last login.
        /// A new instance starts with _isLoggedOut false, so it accepts one.
        /// </summary>
        public void ReactivateSessionToken(SessionTokenV1 sessionToken)
        {
            if ((SessionToken == null) && !_isLoggedOut)
                SessionToken = sessionToken;
        }

        /// <summary>
        /// Sends the current token, which is null before login and after a reset. The boolean comes
        /// straight from the communication service.
        /// </summary>
        public async Task<bool> KeepSessionAliveAsync()
            => await CommunicationService.KeepSessionAliveAsync(SessionToken);

        /// <summary>
        /// Triggers a load on first use. After a failed or skipped load the result is still null,
        /// and GetFeatureLevelAsync then yields null for every feature.
        /// </summary>
        private async Task<FeatureLevels> GetFeatureLevelsAsync()
        {
            if (_featureLevels == null)
                await InitializeFeatureLevelsAsync();
            return _featureLevels;
        }
        /// <summary>
        /// Fetches feature levels for the stored endpoint. With an invalid address it clears levels
        /// and pending task and returns without a request. Otherwise the first caller creates the
        /// fetch under the lock, later callers reuse it, and the awaited result becomes
        /// _featureLevels.
        /// </summary>
        private async Task InitializeFeatureLevelsAsync()
        {
            _isInitFeatureLevelsRunning = true;
            try
            {
                if (!IsServerNameAndPortIsValid(_serverName, _serverPort))
                {
                    lock (CommunicationService)
                    {
                        _initializeFeatureLevelsTask = null;
                        _featureLevels = null;
                    }
                    return;
                }
                lock (CommunicationService)
                {
                    // Both null means nothing is loaded and nothing is in flight. If levels
                    // already exist no request is made; if a fetch is pending, this caller just
                    // awaits it below.
                    if ((_initializeFeatureLevelsTask == null) && (_featureLevels == null))
                        _initializeFeatureLevelsTask = CommunicationService.GetAvailableFeaturesAsync();
                }
                try
                {
                    if (_initializeFeatureLevelsTask != null)
                        _featureLevels = await _initializeFeatureLevelsTask;
                }
                finally
                {
                    // Cleared even when the fetch throws, so a server error does not stay cached
                    // as a faulted task and the next call can retry.
                    lock (CommunicationService)
                    {
                        _initializeFeatureLevelsTask = null;
                    }
                }
            }
            finally
            {
                // Runs on every exit, including the invalid-address and failure paths, so the hub
                // is reconfigured after each attempt; with null levels it is torn down. The flag
                // can already be false if another concurrent call finished first.
                if (_isInitFeatureLevelsRunning)
                    StartInitializeNotificationsClient();

                _isInitFeatureLevelsRunning = false;
            }
        }

        /// <summary>
        /// Moves hub setup to the thread pool, because it takes a lock and builds a connection.
        /// _featureLevels is read once into a local so a concurrent reset cannot null it between
        /// the check and the property read. Notifications run only when the server reports
        /// NotificationsActive as true.
        /// </summary>
        private async void StartInitializeNotificationsClient()
        {
            await Task.Run(() =>
            {
                var featureLevels = _featureLevels;

                InitializeNotificationsClient(featureLevels?.NotificationsActive == true,
                                                _serverName,
                                                _serverPort);
            });
        }

        /// <summary>
        /// With reset the stored endpoint is reapplied first, which forces a fresh feature level
        /// request. Whether the levels could be loaded then serves as the connection test.
        /// </summary>
        public async Task<bool> IsConnectionValigAsync(bool reset)
        {
            if (reset)
                ResetForTryConnectionAsync();
            return await IsFeatureLevelsLoadedAsync();
        }

        private async Task<bool> IsFeatureLevelsLoadedAsync()
        {
            if (_featureLevels == null)
                await InitializeFeatureLevelsAsync();
            return (_featureLevels != null);
        }

        /// <summary>
        /// Example: Rebook has client level 2. A server entry with MinimumClientLevel 1 and
        /// ServerLevel 1 enables it; MinimumClientLevel 3 does not.
        /// </summary>
        public async Task<bool> IsFeatureEnabledAsync(ServerFeature feature)
            => IsFeatureEnabled(await GetFeatureLevelAsync(feature),
                                GetClientFeatureLevel(feature));

        /// <summary>
        /// A missing entry counts as disabled. So does a minimum or server level of 0 or below,
        /// even when the client level would satisfy the minimum.
        /// </summary>
        private static bool IsFeatureEnabled(FeatureLevelItem featureLevel,
                                                int clientFeatureLevel)
        {
            if (featureLevel == null)
                return false;

            return ((clientFeatureLevel >= featureLevel.MinimumClientLevel) &&
                    (featureLevel.MinimumClientLevel > 0) &&
                    (featureLevel.ServerLevel > 0));
        }

        /// <summary>
        /// Maps the feature to its entry in the loaded levels. Null levels or an unlisted enum
        /// value give null, which every caller treats as disabled.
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
                case ServerFeature.StoreCommissTransport:
                    return (await GetFeatureLevelsAsync())?.StoreCommissTransport;
                case ServerFeature.Rebook:
                    return (await GetFeatureLevelsAsync())?.Rebook;
                case ServerFeature.StorePackage:
                    return (await GetFeatureLevelsAsync())?.StorePackage;
                case ServerFeature.DeliveryUnit:
                    return (await GetFeatureLevelsAsync())?.DeliveryUnit;
                case ServerFeature.StoreResource:
                    return (await GetFeatureLevelsAsync())?.StoreResource;
                default:
                    return null;
            }
        }

        /// <summary>
        /// Unlisted features give -1. That is below any positive minimum, so they never pass the
        /// level checks.
        /// </summary>
        private int GetClientFeatureLevel(ServerFeature feature)
        {
            switch (feature)
            {
                case ServerFeature.MobileInfo:
                    return ClientFeatureLevelMobileInfo;
                case ServerFeature.ArticleInfo:
                    return ClientFeatureLevelArticleInfo;
                case ServerFeature.StorePosition:
                    return ClientFeatureLevelStorePosition;
                case ServerFeature.StoreCommissTransport:
                    return ClientFeatureLevelStoreCommissTransport;
                case ServerFeature.Rebook:
                    return ClientFeatureLevelRebook;
                case ServerFeature.StorePackage:
                    return ClientFeatureLevelStorePackage;
                case ServerFeature.DeliveryUnit:
                    return ClientFeatureLevelDeliveryUnit;
                case ServerFeature.StoreResource:
                    return ClientFeatureLevelStoreResource;
                default:
                    return -1;
            }
        }

        /// <summary>
        /// Returns the version to use: -1 if the server has no entry or needs a newer client,
        /// otherwise the lower of client and server level. Examples: Rebook client 2 with server 3
        /// and minimum 1 gives 2; server 1 gives 1 and selects the V1 calls; minimum 3 gives -1.
        /// Unlike IsFeatureEnabled it accepts a minimum of 0, so a server level of 0 yields 0,
        /// which no caller accepts.
        /// </summary>
        private async Task<int> GetUsedFeatureLevelAsync(ServerFeature feature)
        {
            var featureLevel = await GetFeatureLevelAsync(feature);
            var clientLevel = GetClientFeatureLevel(feature);

            if (featureLevel == null)
                return -1;

            if (clientLevel < featureLevel.MinimumClientLevel)
                return -1;

            return Math.Min(clientLevel, featureLevel.ServerLevel);
        }

        /// <summary>
        /// Replaces the token with the server's answer, which may be null on a failed login.
        /// _isLoggedOut is cleared either way, and the result reports whether a token came back.
        /// </summary>
        public async Task<bool> InitiateSessionAsync(string username,
                                                        string password)
        {
            SessionToken = await CommunicationService.GetSessionTokenAsync(username, password);
            _isLoggedOut = false;

            return IsSessionTokenValid;
        }

        /// <summary>
        /// Drops the token, the cached stores, positions and resources, and the delivery unit
        /// filter snapshots. SetEndpointAddressOnly also calls it on a server change, so data from
        /// the previous server is not reused.
        /// </summary>
        public void ResetSession()
        {
            SessionToken = null;
            _isLoggedOut = true;
            ResetDataCache();
        }

        /// <summary>
        /// Returns a snapshot of the current user name. A null token yields a null UserName rather
        /// than an exception.
        /// </summary>
        public ISessionTokenInfo GetSessionTokenInfo() => new SessionTokenInfo(SessionToken);
        private class SessionTokenInfo : ISessionTokenInfo
        {
            public SessionTokenInfo(BRATEDOR.BELRAVEL.ServiceContract.Data.SessionTokenV1 token)
            {
                UserName = token?.UserName;
            }
            public string UserName { get; }
        }

        /// <summary>
        /// Nulling the caches makes each loader fetch again on next use. The pending store position
        /// fetch is dropped too, so the next load starts a new request.
        /// </summary>
        private void ResetDataCache()
        {
            _storeResources = null;
            _stores = null;
            _getStorePositionListFromServerAsyncTask = null;
            _storePositions = null;
            _storePositionsByStore = null;

            _lastDUListSettings.Clear();
        }

        #endregion

        /// <summary>
        /// The Default set, usable before the server has answered.
        /// </summary>
        public IFunctionsVisibility GetInitialFunctionsVisibility()
            => LocFunctionsVisibility.Default;
        /// <summary>
        /// Falls back to the same Default set when the server returns nothing, so callers always
        /// receive an object.
        /// </summary>
        public async Task<IFunctionsVisibility> GetFunctionsVisibilityAsync()
        {
            var result = await CommunicationService.GetFunctionsVisibilityAsync();

            if (result == null)
                return LocFunctionsVisibility.Default;
            else
                return new LocFunctionsVisibility(result.Rebook,
                                                   result.RebookKeepCarrier,
                                                   result.StoreOverview,
                                                   result.CheckDeliveryUnits,
                                                   result.ViewDeliveryUnits,
                                                   result.DeliveryUnitsTransports,
                                                   result.Transports,
                                                   result.CheckPosition,
                                                   result.ArticleQualityCheck,
                                                   result.StoreIn);
        }

        /// <summary>
        /// Immutable set of function flags. Default enables rebook, delivery unit check, delivery
        /// unit transports, transports and position check, and disables the other five.
        /// </summary>
        private class LocFunctionsVisibility : IFunctionsVisibility
        {
            public static readonly LocFunctionsVisibility Default = new LocFunctionsVisibility(rebook: true,
                                                                                                rebookKeepCarrier:
                                                                                                false,
                                                                                                storeOverview: false,
                                                                                                checkDeliveryUnits:
                                                                                                true,
                                                                                                viewDeliveryUnits: false,
                                                                                                deliveryUnitsTransports:
                                                                                                true,
                                                                                                transports: true,
                                                                                                checkPosition: true,
                                                                                                articleQualityCheck:
                                                                                                false,
                                                                                                storeIn: false);

            public LocFunctionsVisibility(bool rebook,
                                            bool rebookKeepCarrier,
                                            bool storeOverview,
                                            bool checkDeliveryUnits,
                                            bool viewDeliveryUnits,
                                            bool deliveryUnitsTransports,
                                            bool transports,
                                            bool checkPosition,
                                            bool articleQualityCheck,
                                            bool storeIn)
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

        #region MobileInfo
        /// <summary>
        /// Sends the device data only when MobileInfo is used at level 1; otherwise the call
        /// completes without contacting the server.
        /// </summary>
        public async Task SendMobileInfoAsync(string deviceModel,
                                               string apiVersion,
                                               string hardware,
                                               string fingerprint,
                                               string serial,
                                               string appVersionName,
                                               int appVersionCode,
                                               string displayMetrics)
        {
            if (await GetUsedFeatureLevelAsync(ServerFeature.MobileInfo) == 1)
            {
                await CommunicationService.SendMobileInfoV1Async(SessionToken,
                                                                    new MobileInfoV1(deviceModel,
                                                                                      apiVersion,
                                                                                      hardware,
                                                                                      fingerprint,
                                                                                      serial,
                                                                                      appVersionName,
                                                                                      appVersionCode,
                                                                                      displayMetrics));
            }
        }
        #endregion MobileInfo

        #region MainElectronicId
        /// <summary>
        /// Union keeps each type once, so types present in both the article and storage position
        /// sets are not repeated. The delivery unit code is added for transport scans.
        /// </summary>
        public IEnumerable<ElectronicId.Type> GetValidMainElectronicIds()
        {
            return GetValidArticleElectronicIdsForRebook()
                  .Union(GetValidStorePositionElectronicIdsForRebook())
                  .Union(new[]
                        {
                           ElectronicId.Type.DeliveryUnitCode // TransportId
                        });
        }

        /// <summary>
        /// Article, external voucher and storage position scans lead to a rebook; transport ids
        /// open the delivery unit check; any other type returns NoAction.
        /// </summary>
        public MainActionByElectronicId GetMainActionByElectronicId(ElectronicId.Type type,
                                                                     string scancode)
        {
            // The scan text is not read; only the type decides the action.
            if (ElectronicId.IsInternArticle(type) ||
                (type == ElectronicId.Type.ExternCode) ||
                ElectronicId.IsStoragePosition(type))
            {
                return MainActionByElectronicId.OpenRebook;
            }
            if (type == ElectronicId.Type.DeliveryUnitCode)
            {
                return MainActionByElectronicId.OpenDeliveryUnitCheck;
            }


            return MainActionByElectronicId.NoAction;
        }
        #endregion MainElectronicId

        #region ServerSettings
        /// <summary>
        /// Builds a new array holding a single server settings page on each call.
        /// </summary>
        public IEnumerable<ISettingsPage> GetServerSettingsPages()
            => new ISettingsPage[]
                    {
                        new BELRAVELSettingsPage()
                    };
        #endregion ServerSettings

        #region ArticleInfo
        /// <summary>
        /// Requests article data only at ArticleInfo level 1. A disabled feature and an unknown id
        /// both come back as null, so callers cannot tell them apart.
        /// </summary>
        public async Task<IArticleInfo> GetArticleInfoAsync(string electronicId)
        {
            if (await GetUsedFeatureLevelAsync(ServerFeature.ArticleInfo) == 1)
            {
                var result = await CommunicationService.GetArticleInfoV1Async(electronicId);
                return result == null ?
                        null :
                        new ArticleProductInfo(result);
            }
            return null;
        }

        /// <summary>
        /// The returned StorePosition_Id is resolved through the position cache, which loads the
        /// full list from the server on first use. An id missing there passes null as the position.
        /// </summary>
        public async Task<IArticleInfoPosition> GetArticlePositionAsync(string electronicId)
        {
            if (await GetUsedFeatureLevelAsync(ServerFeature.ArticleInfo) == 1)
            {
                var resultV1 = await CommunicationService.GetArticlePositionV1Async(electronicId);
                if (resultV1 == null)
                    return null;
                var sp = await GetStorePositionAsync(resultV1.StorePosition_Id);

                return new ArticleProductInfoPosition(resultV1, sp);
            }

            return null;
        }
        #endregion ArticleInfo

        #region ArticleList
        /// <summary>
        /// Each call builds a new filter from the given view type, store and position.
        /// </summary>
        public IArticleListFilter GetArticleListFilter(ArticleListViewType viewType,
                                                        IStore store,
                                                        IStorePosition storePosition)
            => new ArticleListFilter(viewType, store, storePosition);

        public bool IsArticleListFilterChanged(ArticleListViewType viewType)
            // Merkwürdigerweise liefert GetArticleListFilter immer einen neuen Filter -> die letzte Abfrage speichern ist unnötig
            => false;

        public async Task<IEnumerable<IArticleInfo>> GetArticleListAsync(IArticleListFilter articleListFilter)
        {
            if (_isActiveOnlyForTesting)
                return await Task.FromResult(CreateTestArticleList(count: 10));
            return null;
        }

        public async Task<bool> IsArticleQualityCheckPossibleAsync()
            => await Task.FromResult(_isActiveOnlyForTesting);

        public async Task<bool> IsStoreInPossibleAsync()
            => await Task.FromResult(_isActiveOnlyForTesting);

        public async Task SetArticleFabricationHoldAsync(IArticleInfo article)
            =>
                await Task.FromResult<object>(null);

        public async Task SetArticleQualityCheckHoldAsync(IArticleInfo article)
            =>
                await Task.FromResult<object>(null);

        public async Task ResetArticleQualityCheckAsync(IArticleInfo article)
            =>
                await Task.FromResult<object>(null);

        public async Task ScrapArticleAsync(IArticleInfo article)
            =>
                await Task.FromResult<object>(null);

        public async Task<bool> IsArticleSearchPossibleAsync()
            => await Task.FromResult(_isActiveOnlyForTesting);

        public async Task<ArticleSearchResult> GetArticleSearchResultAsync(string searchText)
        {
            if (_isActiveOnlyForTesting)
                return await Task.FromResult(new ArticleSearchResult(CreateTestArticlePosList(15), 30));
            return null;
        }

        #region Test structures
        IEnumerable<IArticleInfo> CreateTestArticleList(ushort count)
        {
            for (ushort i = 0; i < count; i++)
                yield return new ArticleProductInfo(new ArticleV1(i, i, "AI" + i, i, "SN" + i, "Desc" + i,
                                                                  "Description" + i, "Comm" + i, i, i, i, "Barcode" + i,
                                                                  "ExtBarcode" + i, i, "PDesc" + i));
        }

        IEnumerable<IArticleInfoPosition> CreateTestArticlePosList(ushort count)
        {
            for (ushort i = 0; i < count; i++)
            {
                var ag = new ArticleV1(i, i, "AI" + i, i, "SN" + i, "Desc" + i,
                                       "Description" + i, "Comm" + i, i, i, i, "Barcode" + i,
                                       "ExtBarcode" + i, i, "PDesc" + i);


                yield return new ArticleProductInfoPosition(new ArticlePositionV1(ag, i),
                                                             new StorePosition(new StorePositionV1(i,
                                                                                                    1, i + 1u,
                                                                                                    "Pos" + (i + 1),
                                                                                                    "xPos" + (i + 1),
                                                                                                    "yPos" + (i + 1),
                                                                                                    "zPos" + (i + 1), 0,
                                                                                                    0, 0, 10, i, i, i,
                                                                                                    "Barcode" + i)));
            }
        }
        #endregion Test structures
        #endregion ArticleList

        #region StorePosition
        public bool IsStorePosListSessionValidation => false;

        /// <summary>
        /// Looks the position up at the server by scanned id, bypassing the cache used by the int
        /// overload.
        /// </summary>
        public async Task<IStorePosition> GetStorePositionAsync(string electronicId)
        {
            if (await GetUsedFeatureLevelAsync(ServerFeature.StorePosition) == 1)
            {
                var resultV1 = await CommunicationService.GetStorePositionV1Async(electronicId);
                return resultV1 == null ?
                        null :
                        new StorePosition(resultV1);
            }
            return null;
        }
        #endregion StorePosition

        #region StoreCommissDetail
        /// <summary>
        /// Positions are loaded before the result is built, so the cache is filled before the
        /// result object receives GetStorePositionAsync as its lookup.
        /// </summary>
        public async Task<IStoreCommissTransport> GetStoreCommissDetailAsync(string electronicId)
        {
            if (await GetUsedFeatureLevelAsync(ServerFeature.StoreCommissTransport) == 1)
            {
                await InitializeStorePositionsAsync();
                var result = await CommunicationService.GetStoreCommissV1Async(electronicId);
                return result == null ?
                        (IStoreCommissTransport)null :
                        new StoreCommissTransport(result, GetStorePositionAsync);
            }
            return null;
        }
        #endregion StoreCommissDetail
        #region StoreResource
        /// <summary>
        /// Storage resources keyed by id. Null means not loaded. An empty dictionary means loaded
        /// with nothing or feature disabled, and it is not requested again until ResetDataCache.
        /// </summary>
        private IDictionary<int, IStoreResource> _storeResources;

        /// <summary>
        /// The first call loads all resources; later calls answer from the dictionary. An unknown
        /// id gives null.
        /// </summary>
        public async Task<IStoreResource> GetStoreResourceAsync(int id)
        {
            await InitializeStoreResourcesAsync(forceGetFromServer: false);

            IStoreResource result;
            if (_storeResources.TryGetValue(id, out result))
                return result;

            return null;
        }

        /// <summary>
        /// Returns the Values view of the current dictionary. A later reload creates a new
        /// dictionary, so an already returned collection keeps the old contents.
        /// </summary>
        public async Task<IEnumerable<IStoreResource>> GetStoreResourceListAsync()
        {
            await InitializeStoreResourcesAsync(forceGetFromServer: false);
            return _storeResources.Values;
        }

        /// <summary>
        /// With forceGetFromServer the dictionary is rebuilt even when already loaded. ToDictionary
        /// throws on two resources with the same id, and the previous cache then stays in place.
        /// </summary>
        private async Task InitializeStoreResourcesAsync(bool forceGetFromServer)
        {
            if ((_storeResources != null) &&
                !forceGetFromServer)
                return;
            var stores = await GetStoreResourceListFromServerAsync();

            if (stores == null)
            {
                _storeResources = new Dictionary<int, IStoreResource>();
                return;
            }

            _storeResources = stores.ToDictionary(p => p.Id);
        }

        /// <summary>
        /// The Select is deferred, so StoreResource objects are created only when enumerated; here
        /// ToDictionary does that once.
        /// </summary>
        private async Task<IEnumerable<IStoreResource>> GetStoreResourceListFromServerAsync()
        {
            if (await GetUsedFeatureLevelAsync(ServerFeature.StoreResource) == 1)
            {
                var result = await CommunicationService.GetStorageResourcesV1Async();
                return result?.Select(p => new StoreResource(p));
            }
            return null;
        }
        #endregion StoreResource

        #region Rebook
        /// <summary>
        /// Checking a position requires exactly the same three features as a rebook.
        /// </summary>
        public async Task<bool> IsCheckPositionPossibleAsync()
            => await IsRebookPossibleAsync();

        /// <summary>
        /// Needs Rebook, ArticleInfo and StorePosition at level 1 or higher. &amp;&amp; stops at
        /// the first feature that fails, so later levels are not queried.
        /// </summary>
        public async Task<bool> IsRebookPossibleAsync()
        {
            return await GetUsedFeatureLevelAsync(ServerFeature.Rebook) >= 1 &&
                   await GetUsedFeatureLevelAsync(ServerFeature.ArticleInfo) >= 1 &&
                   await GetUsedFeatureLevelAsync(ServerFeature.StorePosition) >= 1;
        }

        /// <summary>
        /// Keeping the carrier needs the used Rebook level to be 2, which means the server level is
        /// 2 or more and its minimum is at most 2.
        /// </summary>
        public async Task<bool> IsRebookKeepCarrierPossibleAsync()
        {
            return await GetUsedFeatureLevelAsync(ServerFeature.Rebook) >= 2 &&
                   await IsRebookPossibleAsync();
        }

        /// <summary>
        /// Chooses the V1 or V2 request by the used Rebook level; keepCarrier is sent only with V2.
        /// A level of -1 or 0 reaches default and throws NotImplementedException, so callers are
        /// expected to check IsRebookPossibleAsync first. The outcome comes from the ResponseRebook
        /// hub message via RequestRebookAsync.
        /// </summary>
        public async Task<RebookResult> RebookAsync(IArticleInfo article,
                                                     IStorePosition destination,
                                                     bool doAnyway,
                                                     IStoreCommiss storeCommiss,
                                                     ITransport transport,
                                                     bool? keepCarrier)
        {
            switch (await GetUsedFeatureLevelAsync(ServerFeature.Rebook))
            {
                case 1:
                    {
                        return await RequestRebookAsync(async () => await CommunicationService.RequestRebookV1Async(SessionToken,
                                                                                                                     (uint)article.PackageId,
                                                                                                                     destination.Id,
                                                                                                                     doAnyway,
                                                                                                                     storeCommiss?.Id,
                                                                                                                     (uint?)transport?.Id));
                    }
                case 2:
                    {
                        return await RequestRebookAsync(async () => await CommunicationService.RequestRebookV2Async(SessionToken,
                                                                                                                     (uint)article.PackageId,
                                                                                                                     destination.Id,
                                                                                                                     doAnyway,
                                                                                                                     storeCommiss?.Id,
                                                                                                                     (uint?)transport?.Id,
                                                                                                                     keepCarrier));
                    }
                default:
                    throw new NotImplementedException();
            }
        }
        public async Task<bool> IsMultiRebookPossibleAsync()
        {
            return _isActiveOnlyForTesting &&
                   await GetUsedFeatureLevelAsync(ServerFeature.ArticleInfo) >= 1 &&
                   await GetUsedFeatureLevelAsync(ServerFeature.StorePosition) >= 1;
        }
        public async Task<bool> IsMultiRebookSetRackNumberPossibleAsync()
        {
            return await Task.FromResult(false);
        }
        public async Task<bool> IsMultiRebookRackNumberNeededAsync()
        {
            return await Task.FromResult(false);
        }
        /// <summary>
        /// Multi-article rebook does nothing and always returns RebookResult.NotPossible.
        /// </summary>
        public async Task<RebookResult> RebookAsync(IEnumerable<IArticleInfo> articleList,
                                                     IStorePosition destination,
                                                     bool doAnyway,
                                                     string rackNumber,
                                                     bool? keepCarrier)
        {
            return await Task.FromResult(RebookResult.NotPossible);
        }

        /// <summary>
        /// Rebooks the contents of one position into another, with the same level switch and
        /// default exception as the article rebook. keepCarrier is dropped at level 1.
        /// </summary>
        public async Task<RebookResult> RebookByPositionsAsync(IStorePosition source,
                                                                IStorePosition destination,
                                                                bool doAnyway,
                                                                bool? keepCarrier)
        {
            switch (await GetUsedFeatureLevelAsync(ServerFeature.Rebook))
            {
                case 1:
                    {
                        return await RequestRebookAsync(async () =>
                                                                await
                                                                CommunicationService.
                                                                    RequestRebookByPositionsV1Async(SessionToken,
                                                                                                     source.Id,
                                                                                                     destination.Id,
                                                                                                     doAnyway));
                    }
                case 2:
                    {
                        return await RequestRebookAsync(async () =>
                                                                await
                                                                CommunicationService.
                                                                    RequestRebookByPositionsV2Async(SessionToken,
                                                                                                     source.Id,
                                                                                                     destination.Id,
                                                                                                     doAnyway,
                                                                                                     keepCarrier));
                    }
                default:
                    throw new NotImplementedException();
            }
        }

        /// <summary>
        /// Completion source of the pending rebook. It is non-null while a rebook waits for its hub
        /// answer, and that blocks a second rebook.
        /// </summary>
        private TaskCompletionSource<RebookResult> _rebookTaskCompletionSource = null;

        /// <summary>
        /// The completion source is published before the request is sent, so a response that
        /// arrives while the request call is still returning is not lost. The method then waits up
        /// to CommunicationTimeout for ResponseRebook to complete it.
        /// </summary>
        private async Task<RebookResult>
            RequestRebookAsync(Func<Task> communicationRequestCallback)
        {
            // The throw sits before the try, so the finally does not run and the pending rebook's
            // source is not cleared by this rejected call.
            if (_rebookTaskCompletionSource != null)
            {
                throw new InvalidOperationException("Rebook in progress");
            }

            try
            {
                var tcs = new TaskCompletionSource<RebookResult>();
                _rebookTaskCompletionSource = tcs;

                await communicationRequestCallback();

                // WhenAny returns whichever task finishes first; comparing it with tcs.Task tells
                // a response apart from the elapsed delay.
                if (await Task.WhenAny(tcs.Task,
                                        Task.Delay(MobileClientCommunicationService
                                                       .CommunicationTimeout)) ==
                    tcs.Task)
                {
                    return await tcs.Task;
                }

                throw new TimeoutException("Timeout waiting for Rebook response");
            }
            finally
            {
                // Runs after a response, a timeout and an exception from the request alike, so a
                // late answer for this rebook finds null and is ignored.
                _rebookTaskCompletionSource = null;
            }
        }

        /// <summary>
        /// Hub callback for a rebook answer. It is ignored when no rebook is pending or when the
        /// session id differs from the current token's, so answers for other sessions do not
        /// complete this client's request.
        /// </summary>
        private void ResponseRebook(string sessionId, bool isOk)
        {
            if (_rebookTaskCompletionSource == null)
                return;

            if (sessionId != SessionToken?.SessionId)
                return;

            // Cleared before completing: the awaiting rebook may resume inline and start the next
            // one, whose source must not be cleared here afterwards.
            var tcs = _rebookTaskCompletionSource;
            _rebookTaskCompletionSource = null;
            // Any response other than isOk is reported as RebookResult.NotPossible, not as an error.
            tcs.SetResult(isOk ? RebookResult.Ok : RebookResult.NotPossible);
        }
        #endregion Rebook

        #region CheckPosition
        /// <summary>
        /// Position checks accept the same article scan types as a rebook.
        /// </summary>
        public IEnumerable<ElectronicId.Type> GetValidArticleElectronicIdsForCheckPosition()
            => GetValidArticleElectronicIdsForRebook();
        public IEnumerable<ElectronicId.Type> GetValidStorePositionElectronicIdsForCheckPosition()
            => GetValidStorePositionElectronicIdsForRebook();
        #endregion CheckPosition

        #region MultiRebook

        /// <summary>
        /// The parent view type does not change the result: carrier and storage positions give
        /// SetDestination, anything else NoAction.
        /// </summary>
        public MultiRebookActionByElectronicId GetMultiRebookActionByElectronicId(ArticleListViewType parentViewType,
                                                                                   ElectronicId.Type type,
                                                                                   string scancode)
        {
            switch (parentViewType)
            {
                default:
                    if (ElectronicId.IsCarrierStoragePosition(type) ||
                        ElectronicId.IsStoragePosition(type))
                    {
                        return MultiRebookActionByElectronicId.SetDestination;
                    }
                    break;
            }

            return MultiRebookActionByElectronicId.NoAction;
        }

        /// <summary>
        /// Uses the scanned text itself as the rack number, whatever the scan type.
        /// </summary>
        public async Task<string> GetRackNumberByElectronicIdAsync(ElectronicId.Type type,
                                                                    string scancode)
        {
            return await Task.FromResult(scancode);
        }

        #endregion MultiRebook

        #region StorePositionList
        /// <summary>
        /// The position list is offered whenever StorePosition is used at level 1 or higher.
        /// </summary>
        public async Task<bool> IsStorePositionListPossibleAsync()
            => (await
                GetUsedFeatureLevelAsync(ServerFeature.StorePosition) >= 1);
        #endregion StorePositionList
        #region StoreList
        /// <summary>
        /// Stores keyed by id. Loaded on first request and reused until a forced reload or
        /// ResetDataCache.
        /// </summary>
        private Dictionary<int, Store> _stores;

        /// <summary>
        /// A null server answer becomes an empty dictionary, so a disabled feature is remembered as
        /// no stores instead of being retried. ToDictionary throws on duplicate store ids.
        /// </summary>
        public async Task<IEnumerable<IStore>>
            GetStoreListAsync(bool forceGetFromServer = false)
        {
            if ((_stores == null) || forceGetFromServer)
            {
                var stores = await GetStoreListFromServerAsync();
                _stores = (stores ?? Enumerable.Empty<Store>())
                    .ToDictionary(s => s.Id);
            }

            return _stores.Values;
        }

        private async Task<IEnumerable<Store>> GetStoreListFromServerAsync()
        {
            // Stores are served under the StorePosition feature level.
            if (await GetUsedFeatureLevelAsync(ServerFeature.StorePosition) == 1)
            {
                var stores = await CommunicationService.GetStoresV1Async();
                return stores?.Select(p => new Store(p));
            }
            return null;
        }
        #endregion StoreList
        #region StorePositionList
        /// <summary>
        /// Positions by id, plus the same positions grouped by store id. Both are replaced
        /// together, and both must be non-null for the cache to count as loaded.
        /// </summary>
        private IDictionary<int, IStorePosition> _storePositions;
        private ILookup<int, IStorePosition> _storePositionsByStore;
        /// <summary>
        /// In-flight server load, shared so that concurrent initializers await one request.
        /// GetStorePositionListFromServerAsync clears it when it finishes.
        /// </summary>
        private Task<IEnumerable<IStorePosition>> _getStorePositionListFromServerAsyncTask;

        /// <summary>
        /// A lookup returns an empty sequence for a key it does not contain, so a store without
        /// positions yields an empty list rather than null or an exception.
        /// </summary>
        public async Task<IEnumerable<IStorePosition>>
            GetStorePositionListAsync(int storeId,
                                      bool
                                          forceGetFromServer = false)
        {
            await InitializeStorePositionsAsync(forceGetFromServer);

            return _storePositionsByStore[storeId];
        }

        /// <summary>
        /// An id not in the cached list gives null; a miss does not refresh the cache.
        /// </summary>
        public async Task<IStorePosition> GetStorePositionAsync(int id)
        {
            await InitializeStorePositionsAsync();

            IStorePosition result;
            if (_storePositions.TryGetValue(id, out result))
                return result;

            return null;
        }

        /// <summary>
        /// Reloads when either cache is missing, or on force. A forced call made while a load is
        /// pending awaits that load instead of starting a new one.
        /// </summary>
        private async Task InitializeStorePositionsAsync(bool forceGetFromServer = false)
        {
            if ((_storePositions != null) && (_storePositionsByStore != null) &&
                !forceGetFromServer)
                return;

            if (_getStorePositionListFromServerAsyncTask == null)
                _getStorePositionListFromServerAsyncTask = GetStorePositionListFromServerAsync();

            var storePositions = await _getStorePositionListFromServerAsyncTask;

            if (storePositions == null)
            {
                _storePositions = new Dictionary<int, IStorePosition>();
                // Builds an empty lookup, so GetStorePositionListAsync still works when the
                // feature is off or the server returned nothing.
                _storePositionsByStore = Enumerable.Empty<IStorePosition>().ToLookup(p => p.StoreId);
                return;
            }

            // ToDictionary throws on duplicate position ids before either field is assigned, so
            // both caches then keep their previous state.
            _storePositions = storePositions.ToDictionary(p => p.Id);
            _storePositionsByStore = storePositions.ToLookup(p => p.StoreId);
        }

        /// <summary>
        /// The finally clears the shared task field once this load finishes or fails. A failed load
        /// is then retried on the next initialization instead of rethrowing the same fault.
        /// </summary>
        private async Task<IEnumerable<IStorePosition>> GetStorePositionListFromServerAsync()
        {
            try
            {
                if (await GetUsedFeatureLevelAsync(ServerFeature.StorePosition) ==
                    1)
                {
                    var stores = await
                                CommunicationService.GetStorePositionsV1Async();
                    return stores?.Select(p => new StorePosition(p));
                }
                return null;
            }
            finally
            {
                _getStorePositionListFromServerAsyncTask
                    = null;
            }
        }
        #endregion StorePositionList

        #region StorePosListSearch
        /// <summary>
        /// Search is offered in every position list view.
        /// </summary>
        public bool IsStorePosListSearchEnabled(StorePosListViewType viewType) => true;
        #endregion StorePosListSearch

        #region Store Package list

        /// <summary>
        /// Pairs each position of the store with the packages whose StorePos_Id matches it.
        /// Example: packages at positions 5, 5 and 7, with store positions 5, 6 and 7, give three
        /// entries holding 2, 0 and 1 packages. Packages on positions outside the store are left
        /// out. With forceGetStorePosFromServer the position list is reloaded first.
        /// </summary>
        public async Task<IStorePositionWithPackages[]> GetStorePackageShortListAsync(int storeId, bool forceGetStorePosFromServer = false)
        {
            if (await GetUsedFeatureLevelAsync(ServerFeature.StorePackage) == 1)
            {
                var resultArray = await CommunicationService.GetStorePackagesShortV1Async((uint)storeId);

                if (resultArray == null)
                    return null;

                var packagesByStorePos = resultArray.ToLookup(p => p.StorePos_Id);
                var storePositions = await GetStorePositionListAsync(storeId, forceGetStorePosFromServer);

                var result = storePositions?.Select(sp => new StorePositionWithPackages(sp,
                                                                                        packagesByStorePos[sp.Id].Select(p => new Package(p))))
                                            .ToArray();

                return result;
            }
            return null;
        }

        /// <summary>
        /// Package data comes from the server, but the position attached to each package is the
        /// cached one found by id, not the object passed in; if that id is not cached it is null.
        /// </summary>
        public async Task<IStorePackage[]> GetStorePositionPackagesAsync(IStorePosition storePosition)
        {
            if (await GetUsedFeatureLevelAsync(ServerFeature.StorePackage) == 1)
            {
                var resultV1 = await CommunicationService.GetStorePositionPackagesV1Async(storePosition.Id);

                if (resultV1 == null)
                    return null;
                var storePos = await GetStorePositionAsync(storePosition.Id);

                return resultV1.Select(sp => new StorePackage(storePos, sp))
                               .ToArray();
            }
            return null;
        }

        #endregion Store Package list

        #region DeliveryUnit list

        /// <summary>
        /// Delivery units are available at level 1 or 2. Listing, detail and item check calls use
        /// V1 at both levels; only SetDeliveryUnitCheckedAsync needs level 2.
        /// </summary>
        public async Task<bool> IsDeliveryUnitPossibleAsync()
            => (await GetUsedFeatureLevelAsync(ServerFeature.DeliveryUnit) >= 1);

        /// <summary>
        /// View and unknown view types have no stored settings and yield null.
        /// </summary>
        private BELRAVEL.Common.Client.Settings.DeliveryUnitListValues GetDeliveryUnitListSettings(DeliveryUnitListViewType viewType)
        {
            switch (viewType)
            {
                // Each call builds a new values object from the current settings, so a fresh
                // result can be compared with one stored earlier.
                case DeliveryUnitListViewType.Check:
                    return new BELRAVEL.Common.Client.Settings.DeliveryUnitListValues(BELRAVELSettings.DUListForCheck);
                case DeliveryUnitListViewType.Transports:
                    return new BELRAVEL.Common.Client.Settings.DeliveryUnitListValues(BELRAVELSettings.DUListForTransport);
                case DeliveryUnitListViewType.View:
                default:
                    return null;
            }
        }

        /// <summary>
        /// Records the settings the filter is built from, per view, for
        /// IsDeliveryUnitListFilterChanged to compare against later. For View, null is recorded.
        /// </summary>
        public IDeliveryUnitListFilter GetDeliveryUnitListFilter(DeliveryUnitListViewType viewType)
        {
            var values = GetDeliveryUnitListSettings(viewType);
            _lastDUListSettings[viewType] = values;

            return new DeliveryUnitListFilter(viewType, values);
        }

        /// <summary>
        /// True only when a filter was built for this view earlier and any of type, filter flag,
        /// action state range or state list now differs. SequenceEqual compares element by element,
        /// so a reordered StateList counts as a change. The null check above also keeps a recorded
        /// null for View from being compared.
        /// </summary>
        public bool IsDeliveryUnitListFilterChanged(DeliveryUnitListViewType viewType)
        {
            var currentValues = GetDeliveryUnitListSettings(viewType);
            if (currentValues == null)
                return false;

            BELRAVEL.Common.Client.Settings.DeliveryUnitListValues lastValues;
            if (!_lastDUListSettings.TryGetValue(viewType, out lastValues))
                return false;

            return ((lastValues.Type != currentValues.Type) ||
                    (lastValues.IsFiltered != currentValues.IsFiltered) ||
                    (lastValues.MinActionState != currentValues.MinActionState) ||
                    (lastValues.MaxActionState != currentValues.MaxActionState) ||
                    !lastValues.StateList.SequenceEqual(currentValues.StateList));
        }

        /// <summary>
        /// Settings snapshot per view from the last GetDeliveryUnitListFilter call. ResetDataCache
        /// clears it, so no change is reported until a new filter is built.
        /// </summary>
        private Dictionary<DeliveryUnitListViewType, BELRAVEL.Common.Client.Settings.DeliveryUnitListValues> _lastDUListSettings
            = new Dictionary<DeliveryUnitListViewType, BELRAVEL.Common.Client.Settings.DeliveryUnitListValues>();

        /// <summary>
        /// Expects a filter made by GetDeliveryUnitListFilter, since only that type carries the
        /// loading time and state values sent to the server. Each unit's resource comes from the
        /// resource cache, which is loaded once, on the first unit.
        /// </summary>
        public async Task<IDeliveryUnit[]> GetDeliveryUnitListAsync(IDeliveryUnitListFilter filter)
        {
            switch (await GetUsedFeatureLevelAsync(ServerFeature.DeliveryUnit))
            {
                case 1:
                case 2:
                    {
                        var f = filter as DeliveryUnitListFilter;

                        var resultV1Array = await
                                CommunicationService.GetDeliveryUnitsV1Async(new DeliveryUnitFilterV1(f.MinLoadingTime,
                                                                                                       f.MaxLoadingTime,
                                                                                                       f.MinActionState,
                                                                                                       f.MaxActionState,
                                                                                                       f.StateList));

                        var result = new List<DeliveryUnit>(resultV1Array.Length);

                        foreach (var du in resultV1Array)
                        {
                            var resource = await GetStoreResourceAsync((int)du.ResourceId);
                            result.Add(new DeliveryUnit(du, resource));
                        }

                        return result.ToArray();
                    }
                default:
                    return null;
            }
        }

        /// <summary>
        /// Looks the unit up by scanned id. Its resource comes from the cache and is null for an
        /// unknown resource id.
        /// </summary>
        public async Task<IDeliveryUnit> GetDeliveryUnitAsync(string electronicId)
        {
            switch (await GetUsedFeatureLevelAsync(ServerFeature.DeliveryUnit))
            {
                case 1:
                case 2:
                    {
                        var resultDU = await CommunicationService.GetDeliveryUnitV1Async(electronicId);

                        return resultDU == null ?
                                null :
                                new DeliveryUnit(resultDU, await GetStoreResourceAsync((int)resultDU.ResourceId));
                    }
                default:
                    return null;
            }
        }

        /// <summary>
        /// Same as the scanned-id overload, but looks the unit up by numeric id.
        /// </summary>
        public async Task<IDeliveryUnit> GetDeliveryUnitAsync(int deliveryUnit_Id)
        {
            switch (await GetUsedFeatureLevelAsync(ServerFeature.DeliveryUnit))
            {
                case 1:
                case 2:
                    {
                        var resultDU = await CommunicationService.GetDeliveryUnitByIdV1Async(deliveryUnit_Id);

                        return resultDU == null ?
                                null :
                                new DeliveryUnit(resultDU, await GetStoreResourceAsync((int)resultDU.ResourceId));
                    }
                default:
                    return null;
            }
        }

        public async Task<IEnumerable<(IArticleInfo, IDeliveryUnit)>> GetDeliveryUnitsByArticlesAsync(IEnumerable<IArticleInfo> articles)
        {
            var result = new List<(IArticleInfo, IDeliveryUnit)>();

            if (_isActiveOnlyForTesting)
            {
                foreach (var art in articles)
                {
                    var DU = new DeliveryUnit(new DeliveryUnitV1(art.Id,
                                                                 "DU" + art.Key,
                                                                 0,
                                                                 0,
                                                                 0,
                                                                 DateTime.Now,
                                                                 0,
                                                                 0,
                                                                 0,
                                                                 "",
                                                                 0,
                                                                 "",
                                                                 "",
                                                                 "",
                                                                 null),
                                               null); //Dummy

                    result.Add((art, DU));
                }
            }

            return await Task.FromResult(result);
        }

        /// <summary>
        /// Refreshes the given unit in place from the server. Only a DeliveryUnit created by this
        /// service is updated; any other implementation is left as it is. A disabled feature does
        /// nothing.
        /// </summary>
        public async Task UpdateDeliveryUnitAsync(IDeliveryUnit deliveryUnit)
        {
            switch (await GetUsedFeatureLevelAsync(ServerFeature.DeliveryUnit))
            {
                case 1:
                case 2:
                    {
                        var newValuesV1 = await
                                CommunicationService.GetDeliveryUnitByIdV1Async(deliveryUnit.Id);

                        if (deliveryUnit is DeliveryUnit du)
                        {
                            du.Update(newValuesV1, await GetStoreResourceAsync((int)newValuesV1.ResourceId));
                        }
                        break;
                    }
            }
        }

        public async Task<bool> IsDeliveryUnitSetCheckedPossibleAsync()
            => await Task.FromResult(false); //Is always automatically set -> Nothing!

        public async Task<bool> IsDeliveryUnitSetTrailerNumberPossibleAsync()
            => await Task.FromResult(false); //Is automatically set -> Nothing!

        public async Task<bool> IsDeliveryUnitTrailerNumberNeededAsync()
            => await Task.FromResult(false); //Is automatically set -> Nothing!

        /// <summary>
        /// Only level 2 has a server call for this; at level 1 or when the feature is disabled the
        /// method does nothing. trailerNumber is not sent.
        /// </summary>
        public async Task SetDeliveryUnitCheckedAsync(IDeliveryUnit deliveryUnit,
                                                       string trailerNumber)
        {
            switch (await GetUsedFeatureLevelAsync(ServerFeature.DeliveryUnit))
            {
                case 2:
                    {
                        await CommunicationService.SetDeliveryUnitCheckedV2Async(SessionToken, deliveryUnit.Id);
                        break;
                    }
            }
        }

        /// <summary>
        /// Each item's current position is resolved through the position cache, one await per item;
        /// the cache is loaded on the first item only.
        /// </summary>
        public async Task<IDeliveryUnitItem[]> GetDeliveryUnitItemsForCheckAsync(IDeliveryUnit deliveryUnit,
                                                                                  bool recheck)
        {
            switch (await GetUsedFeatureLevelAsync(ServerFeature.DeliveryUnit))
            {
                case 1:
                case 2:
                    {
                        var resultV1Array = await CommunicationService.GetDeliveryUnitForCheckV1Async(SessionToken, deliveryUnit.Id, recheck);
                        if (resultV1Array == null)
                            return null;

                        var result = new List<DeliveryUnitItem>(resultV1Array.Length);

                        foreach (var posItem in resultV1Array)
                        {
                            var sp =
                                    await GetStorePositionAsync(posItem.CurrentStorePos_Id);

                            result.Add(new DeliveryUnitItem(posItem, sp));
                        }

                        return result.ToArray();
                    }
                default:
                    return null;
            }
        }

        /// <summary>
        /// Detail items are built like the check items, with the same per-item position lookup.
        /// </summary>
        public async Task<IDeliveryUnitItem[]> GetDeliveryUnitItemsForDetailAsync(IDeliveryUnit deliveryUnit)
        {
            switch (await GetUsedFeatureLevelAsync(ServerFeature.DeliveryUnit))
            {
                case 1:
                case 2:
                    {
                        var resultV1Array = await CommunicationService.GetDeliveryUnitDetailsV1Async(deliveryUnit.Id);

                        if (resultV1Array == null)
                            return null;

                        var result = new List<DeliveryUnitItem>(resultV1Array.Length);

                        foreach (var posItem in resultV1Array)
                        {
                            var sp =
                                    await
                                    GetStorePositionAsync(
                                                                 posItem.
                                                                     CurrentStorePos_Id);

                            result.Add(new DeliveryUnitItem(posItem, sp));
                        }

                        return result.ToArray();
                    }
                default:
                    return null;
            }
        }

        /// <summary>
        /// Accepts the same three groups of scan types as GetValidMainElectronicIds, combined in a
        /// different order.
        /// </summary>
        public IEnumerable<ElectronicId.Type> GetValidDeliveryUnitListElectronicIds()
            => new[]
                    {
                        ElectronicId.Type.DeliveryUnitCode, // Transport
                    }
                      .Union(GetValidArticleElectronicIdsForRebook())
                      .Union(GetValidStorePositionElectronicIdsForRebook());

        /// <summary>
        /// Articles, extern codes and storage positions open a rebook in every view. A delivery
        /// unit code opens the action that fits the view, and a view outside the three gives
        /// NoAction.
        /// </summary>
        public MainActionByElectronicId GetDeliveryUnitListActionByElectronicId(DeliveryUnitListViewType viewType,
                                                                                 ElectronicId.Type type,
                                                                                 string scancode)
        {
            if (ElectronicId.IsInternArticle(type) ||
                (type == ElectronicId.Type.ExternCode) ||
                ElectronicId.IsStoragePosition(type))
            {
                return MainActionByElectronicId.OpenRebook;
            }
            if (type == ElectronicId.Type.DeliveryUnitCode)
            {
                switch (viewType)
                {
                    case DeliveryUnitListViewType.Check:
                        return MainActionByElectronicId.OpenDeliveryUnitCheck;
                    case DeliveryUnitListViewType.Transports:
                        return MainActionByElectronicId.OpenDeliveryUnitTransports;
                    case DeliveryUnitListViewType.View:
                        return MainActionByElectronicId.ShowDeliveryUnitDetails;
                }
            }

            return MainActionByElectronicId.NoAction;
        }

        /// <summary>
        /// The local item is updated only after the server call has returned, so an exception
        /// leaves it unchanged; a disabled feature returns before both. Checked marks the full
        /// Amount as present.
        /// </summary>
        public async Task SetDeliveryUnitItemChecked(IDeliveryUnitItem deliveryUnitItem)
        {
            switch (await GetUsedFeatureLevelAsync(ServerFeature.DeliveryUnit))
            {
                case 1:
                case 2:
                    {
                        await CommunicationService.CheckDeliveryUnitPositionV1Async(SessionToken, deliveryUnitItem.Id, reset: false);
                        break;
                    }
                default:
                    return;
            }

            // Update Item
            deliveryUnitItem.CurrentAmount = deliveryUnitItem.Amount;
            // The state is stored as the int value of the V1 enum member.
            deliveryUnitItem.State.OriginalValue = (int)ServiceContract.Enum.DeliveryUnitPosStateV1.Checked;
        }

        /// <summary>
        /// Reset sets the current amount back to 0 and the state to Defined, again only after the
        /// server call.
        /// </summary>
        public async Task ResetDeliveryUnitItem(IDeliveryUnitItem deliveryUnitItem)
        {
            switch (await GetUsedFeatureLevelAsync(ServerFeature.DeliveryUnit))
            {
                case 1:
                case 2:
                    {
                        await CommunicationService.CheckDeliveryUnitPositionV1Async(SessionToken, deliveryUnitItem.Id, reset: true);
                        break;
                    }
                default:
                    return;
            }

            // Update Item
            deliveryUnitItem.CurrentAmount = 0;
            deliveryUnitItem.State.OriginalValue = (int)ServiceContract.Enum.DeliveryUnitPosStateV1.Defined;
        }

        #endregion DeliveryUnit

        #region Transport

        public async Task<bool> IsTransportListPossibleAsync()
            => (await GetUsedFeatureLevelAsync(ServerFeature.StoreCommissTransport) >= 1);

        /// <summary>
        /// Positions are loaded before the details are built, so the lookup handed to each detail
        /// can answer from the cache. A null resourceId is passed on as null.
        /// </summary>
        public async Task<IStoreCommissTransportDetail[]> GetTransportListAsync(int? resourceId)
        {
            if (await GetUsedFeatureLevelAsync(ServerFeature.StoreCommissTransport) == 1)
            {
                var resultV1 = await CommunicationService.GetTransportsV1Async((uint?)resourceId);

                if (resultV1 == null)
                    return null;

                await InitializeStorePositionsAsync();

                var result = resultV1.Select(c => new StoreCommissTransportDetail(c,
                                                                                  GetStorePositionAsync))
                                     .ToArray();

                return result;
            }
            return null;
        }

        public async Task<IStoreCommissTransportDetail[]> GetTransportListByDeliveryUnitAsync(IDeliveryUnit deliveryUnit)
        {
            if (await GetUsedFeatureLevelAsync(ServerFeature.StoreCommissTransport) == 1)
            {
                var resultV1 = await CommunicationService.GetTransportsByDeliveryUnitV1Async(deliveryUnit.Id);

                if (resultV1 == null)
                    return null;

                await InitializeStorePositionsAsync();

                var result = resultV1.Select(c => new StoreCommissTransportDetail(c,
                                                                                  GetStorePositionAsync))
                                     .ToArray();

                return result;
            }
            return null;
        }

        /// <summary>
        /// Accepting a transport sends TransportInProgress at StoreCommissTransport level 1;
        /// otherwise nothing is sent.
        /// </summary>
        public async Task AcceptTransportAsync(ITransport transport)
        {
            if (await GetUsedFeatureLevelAsync(ServerFeature.StoreCommissTransport) == 1)
            {
                await CommunicationService.ChangeTransportStateV1Async(transport.Id,
                                                                       (int)StoreCommissTransportState.TransportInProgress);
            }
        }

        /// <summary>
        /// Accepting a store commission sends TransportDone as its new state.
        /// </summary>
        public async Task AcceptStoreCommissAsync(IStoreCommiss storeCommiss)
        {
            if (await GetUsedFeatureLevelAsync(ServerFeature.StoreCommissTransport) == 1)
            {
                await CommunicationService.ChangeStoreCommissStateV1Async(storeCommiss.Id,
                                                                       (int)StoreCommissTransportState.TransportDone);
            }
        }

        public async Task SetTransportDoneAsync(ITransport transport)
        {
            if (await GetUsedFeatureLevelAsync(ServerFeature.StoreCommissTransport) == 1)
            {
                await CommunicationService.ChangeTransportStateV1Async(transport.Id,
                                                                       (int)StoreCommissTransportState.TransportDone);
            }
        }

        /// <summary>
        /// Finishing a store commission sends Printed as its new state.
        /// </summary>
        public async Task SetStoreCommissDoneAsync(IStoreCommiss storeCommiss)
        {
            if (await GetUsedFeatureLevelAsync(ServerFeature.StoreCommissTransport) == 1)
            {
                await CommunicationService.ChangeStoreCommissStateV1Async(storeCommiss.Id,
                                                                       (int)StoreCommissTransportState.Printed);
            }
        }

        #endregion Transport

        #region Notifications

        /// <summary>
        /// Raised from the hub messages bound in RegisterProxyEvents. The first int is the entity
        /// id, the bool tells an addition from a change, and a second int is the new state.
        /// </summary>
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

        /// <summary>
        /// Rebuilds the hub connection from scratch under _hubConnectionLock. The old connection is
        /// always torn down first; a new one is built only when notifications are active and the
        /// address is valid.
        /// </summary>
        private void InitializeNotificationsClient(bool isNotificationActive,
                                                    string serverName,
                                                    ushort? port)
        {
            lock (_hubConnectionLock)
            {
                DisposeHubItems();

                if (!isNotificationActive ||
                    !IsServerNameAndPortIsValid(serverName, port))
                {
                    return;
                }

                try
                {
                    _hubConnection = new HubConnection(EndpointAddressTool.GetEndpointAddress(ConnectionType.MobileHttpSignalR,
                                                                                                serverName,
                                                                                                port.Value,
                                                                                                false));
                    _hubProxy = _hubConnection.CreateHubProxy("NotificationHub");

                    // Closed drives the automatic restarts and StateChanged updates
                    // NotifConnectionState. DisposeHubItems removes both again.
                    _hubConnection.Closed += _hubConnection_Closed;
                    _hubConnection.StateChanged += _hubConnection_StateChanged;

                    // The subscriptions are kept so that DisposeHubItems can remove every handler
                    // from the proxy.
                    _hubRegisteredEvents = RegisterProxyEvents(_hubProxy);


                }
                catch (Exception)
                {
                    DisposeHubItems();
                }

                try
                {
                    // Enabled before Start so that a connection which closes right after starting
                    // is restarted by _hubConnection_Closed. Start is not awaited: the lock is
                    // released while the connection comes up, and progress arrives through
                    // StateChanged.
                    _isHubReconectActive = true;

                    _hubConnection.Start();
                }
                catch (Exception)
                { }
            }
        }

        /// <summary>
        /// Called under _hubConnectionLock. The reconnect flag is cleared and the state set to
        /// Deactivated first. Handlers and subscriptions are then removed before disposal, so no
        /// event from the old connection reaches this object.
        /// </summary>
        private void DisposeHubItems()
        {
            _isHubReconectActive = false;
            NotifConnectionState = NotifConnectionState.Deactivated;

            if (_hubConnection != null)
            {
                _hubConnection.Closed -= _hubConnection_Closed;
                _hubConnection.StateChanged -= _hubConnection_StateChanged;
                _hubRegisteredEvents?
                         .ToList()
                         .ForEach(e => e.Dispose());

                // The connection is copied to a local because the field is nulled below. Disposal
                // runs on the thread pool, so the caller, which holds the lock, does not wait for
                // the disconnect.
                var hubConnection = _hubConnection;

                Task.Run(() => { hubConnection.Dispose(); });

            }

            _hubRegisteredEvents = null;
            _hubConnection = null;
            _hubProxy = null;
        }

        /// <summary>
        /// Restarts the connection whenever it closes while reconnecting is active. Checking the
        /// flag and the field under the lock means a connection already disposed by DisposeHubItems
        /// is not restarted.
        /// </summary>
        private void _hubConnection_Closed()
        {
            lock (_hubConnectionLock)
            {
                if (_isHubReconectActive)
                    _hubConnection?.Start();
            }
        }

        private void _hubConnection_StateChanged(StateChange obj)
        {
            NotifConnectionState = ConvertNotifConnectionState(obj.NewState);
        }

        /// <summary>
        /// Maps the SignalR connection states one to one; any other value is shown as Deactivated.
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
                default:
                    return NotifConnectionState.Deactivated;
            }
        }

        /// <summary>
        /// Guards _hubConnection, _hubProxy, _hubRegisteredEvents and the reconnect flag, shared
        /// between InitializeNotificationsClient and the Closed handler.
        /// </summary>
        private readonly object _hubConnectionLock = new object();

        private HubConnection _hubConnection;
        private IHubProxy _hubProxy;
        private bool _isHubReconectActive;
        private IDisposable[] _hubRegisteredEvents;

        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private NotifConnectionState _notifConnectionState; //Background variable
        /// <summary>
        /// The setter raises NotifConnectionStateChanged only on an actual change, so repeated
        /// identical states produce one event.
        /// </summary>
        public NotifConnectionState NotifConnectionState //Attribut
        {
            get
            {
                return _notifConnectionState;
            }
            set
            {
                if (_notifConnectionState == value)
                    return;
                _notifConnectionState = value;
                OnNotifConnectionStateChanged(new NotifConnectionStateChangedEventArgs(value));
            } 
        }
        public event EventHandler<NotifConnectionStateChangedEventArgs> NotifConnectionStateChanged;
        protected virtual void OnNotifConnectionStateChanged(NotifConnectionStateChangedEventArgs e)
        {
            NotifConnectionStateChanged?.Invoke(sender: this,
                                                e: e);
        }

        /// <summary>
        /// Maps each hub message name to the matching event and passes the arguments straight
        /// through; raising an event with no subscribers does nothing. The hub's
        /// DeliveryUnitPosStateChanged feeds DeliveryUnitItemStateChanged. ResponseRebook is bound
        /// directly to the method that completes a pending rebook.
        /// </summary>
        private IDisposable[] RegisterProxyEvents(IHubProxy hubProxy)
        {
            return
                new[]
                {
                    hubProxy.On<int, bool>("DeliveryUnitAddedOrChanged",
                                                         (deliveryUnit_Id, isAdded) =>
                                                         DeliveryUnitAddedOrChanged?.Invoke(deliveryUnit_Id,
                                                                                             isAdded)),
                    hubProxy.On<int>("DeliveryUnitDeleted",
                                                  (deliveryUnit_Id) =>
                                                  DeliveryUnitDeleted?.Invoke(deliveryUnit_Id)),
                    hubProxy.On<int, int>("DeliveryUnitStateChanged",
                                                           (deliveryUnit_Id, newState) =>
                                                           DeliveryUnitStateChanged?.Invoke(deliveryUnit_Id,
                                                                                             newState)),
                    hubProxy.On<int, int>(
                                                            "DeliveryUnitPosStateChanged",
                                                            (deliveryUnitPos_Id, newState) =>
                                                            DeliveryUnitItemStateChanged?.Invoke(deliveryUnitPos_Id,
                                                                                                  newState)),

                    hubProxy.On<int, bool>("StoreCommissAddedOrChanged",
                                                         (storeCommiss_Id, isAdded) =>
                                                         StoreCommissAddedOrChanged?.Invoke(storeCommiss_Id,
                                                                                             isAdded)),
                    hubProxy.On<int>("StoreCommissDeleted",
                                                  (storeCommiss_Id) => StoreCommissDeleted?.Invoke(storeCommiss_Id)),
                    hubProxy.On<int, int>("StoreCommissStateChanged",
                                                           (storeCommiss_Id, newState) =>
                                                           StoreCommissStateChanged?.Invoke(storeCommiss_Id, newState)),

                    hubProxy.On<int, bool>("TransportAddedOrChanged",
                                                         (transport_Id, isAdded) =>
                                                         TransportAddedOrChanged?.Invoke(transport_Id,
                                                                                          isAdded)),
                    hubProxy.On<int>("TransportDeleted",
                                                  (transport_Id) => TransportDeleted?.Invoke(transport_Id)),
                    hubProxy.On<int, int>("TransportStateChanged",
                                                           (transport_Id, newState) =>
                                                           TransportStateChanged?.Invoke(transport_Id, newState)),

                    hubProxy.On<string, bool>("ResponseRebook",ResponseRebook),
                };
        }

        #endregion Notification
    }
}
