/*
 * Implements IMobileClientService with a fixed offline answer for every member. Endpoint and
 * session calls report no valid connection, every capability check returns false, lookups return
 * null, list queries return empty sequences or arrays, and commands finish at once without
 * changing anything. The one non-empty answer is function visibility: both the synchronous and the
 * asynchronous getter hand out the shared LocFunctionsVisibility.Default instance. Session
 * validity is chained through properties, so InitiateSessionAsync reports IsSessionTokenValid,
 * which mirrors IsEndpointAddressValid, which is always false. The class has no state beyond
 * declared events and one unassigned property, so the order of calls never changes a result.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using BRATEDOR.Barcode.Definitions;
using BRATEDOR.Stockyard.Common;
using BRATEDOR.Stockyard.Common.Communication;
using BRATEDOR.Stockyard.Common.Data;
using BRATEDOR.Stockyard.Common.Enum;
using BRATEDOR.Stockyard.Common.Settings;

namespace BRATEDOR.PPS4.Common.Client.Services
{
  /// <summary>
  /// Has no mutable fields, so one instance can serve any number of callers, and no call depends on
  /// an earlier one.
  /// </summary>
  public class MobileClientService : IMobileClientService
  {
    #region Internal classes

    /// <summary>
    /// Immutable set of flags that tells the client which functions to show; each property is
    /// get-only and set once by the constructor.
    /// </summary>
    private class LocFunctionsVisibility : IFunctionsVisibility
    {
      /// <summary>
      /// Takes one flag per function, in the same order as the properties; Default passes them by
      /// name, which keeps the ten positional booleans from being swapped.
      /// </summary>
      public LocFunctionsVisibility(bool rebook, bool rebookKeepCarrier,
        bool storeOverview, bool checkDeliveryUnits, bool viewDeliveryUnits, bool deliveryUnitsTransports, bool transports, bool checkPosition, bool articleQualityCheck, bool storeIn)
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

      /// <summary>
      /// Shared instance returned by both visibility getters. Rebook, StoreOverview,
      /// CheckDeliveryUnits, ViewDeliveryUnits, ArticleQualityCheck and StoreIn are true;
      /// RebookKeepCarrier, DeliveryUnitsTransports, Transports and CheckPosition are false.
      /// Because it is static readonly and immutable, every caller can receive the same object.
      /// </summary>
      public static readonly LocFunctionsVisibility Default = new LocFunctionsVisibility(
        rebook: true, rebookKeepCarrier: false,
        storeOverview: true, checkDeliveryUnits: true, viewDeliveryUnits: true, deliveryUnitsTransports: false, transports: false, checkPosition: false, articleQualityCheck: true, storeIn: true);

    }

    #endregion

    #region IMobileClientService interface implementation

    /// <summary>
    /// Ignores both the server name and the optional port, so no endpoint is stored and
    /// IsEndpointAddressValid stays false after the call.
    /// </summary>
    public void SetEndpointAddress(string serverName, ushort? serverPort)
    {
    }

    /// <summary>
    /// Fixed at false; IsSessionTokenValid, and through it InitiateSessionAsync, take their answer
    /// from this value.
    /// </summary>
    public bool IsEndpointAddressValid => false;

    /// <summary>
    /// Holds no connection or resources to release, so it can be called any number of times, before
    /// or after any other member.
    /// </summary>
    public void Close()
    {
    }

    /// <summary>
    /// Ignores the credentials and returns IsSessionTokenValid, which is false because it mirrors
    /// IsEndpointAddressValid. Awaiting an already completed Task.FromResult task continues
    /// synchronously.
    /// </summary>
    public async Task<bool> InitiateSessionAsync(string user, string password)
    {
      return await Task.FromResult(IsSessionTokenValid);
    }

    /// <summary>
    /// Reads endpoint validity rather than any token, so session validity can never differ from
    /// endpoint validity.
    /// </summary>
    public bool IsSessionTokenValid => IsEndpointAddressValid;

    /// <summary>
    /// Reports false on every call, whatever happened before.
    /// </summary>
    public async Task<bool> KeepSessionAliveAsync()
    {
      return await Task.FromResult(false);
    }

    /// <summary>
    /// Has nothing to clear, since no session state is kept.
    /// </summary>
    public void ResetSession()
    {
    }

    /// <summary>
    /// Returns false whether reset is true or false.
    /// </summary>
    public async Task<bool> IsConnectionValigAsync(bool reset)
    {
      return await Task.FromResult(false);
    }

    /// <summary>
    /// Returns null rather than an empty info object, so callers must check before reading token
    /// details.
    /// </summary>
    public ISessionTokenInfo GetSessionTokenInfo()
    {
      return null;
    }

    #region Connection state

    public event EventHandler<NotifConnectionStateChangedEventArgs> NotifConnectionStateChanged;

    /// <summary>
    /// Get-only and never assigned, so it keeps the default value of NotifConnectionState.
    /// </summary>
    public NotifConnectionState NotifConnectionState { get; }

    #endregion

    #region FunctionsVisibility

    /// <summary>
    /// Returns the shared Default flags directly, without any awaited work.
    /// </summary>
    public IFunctionsVisibility GetInitialFunctionsVisibility()
    {
      return LocFunctionsVisibility.Default;
    }

    /// <summary>
    /// Gives the same Default instance as GetInitialFunctionsVisibility, wrapped in a completed
    /// task, so the initial and the later visibility always match.
    /// </summary>
    public async Task<IFunctionsVisibility> GetFunctionsVisibilityAsync()
    {
      return await Task.FromResult(LocFunctionsVisibility.Default);
    }

    #endregion

    #region Settings

    /// <summary>
    /// Returns an empty sequence, so no server settings pages are offered.
    /// </summary>
    public IEnumerable<ISettingsPage> GetServerSettingsPages()
    {
      return Enumerable.Empty<ISettingsPage>();
    }

    #endregion

    #region Article functions

    /// <summary>
    /// Enumerable.Empty returns a cached empty instance, so each call gives an empty list of id
    /// types without allocating.
    /// </summary>
    public IEnumerable<ElectronicId.Type> GetValidMainElectronicIds()
    {
      return Enumerable.Empty<ElectronicId.Type>();
    }

    /// <summary>
    /// Every scan is rejected with NoAction, consistent with GetValidMainElectronicIds returning
    /// no valid types.
    /// </summary>
    public MainActionByElectronicId GetMainActionByElectronicId(ElectronicId.Type type, string scancode)
    {
      return MainActionByElectronicId.NoAction;
    }

    /// <summary>
    /// Yields a null article for any electronic id. The cast gives Task.FromResult the IArticleInfo
    /// type, so the task matches the declared return type.
    /// </summary>
    public async Task<IArticleInfo> GetArticleInfoAsync(string electronicId)
    {
      return await Task.FromResult((IArticleInfo)null);
    }

    /// <summary>
    /// Returns null for every view type, store and position, so there is never a filter object to
    /// pass to GetArticleListAsync.
    /// </summary>
    public IArticleListFilter GetArticleListFilter(ArticleListViewType viewType, IStore store, IStorePosition storePosition)
    {
      return null;
    }

    /// <summary>
    /// False for every view type.
    /// </summary>
    public bool IsArticleListFilterChanged(ArticleListViewType viewType)
    {
      return false;
    }

    /// <summary>
    /// Ignores the filter, including null, and returns a new empty array that satisfies the
    /// IEnumerable result.
    /// </summary>
    public async Task<IEnumerable<IArticleInfo>> GetArticleListAsync(IArticleListFilter articleListFilter)
    {
      return await Task.FromResult(new IArticleInfo[] { });
    }

    /// <summary>
    /// Quality checks and store-in both report false, whatever the visibility flags say.
    /// </summary>
    public async Task<bool> IsArticleQualityCheckPossibleAsync()
    {
      return await Task.FromResult(false);
    }

    public async Task<bool> IsStoreInPossibleAsync()
    {
      return await Task.FromResult(false);
    }

    /// <summary>
    /// Completes immediately without touching the article; Task.FromResult((object)null) supplies
    /// an already finished task to await.
    /// </summary>
    public async Task SetArticleFabricationHoldAsync(IArticleInfo article)
    {
      await Task.FromResult((object)null);
    }

    /// <summary>
    /// Like the fabrication hold, finishes at once and leaves the article unchanged.
    /// </summary>
    public async Task SetArticleQualityCheckHoldAsync(IArticleInfo article)
    {
      await Task.FromResult((object)null);
    }

    /// <summary>
    /// Finishes at once; the article's quality check state is not reset.
    /// </summary>
    public async Task ResetArticleQualityCheckAsync(IArticleInfo article)
    {
      await Task.FromResult((object)null);
    }

    /// <summary>
    /// Finishes at once; nothing is scrapped.
    /// </summary>
    public async Task ScrapArticleAsync(IArticleInfo article)
    {
      await Task.FromResult((object)null);
    }

    /// <summary>
    /// Search reports false, and the search below returns null for any text, including empty or
    /// null text.
    /// </summary>
    public async Task<bool> IsArticleSearchPossibleAsync()
    {
      return await Task.FromResult(false);
    }

    public async Task<ArticleSearchResult> GetArticleSearchResultAsync(string searchText)
    {
      return await Task.FromResult((ArticleSearchResult)null);
    }

    #endregion

    #region StorePositionList functions

    /// <summary>
    /// Fixed at false for every caller.
    /// </summary>
    public bool IsStorePosListSessionValidation => false;

    /// <summary>
    /// Resolves no position from the electronic id; the overload that takes an int id, further
    /// below, also returns null.
    /// </summary>
    public async Task<IStorePosition> GetStorePositionAsync(string electronicId)
    {
      return await Task.FromResult((IStorePosition)null);
    }

    /// <summary>
    /// Null for any electronic id.
    /// </summary>
    public async Task<IStoreCommissTransport> GetStoreCommissDetailAsync(string electronicId)
    {
      return await Task.FromResult((IStoreCommissTransport)null);
    }

    /// <summary>
    /// Null for any electronic id.
    /// </summary>
    public async Task<IArticleInfoPosition> GetArticlePositionAsync(string electronicId)
    {
      return await Task.FromResult((IArticleInfoPosition)null);
    }

    /// <summary>
    /// Null for every id, including zero or negative values.
    /// </summary>
    public async Task<IStoreResource> GetStoreResourceAsync(int id)
    {
      return await Task.FromResult((IStoreResource)null);
    }

    /// <summary>
    /// New empty array, never null.
    /// </summary>
    public async Task<IEnumerable<IStoreResource>> GetStoreResourceListAsync()
    {
      return await Task.FromResult(new IStoreResource[] { });
    }

    /// <summary>
    /// Each rebook capability check from here through the multi-rebook rack number queries returns
    /// false.
    /// </summary>
    public async Task<bool> IsRebookPossibleAsync()
    {
      return await Task.FromResult(false);
    }

    public async Task<bool> IsRebookKeepCarrierPossibleAsync()
    {
      return await Task.FromResult(false);
    }

    public async Task<bool> IsMultiRebookPossibleAsync()
    {
      return await Task.FromResult(false);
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
    /// Always reports RebookResult.NotPossible; no article is moved whatever destination, commission,
    /// transport or keepCarrier value is given.
    /// </summary>
    public async Task<RebookResult> RebookAsync(IArticleInfo article, IStorePosition destination, bool doAnyway, IStoreCommiss storeCommiss, ITransport transport, bool? keepCarrier = null)
    {
      return await Task.FromResult(RebookResult.NotPossible);
    }

    /// <summary>
    /// Multi-article variant; the list and rack number are ignored and the result is the same
    /// NotPossible value as the single rebook.
    /// </summary>
    public async Task<RebookResult> RebookAsync(IEnumerable<IArticleInfo> articleList, IStorePosition destination, bool doAnyway, string rackNumber, bool? keepCarrier = null)
    {
      return await Task.FromResult(RebookResult.NotPossible);
    }

      /// <summary>
      /// Position-to-position variant with the same NotPossible result.
      /// </summary>
      public async Task<RebookResult> RebookByPositionsAsync(IStorePosition source, IStorePosition destination, bool doAnyway, bool? keepCarrier = null)
    {
      return await Task.FromResult(RebookResult.NotPossible);
    }

    /// <summary>
    /// The article scan list here and the position scan list below are both empty, so no id type is
    /// valid for rebooking.
    /// </summary>
    public IEnumerable<ElectronicId.Type> GetValidArticleElectronicIdsForRebook()
    {
      return Enumerable.Empty<ElectronicId.Type>();
    }

    public IEnumerable<ElectronicId.Type> GetValidStorePositionElectronicIdsForRebook()
    {
      return Enumerable.Empty<ElectronicId.Type>();
    }

    /// <summary>
    /// NoAction for every parent view type, id type and scan code.
    /// </summary>
    public MultiRebookActionByElectronicId GetMultiRebookActionByElectronicId(ArticleListViewType parentViewType, ElectronicId.Type type, string scancode)
    {
      return MultiRebookActionByElectronicId.NoAction;
    }

    /// <summary>
    /// No rack number is resolved from any scan.
    /// </summary>
    public async Task<string> GetRackNumberByElectronicIdAsync(ElectronicId.Type type, string scancode)
    {
      return await Task.FromResult("");
    }
    #endregion

    #region StorePositionList Online Checks

    /// <summary>
    /// Position checking reports false, and both id lists for it below are empty.
    /// </summary>
    public async Task<bool> IsCheckPositionPossibleAsync()
    {
      return await Task.FromResult(false);
    }

    public IEnumerable<ElectronicId.Type> GetValidArticleElectronicIdsForCheckPosition()
    {
      return Enumerable.Empty<ElectronicId.Type>();
    }

    public IEnumerable<ElectronicId.Type> GetValidStorePositionElectronicIdsForCheckPosition()
    {
      return Enumerable.Empty<ElectronicId.Type>();
    }

    #endregion

    #region Store/StorePos list functions

    /// <summary>
    /// False; the store and position queries that follow still give empty or null results if called
    /// anyway.
    /// </summary>
    public async Task<bool> IsStorePositionListPossibleAsync()
    {
      return await Task.FromResult(false);
    }

    /// <summary>
    /// forceGetFromServer has no effect because nothing is cached or fetched; an empty sequence
    /// comes back either way.
    /// </summary>
    public async Task<IEnumerable<IStore>> GetStoreListAsync(bool forceGetFromServer = false)
    {
      return await Task.FromResult(Enumerable.Empty<IStore>());
    }

    public async Task<IEnumerable<IStorePosition>> GetStorePositionListAsync(int storeId, bool forceGetFromServer = false)
    {
      return await Task.FromResult(Enumerable.Empty<IStorePosition>());
    }

    /// <summary>
    /// Overload by numeric id; like the electronic-id overload, it returns null.
    /// </summary>
    public async Task<IStorePosition> GetStorePositionAsync(int id)
    {
      return await Task.FromResult((IStorePosition)null);
    }

    /// <summary>
    /// Empty array rather than null, so callers can iterate it without a null check.
    /// </summary>
    public async Task<IStorePositionWithPackages[]> GetStorePackageShortListAsync(int storeId, bool forceGetStorePosFromServer = false)
    {
      return await Task.FromResult(new IStorePositionWithPackages[] { });
    }

    /// <summary>
    /// Empty array for any position, including null.
    /// </summary>
    public async Task<IStorePackage[]> GetStorePositionPackagesAsync(IStorePosition storePosition)
    {
      return await Task.FromResult(new IStorePackage[] { });
    }

    /// <summary>
    /// False for every view type.
    /// </summary>
    public bool IsStorePosListSearchEnabled(StorePosListViewType viewType)
    {
      return false;
    }
    #endregion

    #region DeliveryUnit functions

    /// <summary>
    /// Delivery unit functions report false; the queries below give null filters, empty lists and
    /// null units.
    /// </summary>
    public async Task<bool> IsDeliveryUnitPossibleAsync()
    {
      return await Task.FromResult(false);
    }

    /// <summary>
    /// Null for every view type.
    /// </summary>
    public IDeliveryUnitListFilter GetDeliveryUnitListFilter(DeliveryUnitListViewType viewType)
    {
      return null;
    }

    /// <summary>
    /// False for every view type.
    /// </summary>
    public bool IsDeliveryUnitListFilterChanged(DeliveryUnitListViewType viewType)
    {
      return false;
    }

    /// <summary>
    /// Empty array for any filter, including the null one that GetDeliveryUnitListFilter returns.
    /// </summary>
    public async Task<IDeliveryUnit[]> GetDeliveryUnitListAsync(IDeliveryUnitListFilter filter)
    {
      return await Task.FromResult(new IDeliveryUnit[] { });
    }

    /// <summary>
    /// Null for any electronic id.
    /// </summary>
    public async Task<IDeliveryUnit> GetDeliveryUnitAsync(string electronicId)
    {
      return await Task.FromResult((IDeliveryUnit)null);
    }

    /// <summary>
    /// Null for any numeric id.
    /// </summary>
    public async Task<IDeliveryUnit> GetDeliveryUnitAsync(int deliveryUnit_Id)
    {
      return await Task.FromResult((IDeliveryUnit)null);
    }

    /// <summary>
    /// Returns no (article, deliveryUnit) pairs, however many articles are passed; the input
    /// sequence is never enumerated.
    /// </summary>
    public async Task<IEnumerable<(IArticleInfo article, IDeliveryUnit deliveryUnit)>> GetDeliveryUnitsByArticlesAsync(
      IEnumerable<IArticleInfo> articles)
    {
      return await Task.FromResult(Enumerable.Empty<(IArticleInfo article, IDeliveryUnit deliveryUnit)>());
    }

    /// <summary>
    /// Finishes at once; the delivery unit is not updated.
    /// </summary>
    public async Task UpdateDeliveryUnitAsync(IDeliveryUnit deliveryUnit)
    {
      await Task.FromResult((object)null);
    }

    /// <summary>
    /// Setting the checked state, setting a trailer number and needing one all report false.
    /// </summary>
    public async Task<bool> IsDeliveryUnitSetCheckedPossibleAsync()
    {
      return await Task.FromResult(false);
    }

    public async Task<bool> IsDeliveryUnitSetTrailerNumberPossibleAsync()
    {
      return await Task.FromResult(false);
    }

    public async Task<bool> IsDeliveryUnitTrailerNumberNeededAsync()
    {
      return await Task.FromResult(false);
    }

    /// <summary>
    /// Ignores the trailer number, including null, and finishes at once without marking the unit
    /// checked.
    /// </summary>
    public async Task SetDeliveryUnitCheckedAsync(IDeliveryUnit deliveryUnit, string trailerNumber)
    {
      await Task.FromResult((object)null);
    }

    /// <summary>
    /// Empty, so no id type is accepted in the delivery unit list.
    /// </summary>
    public IEnumerable<ElectronicId.Type> GetValidDeliveryUnitListElectronicIds()
    {
      return Enumerable.Empty<ElectronicId.Type>();
    }

    /// <summary>
    /// Every scan is rejected with NoAction for every list view type.
    /// </summary>
    public MainActionByElectronicId GetDeliveryUnitListActionByElectronicId(DeliveryUnitListViewType viewType, ElectronicId.Type type,
      string scancode)
    {
      return MainActionByElectronicId.NoAction;
    }

    #region Events

    public event Action<int, bool> DeliveryUnitAddedOrChanged;

    public event Action<int> DeliveryUnitDeleted;

    public event Action<int, int> DeliveryUnitStateChanged;

    #endregion

    #region DeliveryUnitItems

    /// <summary>
    /// recheck makes no difference; an empty array is returned either way.
    /// </summary>
    public async Task<IDeliveryUnitItem[]> GetDeliveryUnitItemsForCheckAsync(IDeliveryUnit deliveryUnit, bool recheck)
    {
      return await Task.FromResult(new IDeliveryUnitItem[] { });
    }

    /// <summary>
    /// Empty array for any delivery unit.
    /// </summary>
    public async Task<IDeliveryUnitItem[]> GetDeliveryUnitItemsForDetailAsync(IDeliveryUnit deliveryUnit)
    {
      return await Task.FromResult(new IDeliveryUnitItem[] { });
    }

    /// <summary>
    /// Empty, so no article id type is valid for a delivery unit check.
    /// </summary>
    public IEnumerable<ElectronicId.Type> GetValidArticleElectronicIdsForDUCheck()
    {
      return Enumerable.Empty<ElectronicId.Type>();
    }

    /// <summary>
    /// Finishes at once; the item's state is unchanged.
    /// </summary>
    public async Task SetDeliveryUnitItemChecked(IDeliveryUnitItem deliveryUnitItem)
    {
      await Task.FromResult((object)null);
    }

    /// <summary>
    /// Finishes at once; the item is not reset.
    /// </summary>
    public async Task ResetDeliveryUnitItem(IDeliveryUnitItem deliveryUnitItem)
    {
      await Task.FromResult((object)null);
    }

    public event Action<int, int> DeliveryUnitItemStateChanged;

    #endregion


    #endregion

    #region Transport functions

    /// <summary>
    /// Transport listing reports false; the list queries below return empty arrays.
    /// </summary>
    public async Task<bool> IsTransportListPossibleAsync()
    {
      return await Task.FromResult(false);
    }

    /// <summary>
    /// Empty for any resource id, including null.
    /// </summary>
    public async Task<IStoreCommissTransportDetail[]> GetTransportListAsync(int? resourceId)
    {
      return await Task.FromResult(new IStoreCommissTransportDetail[] { });
    }

    /// <summary>
    /// Empty for any delivery unit.
    /// </summary>
    public async Task<IStoreCommissTransportDetail[]> GetTransportListByDeliveryUnitAsync(IDeliveryUnit deliveryUnit)
    {
      return await Task.FromResult(new IStoreCommissTransportDetail[] { });
    }

    /// <summary>
    /// The accept and done commands for transports and commissions here and below all finish
    /// immediately and change nothing.
    /// </summary>
    public async Task AcceptTransportAsync(ITransport transport)
    {
      await Task.FromResult((object)null);
    }

    public async Task AcceptStoreCommissAsync(IStoreCommiss storeCommiss)
    {
      await Task.FromResult((object)null);
    }

    public async Task SetTransportDoneAsync(ITransport transport)
    {
      await Task.FromResult((object)null);
    }

    public async Task SetStoreCommissDoneAsync(IStoreCommiss storeCommiss)
    {
      await Task.FromResult((object)null);
    }

    public event Action<int, bool> StoreCommissAddedOrChanged;

    public event Action<int> StoreCommissDeleted;

    public event Action<int, int> StoreCommissStateChanged;

    public event Action<int, bool> TransportAddedOrChanged;

    public event Action<int> TransportDeleted;

    public event Action<int, int> TransportStateChanged;

    #endregion

    #endregion
  }
}
