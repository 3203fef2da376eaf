/*
 * Declares the client contract the mobile app uses to reach the stockyard server. It covers
 * endpoint and session setup, and an async Is...Possible check for each feature. It also covers
 * lookups driven by scanned electronic ids and queries for articles, store positions, packages,
 * delivery units and transports. Commands that change article, delivery unit, transport and store
 * commission state sit alongside these. Delivery units, store commissions and transports each
 * raise change events with int and bool arguments, and a separate event reports the notification
 * connection state.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

using BRATEDOR.Barcode.Definitions;

using BRATEDOR.Stockyard.Common.Communication;
using BRATEDOR.Stockyard.Common.Data;
using BRATEDOR.Stockyard.Common.Enum;
using BRATEDOR.Stockyard.Common.Settings;

namespace BRATEDOR.Stockyard.Common
{
    public interface IMobileClientService
    {
        /// <summary>
        /// serverPort is nullable, so an address can be set from the server name alone; validity is
        /// read back through IsEndpointAddressValid.
        /// </summary>
        void SetEndpointAddress(string serverName, ushort? serverPort);
        bool IsEndpointAddressValid { get; }

        void Close();

        /// <summary>
        /// Session lifecycle: start with user and password, keep alive, or reset; the async calls
        /// return a bool outcome, and the connection check takes a reset flag.
        /// </summary>
        Task<bool> InitiateSessionAsync(string user, string password);
        bool IsSessionTokenValid { get; }

        Task<bool> KeepSessionAliveAsync();
        void ResetSession();
        Task<bool> IsConnectionValigAsync(bool reset);

        ISessionTokenInfo GetSessionTokenInfo();

        /// <summary>
        /// Function visibility comes in two forms: an initial value returned at once and an async
        /// fetch.
        /// </summary>
        IFunctionsVisibility GetInitialFunctionsVisibility();
        Task<IFunctionsVisibility> GetFunctionsVisibilityAsync();

        /// <summary>
        /// The notification connection state is available both as a property and through a change
        /// event.
        /// </summary>
        event EventHandler<NotifConnectionStateChangedEventArgs> NotifConnectionStateChanged;
        NotifConnectionState NotifConnectionState { get; }

        /// <summary>
        /// Main-screen scan handling: the electronic id types accepted, and the action that a given
        /// type and scancode lead to.
        /// </summary>
        IEnumerable<ElectronicId.Type> GetValidMainElectronicIds();
        MainActionByElectronicId GetMainActionByElectronicId(ElectronicId.Type type, string scancode);

        IEnumerable<ISettingsPage> GetServerSettingsPages();

        Task<IArticleInfo> GetArticleInfoAsync(string electronicId);
        
        /// <summary>
        /// Article list filters are handed out per view type, together with a store and a store
        /// position, and the changed check is asked per view type too.
        /// </summary>
        IArticleListFilter GetArticleListFilter(ArticleListViewType viewType, IStore store, IStorePosition storePosition);
        bool IsArticleListFilterChanged(ArticleListViewType viewType);
        Task<IEnumerable<IArticleInfo>> GetArticleListAsync(IArticleListFilter articleListFilter);

        Task<bool> IsArticleQualityCheckPossibleAsync();
        Task<bool> IsStoreInPossibleAsync();
        
        /// <summary>
        /// Four article commands, each returning a plain Task with no result value.
        /// </summary>
        Task SetArticleFabricationHoldAsync(IArticleInfo article);
        Task SetArticleQualityCheckHoldAsync(IArticleInfo article);
        Task ResetArticleQualityCheckAsync(IArticleInfo article);
        Task ScrapArticleAsync(IArticleInfo article);

        Task<bool> IsArticleSearchPossibleAsync();
        Task<ArticleSearchResult> GetArticleSearchResultAsync(string searchText);

        bool IsStorePosListSessionValidation { get; }
        Task<IStorePosition> GetStorePositionAsync(string electronicId);

        Task<IStoreCommissTransport> GetStoreCommissDetailAsync(string electronicId);

        /// <summary>
        /// These lookups each take the scanned electronic id as a string.
        /// </summary>
        Task<IArticleInfoPosition> GetArticlePositionAsync(string electronicId);

        Task<IStoreResource> GetStoreResourceAsync(int id);
        Task<IEnumerable<IStoreResource>> GetStoreResourceListAsync();

        Task<bool> IsRebookPossibleAsync();
        Task<bool> IsRebookKeepCarrierPossibleAsync();
        Task<bool> IsMultiRebookPossibleAsync();
        Task<bool> IsMultiRebookSetRackNumberPossibleAsync();
        Task<bool> IsMultiRebookRackNumberNeededAsync();

        /// <summary>
        /// Three rebook forms: one article with a store commission and a transport, a list of
        /// articles with a rack number, or a source position to a destination. keepCarrier defaults
        /// to null, and each form yields NotPossible or Ok.
        /// </summary>
        Task<RebookResult> RebookAsync(IArticleInfo article, IStorePosition destination, bool doAnyway, IStoreCommiss storeCommiss, ITransport transport, bool? keepCarrier = null);
        Task<RebookResult> RebookAsync(IEnumerable<IArticleInfo> articleList, IStorePosition destination, bool doAnyway, string rackNumber, bool? keepCarrier = null);
        Task<RebookResult> RebookByPositionsAsync(IStorePosition source, IStorePosition destination, bool doAnyway, bool? keepCarrier = null);

        IEnumerable<ElectronicId.Type> GetValidArticleElectronicIdsForRebook();
        IEnumerable<ElectronicId.Type> GetValidStorePositionElectronicIdsForRebook();
        /// <summary>
        /// The multi rebook scan action also takes the parent article list view type as input,
        /// besides the id type and scancode.
        /// </summary>
        MultiRebookActionByElectronicId GetMultiRebookActionByElectronicId(ArticleListViewType parentViewType, ElectronicId.Type type, string scancode);
        
        Task<string> GetRackNumberByElectronicIdAsync(ElectronicId.Type type, string scancode);

        Task<bool> IsCheckPositionPossibleAsync();

        IEnumerable<ElectronicId.Type> GetValidArticleElectronicIdsForCheckPosition();
        IEnumerable<ElectronicId.Type> GetValidStorePositionElectronicIdsForCheckPosition();

        Task<bool> IsStorePositionListPossibleAsync();

        /// <summary>
        /// The force flags on these list calls default to false.
        /// </summary>
        Task<IEnumerable<IStore>> GetStoreListAsync(bool forceGetFromServer = false);
        Task<IEnumerable<IStorePosition>> GetStorePositionListAsync(int storeId, bool forceGetFromServer = false);
        /// <summary>
        /// Overload of the electronic id lookup above that takes an integer id instead.
        /// </summary>
        Task<IStorePosition> GetStorePositionAsync(int id);
        Task<IStorePositionWithPackages[]> GetStorePackageShortListAsync(int storeId, bool forceGetStorePosFromServer = false);
        Task<IStorePackage[]> GetStorePositionPackagesAsync(IStorePosition storePosition);

        bool IsStorePosListSearchEnabled(StorePosListViewType viewType);

        Task<bool> IsDeliveryUnitPossibleAsync();

        IDeliveryUnitListFilter GetDeliveryUnitListFilter(DeliveryUnitListViewType viewType);
        bool IsDeliveryUnitListFilterChanged(DeliveryUnitListViewType viewType);
        Task<IDeliveryUnit[]> GetDeliveryUnitListAsync(IDeliveryUnitListFilter filter);
        Task<IDeliveryUnit> GetDeliveryUnitAsync(string electronicId);
        Task<IDeliveryUnit> GetDeliveryUnitAsync(int deliveryUnit_Id);
        /// <summary>
        /// Returns article and delivery unit pairs as named tuples for the given articles.
        /// </summary>
        Task<IEnumerable<(IArticleInfo article, IDeliveryUnit deliveryUnit)>> GetDeliveryUnitsByArticlesAsync(IEnumerable<IArticleInfo> articles);
        Task UpdateDeliveryUnitAsync(IDeliveryUnit deliveryUnit);

        Task<bool> IsDeliveryUnitSetCheckedPossibleAsync();
        Task<bool> IsDeliveryUnitSetTrailerNumberPossibleAsync();
        Task<bool> IsDeliveryUnitTrailerNumberNeededAsync();
        /// <summary>
        /// The trailer number goes in with the checked call; the two preceding checks cover whether
        /// setting it is possible and whether it is needed.
        /// </summary>
        Task SetDeliveryUnitCheckedAsync(IDeliveryUnit deliveryUnit, string trailerNumber);

        IEnumerable<ElectronicId.Type> GetValidDeliveryUnitListElectronicIds();
        MainActionByElectronicId GetDeliveryUnitListActionByElectronicId(DeliveryUnitListViewType viewType, ElectronicId.Type type, string scancode);

        /// <summary>
        /// Delivery unit events: added-or-changed carries an int and a bool, deleted an int, and
        /// state-changed two ints.
        /// </summary>
        event Action<int, bool> DeliveryUnitAddedOrChanged;
        event Action<int> DeliveryUnitDeleted;
        event Action<int, int> DeliveryUnitStateChanged;

        /// <summary>
        /// Items for a check take a recheck flag; items for detail do not.
        /// </summary>
        Task<IDeliveryUnitItem[]> GetDeliveryUnitItemsForCheckAsync(IDeliveryUnit deliveryUnit, bool recheck);
        Task<IDeliveryUnitItem[]> GetDeliveryUnitItemsForDetailAsync(IDeliveryUnit deliveryUnit);

        IEnumerable<ElectronicId.Type> GetValidArticleElectronicIdsForDUCheck();

        /// <summary>
        /// These item commands have no Async suffix but still return Task and should be awaited.
        /// </summary>
        Task SetDeliveryUnitItemChecked(IDeliveryUnitItem deliveryUnitItem);
        Task ResetDeliveryUnitItem(IDeliveryUnitItem deliveryUnitItem);
        event Action<int, int> DeliveryUnitItemStateChanged;

        Task<bool> IsTransportListPossibleAsync();

        /// <summary>
        /// resourceId is nullable, so the transport list can be requested without a resource.
        /// </summary>
        Task<IStoreCommissTransportDetail[]> GetTransportListAsync(int? resourceId);

        Task<IStoreCommissTransportDetail[]> GetTransportListByDeliveryUnitAsync(IDeliveryUnit deliveryUnit);

        /// <summary>
        /// Accept and done are split into separate calls for transports and for store commissions.
        /// </summary>
        Task AcceptTransportAsync(ITransport transport);
        Task AcceptStoreCommissAsync(IStoreCommiss storeCommiss);

        Task SetTransportDoneAsync(ITransport transport);
        Task SetStoreCommissDoneAsync(IStoreCommiss storeCommiss);

        /// <summary>
        /// Store commissions and transports raise the same three kinds of event as delivery units.
        /// </summary>
        event Action<int, bool> StoreCommissAddedOrChanged;
        event Action<int> StoreCommissDeleted;
        event Action<int, int> StoreCommissStateChanged;

        event Action<int, bool> TransportAddedOrChanged;
        event Action<int> TransportDeleted;
        event Action<int, int> TransportStateChanged;
    }
}
