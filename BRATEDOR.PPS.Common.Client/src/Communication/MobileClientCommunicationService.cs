/*
 * Wraps a remote mobile-client service contract behind awaitable methods, one for each contract
 * operation, grouped in versioned families from V1 to V5. A channel factory with a fixed HTTP
 * binding is built once in the constructor. SetEndpointAddress then stores the server address that
 * later channels connect to. Each public call goes through InvokeContract, which opens a fresh
 * channel for the current address, runs the blocking contract call on a thread-pool thread and
 * disposes the channel afterwards. SetEndpointAddress has to run with a valid server and port
 * before calls can target a server, and Dispose releases the shared factory.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using BRATEDOR.Stockyard.Common.Data;
using BRATEDOR.PPS.ServiceContract.Data;
using BRATEDOR.PPS.ServiceContract.Operation;
using BRATEDOR.PPS.ServiceContract.Tools;

using CT = BRATEDOR.PPS.ServiceContract.Tools.ConnectionType;
using System.ServiceModel;
using System.ServiceModel.Channels;

namespace BRATEDOR.PPS.Common.Client.Communication
{
  /// <summary>
  /// Holds one shared channel factory for the object's lifetime and creates a separate short-lived
  /// channel for every operation, so calls made at the same time never share a channel.
  /// </summary>
  internal sealed class MobileClientCommunicationService : IDisposable
  {
    /// <summary>
    /// Thirty seconds, applied to opening, sending and receiving in CreateBinding. A call that
    /// exceeds one of these phases fails with the binding's timeout error, which InvokeContract
    /// passes on to the awaiting caller.
    /// </summary>
    public static readonly TimeSpan CommunicationTimeout = new TimeSpan(0, 0, 30);

    /// <summary>
    /// Guards replacement of _endpointAddress in SetEndpointAddress.
    /// </summary>
    private readonly object _factoryLock = new object();
    /// <summary>
    /// Created once in the constructor and disposed in Dispose. It carries the binding, while the
    /// address is supplied for each channel in CreateChannel.
    /// </summary>
    private readonly ChannelFactory<IMobileClientContract> _channelFactory;
    /// <summary>
    /// Null until SetEndpointAddress builds an address. It is set back to null whenever that method
    /// gets invalid input or building the address throws.
    /// </summary>
    private EndpointAddress _endpointAddress;

    #region Konstruktor
    public MobileClientCommunicationService()
    {
      // The binding is fixed at construction, so changing timeouts or message limits means
      // changing CreateBinding. SetEndpointAddress only changes where later channels connect.
      Binding binding = CreateBinding();
      _channelFactory = new ChannelFactory<IMobileClientContract>(binding);
    }
    #endregion    // Konstruktor

    /// <summary>
    /// Pure check with no state. For example, ("host", 8080) passes, while ("  ", 8080), ("host",
    /// null) and ("host", 0) all fail.
    /// </summary>
    public static bool IsServerNameAndPortIsValid(string serverName, ushort? port)
    {
      // Port 0 is rejected as well as a missing port, so only ports 1 to 65535 count as valid.
      return !string.IsNullOrWhiteSpace(serverName) && port.HasValue && port.Value != 0;
    }

    /// <summary>
    /// Builds the address for the mobile HTTP connection type from server and port and stores it
    /// for all channels created afterwards. Channels already open keep the address they were
    /// created with.
    /// </summary>
    public void SetEndpointAddress(string serverName, ushort? port)
    {
      EndpointAddress endpointAddress = null;
      // Any exception while building the address is swallowed and endpointAddress stays null, so a
      // bad server name clears the stored address instead of throwing to the caller.
      try
      {
        // The validity check runs first, so port.Value is only read when the port has a value
        // other than 0. On invalid input the result is null rather than an exception.
        endpointAddress = IsServerNameAndPortIsValid(serverName, port) ? new EndpointAddress(EndpointAddressTool.GetEndpointAddress(CT.MobileHttp, serverName, port.Value)) : null;
      }
      catch (Exception)
      { }

      // After this block _endpointAddress equals the newly built value, null included, so an
      // invalid or failed call always drops the previous address.
      lock (_factoryLock)
      {
        if (_endpointAddress != endpointAddress)
        {
          _endpointAddress = endpointAddress;
        }
      }
    }

    /// <summary>
    /// Reports only whether an address is stored. It does not contact the server, so a true value
    /// says nothing about whether the server can be reached.
    /// </summary>
    public bool IsEndpointAddressValid
    {
      get { return _endpointAddress != null; }
    }

    /// <summary>
    /// Plain HTTP binding named for the mobile client, with message size limits raised to their
    /// maximum so large result lists are not rejected on receipt.
    /// </summary>
    private Binding CreateBinding()
    {
      BasicHttpBinding binding = new BasicHttpBinding();

      binding.Name = "MobileClientHttpBinding";
      // Int32.MaxValue is the same number as the literal on the next line, so the buffer size and
      // the received message size are kept equal.
      binding.MaxBufferSize = Int32.MaxValue;
      binding.MaxReceivedMessageSize = 2147483647;
      binding.OpenTimeout = CommunicationTimeout;
      binding.SendTimeout = CommunicationTimeout;
      binding.ReceiveTimeout = CommunicationTimeout;

      return binding;
    }

    #region InvokeContract
    /// <summary>
    /// Shared path for every operation that returns a value. The channel is made on the calling
    /// thread, and the synchronous contract call runs inside Task.Run so the caller's thread is not
    /// blocked for up to the timeout. The result or exception flows back through the awaited task.
    /// </summary>
    private async Task<T> InvokeContract<T>(Func<IMobileClientContract, T> operation)
    {
      // A new channel for each call, taken from CreateChannel with whatever address is stored at
      // this moment.
      IMobileClientContract channel = CreateChannel();

      try
      {
        // The await sits inside try, so the finally block waits for the worker call to end before
        // disposing. Disposing before completion would tear the channel down under the running
        // call.
        return await Task.Run(() => operation.Invoke(channel));
      }
      finally
      {
        (channel as IDisposable)?.Dispose();
      }
    }

    /// <summary>
    /// Same flow as the generic overload, for operations without a result. A fault raised by the
    /// service still surfaces as an exception when the returned task is awaited.
    /// </summary>
    private async Task InvokeContract(Action<IMobileClientContract> operation)
    {
      IMobileClientContract channel = CreateChannel();

      try
      {
        await Task.Run(() => operation.Invoke(channel));
      }
      finally
      {
        (channel as IDisposable)?.Dispose();
      }
    }
    #endregion // InvokeContract

    #region CreateChannel
    /// <summary>
    /// Creation is serialized on the factory instance and the address is read at this point, so a
    /// channel is bound to the address stored when it is made.
    /// </summary>
    private IMobileClientContract CreateChannel()
    {
      lock (_channelFactory)
      {
        return _channelFactory.CreateChannel(_endpointAddress);
      }
    }
    #endregion // CreateChannel

    #region Dispose
    /// <summary>
    /// Makes repeated Dispose calls no-ops. The other members do not consult it.
    /// </summary>
    private bool disposed;

    /// <summary>
    /// Releases the shared factory that every call's channel comes from.
    /// </summary>
    public void Dispose()
    {
      if (disposed)
        return;

      (_channelFactory as IDisposable)?.Dispose();

      GC.SuppressFinalize(this);
      disposed = true;
    }
    #endregion // Dispose

    #region ServiceContract-Members

    #region GetAvailableFeatures
    /// <summary>
    /// Each member below follows one pattern. Its arguments are captured in a lambda that calls the
    /// matching contract operation unchanged, and InvokeContract supplies channel handling and
    /// thread-pool execution. This one asks the server which feature levels it offers.
    /// </summary>
    public async Task<FeatureLevels> GetAvailableFeaturesAsync()
    {
      return await InvokeContract(c => c.GetAvailableFeatures());
    }
    #endregion // GetAvailableFeatures
    #region GetSessionToken
    /// <summary>
    /// The credentials are passed straight to the contract. The returned token is the value that
    /// KeepSessionAliveAsync and the storage-place group calls below take as their argument.
    /// </summary>
    public async Task<SessionTokenV1> GetSessionTokenAsync(string username, string password)
    {
      return await InvokeContract(c => c.GetSessionTokenV1(username, password));
    }
    #endregion // GetSessionToken
    #region KeepSessionAlive
    /// <summary>
    /// Sends an existing token back to the server and returns the server's boolean answer
    /// unchanged.
    /// </summary>
    public async Task<bool> KeepSessionAliveAsync(SessionTokenV1 sessionToken)
    {
      return await InvokeContract(c => c.KeepSessionAliveV1(sessionToken));
    }
    #endregion // KeepSessionAlive

    #region GetElement[By..]V1
    /// <summary>
    /// Lookups by electronic id take a string, and lookups by record id take an int. Both forms
    /// appear throughout the families below.
    /// </summary>
    public async Task<ElementV1> GetElementV1Async(string electronicId)
    {
      return await InvokeContract(c => c.GetElementV1(electronicId));
    }

    public async Task<IEnumerable<ElementV1>> GetElementsByLDispoV1Async(int ldispoId)
    {
      return await InvokeContract(c => c.GetElementsByLDispoV1(ldispoId));
    }
    #endregion
    #region SetElementChecked
    /// <summary>
    /// Returns a task even without the Async suffix, like several other members here. Callers still
    /// have to await it to observe failures.
    /// </summary>
    public async Task SetElementCheckedV1(int elementId, bool isFt, bool check)
    {
      await InvokeContract(c => c.SetElementCheckedV1(elementId, isFt, check));
    }
    #endregion

    #region GetLagerplatz[Gruppen/..By..]V1
    /// <summary>
    /// Unlike the other lookups here, the group lists in every version take the V1 session token.
    /// </summary>
    public async Task<IEnumerable<LagerplatzGruppeV1>> GetLagerplatzGruppenV1Async(SessionTokenV1 sessionToken)
    {
      return await InvokeContract(c => c.GetLagerplatzGruppenV1(sessionToken));
    }

    /// <summary>
    /// This overload and the next differ only in parameter type. A string goes to the
    /// by-electronic-id operation and an int goes to the by-id operation.
    /// </summary>
    public async Task<LagerplatzV1> GetLagerplatzV1Async(string electronicId)
    {
      return await InvokeContract(c => c.GetLagerplatzByElectronicIdV1(electronicId));
    }

    public async Task<LagerplatzV1> GetLagerplatzV1Async(int lagerplatzId)
    {
      return await InvokeContract(c => c.GetLagerplatzByIdV1(lagerplatzId));
    }

    /// <summary>
    /// The plain variant and the Ext variant below take the same store id but call separate
    /// contract operations with different result types.
    /// </summary>
    public async Task<IEnumerable<LagerplatzV1>> GetLagerplaetzeV1(int storeId)
    {
      return await InvokeContract(c => c.GetLagerplaetzeV1(storeId));
    }

    public async Task<IEnumerable<Lagerplatz_ExtV1>> GetLagerplaetzeExtV1Async(int storeId)
    {
      return await InvokeContract(c => c.GetLagerplaetzeExtV1(storeId));
    }
    #endregion // GetLagerplatz[Gruppen/..By..]
    #region GetPackage[..By..]V1
    public async Task<PackageV1> GetPackageV1Async(string electronicId)
    {
      return await InvokeContract(c => c.GetPackageV1(electronicId));
    }

    public async Task<IEnumerable<PackageV1>> GetPackagesByStorePositionIdV1Async(int storePositionId)
    {
      return await InvokeContract(c => c.GetPackagesByStorePositionIdV1(storePositionId));
    }
    #endregion // GetPackage[..By..]V1

    #region GetLDispo[..By..]V1
    public async Task<LDispoV1> GetLDispoByElectronicIdV1Async(string electronicId)
    {
      return await InvokeContract(c => c.GetLDispoByElectronicIdV1(electronicId));
    }

    /// <summary>
    /// In V1 and V2 the list of LDispo records is selected by a single date. From V3 on, a filter
    /// object takes its place.
    /// </summary>
    public async Task<IEnumerable<LDispoV1>> GetLDispoByDateV1Async(DateTime date)
    {
      return await InvokeContract(c => c.GetLDispoByDateV1(date));
    }

    public async Task<LDispoV1> GetLDispoByIdV1Async(int ldispoId)
    {
      return await InvokeContract(c => c.GetLDispoByIdV1(ldispoId));
    }
    #endregion // GetLDispo[..By..]V1
    #region UpdateLDispo
    /// <summary>
    /// V1 and V2 send the id next to the update object. From V3 on, the update object is sent
    /// alone.
    /// </summary>
    public async Task UpdateLDispoV1(int ldispoId, LDispoUpdateV1 updateDto)
    {
      await InvokeContract(c => c.UpdateLDispoV1(ldispoId, updateDto));
    }
    #endregion // UpdateLDispo

    #region Rebook
    /// <summary>
    /// The only rebook call that takes every value as a separate argument. The two nullable ids are
    /// passed through as they are, null included.
    /// </summary>
    public async Task RebookV1Async(int packageId, bool isFt, int destinationStorePosId, bool doAnyway, int? storeCommissId, int? transportId)
    {
      await InvokeContract(c => c.RebookV1(packageId, isFt, destinationStorePosId, doAnyway, storeCommissId, transportId));
    }
    #endregion // Rebook


    #region GetElement[By..]V2
    public async Task<ElementV2> GetElementV2Async(string electronicId)
    {
      return await InvokeContract(c => c.GetElementV2(electronicId));
    }

    public async Task<IEnumerable<ElementV2>> GetElementsByLDispoV2Async(int ldispoId)
    {
      return await InvokeContract(c => c.GetElementsByLDispoV2(ldispoId));
    }

    /// <summary>
    /// The filter is read inside the lambda, on the worker thread. ViewType is cast to int and
    /// StoreId and StorePositionId are passed along, so a null filter fails there and surfaces
    /// through the awaited task.
    /// </summary>
    public async Task<IEnumerable<ElementV2>> GetElementsByFilterIdV2Async(IArticleListFilter articleListFilter)
    {
      return await InvokeContract(c => c.GetElementsByFilterIdV2((int)articleListFilter.ViewType, articleListFilter.StoreId, articleListFilter.StorePositionId));
    }

    public async Task<IEnumerable<ElementV2>> GetElementsBySearchV2Async(string searchText)
    {
      return await InvokeContract(c => c.GetElementsBySearchV2(searchText));
    }

    public async Task<IEnumerable<ElementV2>> GetElementsByLoadsheetV2Async(string drawingNumber, int stackId)
    {
      return await InvokeContract(c => c.GetElementsByLoadsheetV2(drawingNumber, stackId));
    }
    #endregion // GetElementV2
    #region SetElementChecked
    public async Task SetElementCheckedV2(int elementId, bool isFt, bool check)
    {
      await InvokeContract(c => c.SetElementCheckedV2(elementId, isFt, check));
    }
    #endregion // SetElementChecked
    #region SetElementState
    public async Task SetElementStatusV2(int elementId, bool isFt, int statusId)
    {
      await InvokeContract(c => c.SetElementStatusV2(elementId, isFt, statusId));
    }
    #endregion // SetElementState

    #region GetLagerplatz[Gruppen/..By..]V2
    public async Task<IEnumerable<LagerplatzGruppeV2>> GetLagerplatzGruppenV2Async(SessionTokenV1 sessionToken)
    {
      return await InvokeContract(c => c.GetLagerplatzGruppenV2(sessionToken));
    }

    public async Task<LagerplatzV2> GetLagerplatzV2Async(string electronicId)
    {
      return await InvokeContract(c => c.GetLagerplatzByElectronicIdV2(electronicId));
    }

    public async Task<LagerplatzV2> GetLagerplatzV2Async(int lagerplatzId)
    {
      return await InvokeContract(c => c.GetLagerplatzByIdV2(lagerplatzId));
    }

    public async Task<IEnumerable<LagerplatzV2>> GetLagerplaetzeV2(int storeId)
    {
      return await InvokeContract(c => c.GetLagerplaetzeV2(storeId));
    }

    public async Task<IEnumerable<Lagerplatz_ExtV2>> GetLagerplaetzeExtV2Async(int storeId)
    {
      return await InvokeContract(c => c.GetLagerplaetzeExtV2(storeId));
    }
    #endregion // GetLagerplatz[Gruppen/..By..]V2
    #region GetPackage[..By..]V2
    public async Task<PackageV2> GetPackageV2Async(string electronicId)
    {
      return await InvokeContract(c => c.GetPackageV2(electronicId));
    }

    public async Task<IEnumerable<PackageV2>> GetPackagesByStorePositionIdV2Async(int storePositionId)
    {
      return await InvokeContract(c => c.GetPackagesByStorePositionIdV2(storePositionId));
    }

    /// <summary>
    /// The id sequence is handed to the channel inside the worker-thread call, so any deferred
    /// enumeration happens there and not on the caller's thread.
    /// </summary>
    public async Task<IEnumerable<PackageV2>> GetPackagesByStorePositionIdsV2Async(IEnumerable<int> storePositionIds)
    {
      return await InvokeContract(c => c.GetPackagesByStorePositionIdsV2(storePositionIds));
    }
    #endregion // GetPackage[..By..]V2

    #region GetLDispo[..By..]V2
    public async Task<LDispoV2> GetLDispoByElectronicIdV2Async(string electronicId)
    {
      return await InvokeContract(c => c.GetLDispoByElectronicIdV2(electronicId));
    }

    public async Task<IEnumerable<LDispoV2>> GetLDispoByDateV2Async(DateTime date)
    {
      return await InvokeContract(c => c.GetLDispoByDateV2(date));
    }

    public async Task<LDispoV2> GetLDispoByIdV2Async(int ldispoId)
    {
      return await InvokeContract(c => c.GetLDispoByIdV2(ldispoId));
    }
    #endregion // GetLDispo[..By..]V2
    #region UpdateLDispo
    public async Task UpdateLDispoV2(int ldispoId, LDispoUpdateV2 updateDto)
    {
      await InvokeContract(c => c.UpdateLDispoV2(ldispoId, updateDto));
    }
    #endregion // UpdateLDispo

    #region Rebook
    /// <summary>
    /// Single-element rebook. The list overload below uses a different contract operation to move
    /// several elements to one destination with the same doAnyway value.
    /// </summary>
    public async Task RebookV2Async(ElementRebookDtoV2 element, int destinationStorePosId, bool doAnyway)
    {
      await InvokeContract(c => c.RebookV2(element, destinationStorePosId, doAnyway));
    }

    public async Task RebookV2Async(IEnumerable<ElementRebookDtoV2> elementList, int destinationStorePosId, bool doAnyway)
    {
      await InvokeContract(c => c.RebookElementsV2(elementList, destinationStorePosId, doAnyway));
    }
    #endregion // Rebook


    #region GetElement[By..]V3
    public async Task<ElementV3> GetElementV3Async(string electronicId)
    {
      return await InvokeContract(c => c.GetElementV3(electronicId));
    }

    public async Task<IEnumerable<ElementV3>> GetElementsByLDispoV3Async(int ldispoId)
    {
      return await InvokeContract(c => c.GetElementsByLDispoV3(ldispoId));
    }

    public async Task<IEnumerable<ElementV3>> GetElementsByFilterIdV3Async(IArticleListFilter articleListFilter)
    {
      return await InvokeContract(c => c.GetElementsByFilterIdV3((int)articleListFilter.ViewType, articleListFilter.StoreId, articleListFilter.StorePositionId));
    }

    public async Task<IEnumerable<ElementV3>> GetElementsBySearchV3Async(string searchText)
    {
      return await InvokeContract(c => c.GetElementsBySearchV3(searchText));
    }

    public async Task<IEnumerable<ElementV3>> GetElementsByLoadsheetV3Async(string drawingNumber, int stackId)
    {
      return await InvokeContract(c => c.GetElementsByLoadsheetV3(drawingNumber, stackId));
    }
    #endregion // GetElementV3
    #region SetElementChecked
    public async Task SetElementCheckedV3(int elementId, bool isFt, bool check)
    {
      await InvokeContract(c => c.SetElementCheckedV3(elementId, isFt, check));
    }
    #endregion // SetElementChecked
    #region SetElementState
    public async Task SetElementStatusV3(int elementId, bool isFt, int statusId)
    {
      await InvokeContract(c => c.SetElementStatusV3(elementId, isFt, statusId));
    }
    #endregion // SetElementState
    #region GetAvailableElementStateEntries
    /// <summary>
    /// V3 member without the version suffix in its name. The V4 counterpart below carries it.
    /// </summary>
    public async Task<IEnumerable<ElementStateDtoV3>> GetAvailableElementStateEntries()
    {
      return await InvokeContract(c => c.GetAvailableElementStateEntries());
    }
    #endregion // GetAvailableElementStateEntries

    #region GetLagerplatz[Gruppen/..By..]V3
    public async Task<IEnumerable<LagerplatzGruppeV3>> GetLagerplatzGruppenV3Async(SessionTokenV1 sessionToken)
    {
      return await InvokeContract(c => c.GetLagerplatzGruppenV3(sessionToken));
    }

    public async Task<LagerplatzV3> GetLagerplatzV3Async(string electronicId)
    {
      return await InvokeContract(c => c.GetLagerplatzByElectronicIdV3(electronicId));
    }

    public async Task<LagerplatzV3> GetLagerplatzV3Async(int lagerplatzId)
    {
      return await InvokeContract(c => c.GetLagerplatzByIdV3(lagerplatzId));
    }

    public async Task<IEnumerable<LagerplatzV3>> GetLagerplaetzeV3(int storeId)
    {
      return await InvokeContract(c => c.GetLagerplaetzeV3(storeId));
    }

    public async Task<IEnumerable<Lagerplatz_ExtV3>> GetLagerplaetzeExtV3Async(int storeId)
    {
      return await InvokeContract(c => c.GetLagerplaetzeExtV3(storeId));
    }
    #endregion // GetLagerplatz[Gruppen/..By..]V3
    #region GetPackage[..By..]V3
    public async Task<PackageV3> GetPackageV3Async(string electronicId)
    {
      return await InvokeContract(c => c.GetPackageV3(electronicId));
    }

    public async Task<IEnumerable<PackageV3>> GetPackagesByStorePositionIdV3Async(int storePositionId)
    {
      return await InvokeContract(c => c.GetPackagesByStorePositionIdV3(storePositionId));
    }

    public async Task<IEnumerable<PackageV3>> GetPackagesByStorePositionIdsV3Async(IEnumerable<int> storePositionIds)
    {
      return await InvokeContract(c => c.GetPackagesByStorePositionIdsV3(storePositionIds));
    }
    #endregion // GetPackage[..By..]V3

    #region GetLDispo[..By..]V3
    public async Task<LDispoV3> GetLDispoByElectronicIdV3Async(string electronicId)
    {
      return await InvokeContract(c => c.GetLDispoByElectronicIdV3(electronicId));
    }

    /// <summary>
    /// From V3 on, LDispo lists come from a filter object instead of a date.
    /// </summary>
    public async Task<IEnumerable<LDispoV3>> GetLDispoByFilterV3Async(LDispoFilterV3 filter)
    {
      return await InvokeContract(c => c.GetLDispoByFilterV3(filter));
    }

    public async Task<LDispoV3> GetLDispoByIdV3Async(int ldispoId)
    {
      return await InvokeContract(c => c.GetLDispoByIdV3(ldispoId));
    }
    #endregion // GetLDispo[..By..]V3
    #region UpdateLDispo
    /// <summary>
    /// Only the update object is sent; the separate id parameter of the V1 and V2 versions is not
    /// used here.
    /// </summary>
    public async Task UpdateLDispoV3(LDispoUpdateV3 updateDto)
    {
      await InvokeContract(c => c.UpdateLDispoV3(updateDto));
    }
    #endregion // UpdateLDispo

    #region Rebook
    public async Task RebookV3Async(ElementRebookDtoV3 element, int destinationStorePosId, bool doAnyway)
    {
      await InvokeContract(c => c.RebookV3(element, destinationStorePosId, doAnyway));
    }

    public async Task RebookV3Async(IEnumerable<ElementRebookDtoV3> elementList, int destinationStorePosId, bool doAnyway)
    {
      await InvokeContract(c => c.RebookElementsV3(elementList, destinationStorePosId, doAnyway));
    }
    #endregion // Rebook


    #region GetElement[By..]V4
    public async Task<ElementV4> GetElementV4Async(string electronicId)
    {
      return await InvokeContract(c => c.GetElementV4(electronicId));
    }

    public async Task<IEnumerable<ElementV4>> GetElementsByLDispoV4Async(int ldispoId)
    {
      return await InvokeContract(c => c.GetElementsByLDispoV4(ldispoId));
    }

    public async Task<IEnumerable<ElementV4>> GetElementsByFilterIdV4Async(IArticleListFilter articleListFilter)
    {
      return await InvokeContract(c => c.GetElementsByFilterIdV4((int)articleListFilter.ViewType, articleListFilter.StoreId, articleListFilter.StorePositionId));
    }

    public async Task<IEnumerable<ElementV4>> GetElementsBySearchV4Async(string searchText)
    {
      return await InvokeContract(c => c.GetElementsBySearchV4(searchText));
    }

    public async Task<IEnumerable<ElementV4>> GetElementsByLoadsheetV4Async(string drawingNumber, int stackId)
    {
      return await InvokeContract(c => c.GetElementsByLoadsheetV4(drawingNumber, stackId));
    }
    #endregion // GetElementV4
    #region SetElementChecked
    public async Task SetElementCheckedV4(int elementId, bool isFt, bool check)
    {
      await InvokeContract(c => c.SetElementCheckedV4(elementId, isFt, check));
    }
    #endregion // SetElementChecked
    #region SetElementState
    public async Task SetElementStatusV4(int elementId, bool isFt, int statusId)
    {
      await InvokeContract(c => c.SetElementStatusV4(elementId, isFt, statusId));
    }
    #endregion // SetElementState
    #region GetRackNumberByElectronicIdV4
    /// <summary>
    /// Takes a numeric electronic type id next to the scan code and returns the server's string
    /// result unchanged.
    /// </summary>
    public async Task<string> GetRackNumberByElectronicIdV4Async(int electronicTypeId, string scancode)
    {
      return await InvokeContract(c => c.GetRackNumberByElectronicIdV4(electronicTypeId, scancode));
    }
    #endregion // GetRackNumberByElectronicIdV4
    #region GetAvailableElementStateEntries
    public async Task<IEnumerable<ElementStateDtoV4>> GetAvailableElementStateEntriesV4()
    {
      return await InvokeContract(c => c.GetAvailableElementStateEntriesV4());
    }
    #endregion // GetAvailableElementStateEntries

    #region GetLagerplatz[Gruppen/..By..]V4
    public async Task<IEnumerable<LagerplatzGruppeV4>> GetLagerplatzGruppenV4Async(SessionTokenV1 sessionToken)
    {
      return await InvokeContract(c => c.GetLagerplatzGruppenV4(sessionToken));
    }

    public async Task<LagerplatzV4> GetLagerplatzV4Async(string electronicId)
    {
      return await InvokeContract(c => c.GetLagerplatzByElectronicIdV4(electronicId));
    }

    public async Task<LagerplatzV4> GetLagerplatzV4Async(int lagerplatzId)
    {
      return await InvokeContract(c => c.GetLagerplatzByIdV4(lagerplatzId));
    }

    public async Task<IEnumerable<LagerplatzV4>> GetLagerplaetzeV4(int storeId)
    {
      return await InvokeContract(c => c.GetLagerplaetzeV4(storeId));
    }

    public async Task<IEnumerable<Lagerplatz_ExtV4>> GetLagerplaetzeExtV4Async(int storeId)
    {
      return await InvokeContract(c => c.GetLagerplaetzeExtV4(storeId));
    }
    #endregion // GetLagerplatz[Gruppen/..By..]V4
    #region GetPackage[..By..]V4
    public async Task<PackageV4> GetPackageV4Async(string electronicId)
    {
      return await InvokeContract(c => c.GetPackageV4(electronicId));
    }

    public async Task<IEnumerable<PackageV4>> GetPackagesByStorePositionIdV4Async(int storePositionId)
    {
      return await InvokeContract(c => c.GetPackagesByStorePositionIdV4(storePositionId));
    }

    public async Task<IEnumerable<PackageV4>> GetPackagesByStorePositionIdsV4Async(IEnumerable<int> storePositionIds)
    {
      return await InvokeContract(c => c.GetPackagesByStorePositionIdsV4(storePositionIds));
    }
    #endregion // GetPackage[..By..]V4

    #region GetLDispo[..By..]V4
    public async Task<LDispoV4> GetLDispoByElectronicIdV4Async(string electronicId)
    {
      return await InvokeContract(c => c.GetLDispoByElectronicIdV4(electronicId));
    }

    public async Task<IEnumerable<LDispoV4>> GetLDispoByFilterV4Async(LDispoFilterV4 filter)
    {
      return await InvokeContract(c => c.GetLDispoByFilterV4(filter));
    }

    public async Task<LDispoV4> GetLDispoByIdV4Async(int ldispoId)
    {
      return await InvokeContract(c => c.GetLDispoByIdV4(ldispoId));
    }
    #endregion // GetLDispo[..By..]V4
    #region UpdateLDispo
    public async Task UpdateLDispoV4(LDispoUpdateV4 updateDto)
    {
      await InvokeContract(c => c.UpdateLDispoV4(updateDto));
    }
    #endregion // UpdateLDispo

    #region Rebook
    public async Task RebookV4Async(ElementRebookDtoV4 element, int destinationStorePosId, bool doAnyway)
    {
      await InvokeContract(c => c.RebookV4(element, destinationStorePosId, doAnyway));
    }

    public async Task RebookV4Async(IEnumerable<ElementRebookDtoV4> elementList, int destinationStorePosId, bool doAnyway)
    {
      await InvokeContract(c => c.RebookElementsV4(elementList, destinationStorePosId, doAnyway));
    }
    #endregion // Rebook


    #region GetElement[By..]V5
    /// <summary>
    /// V5 repeats the element calls of V4 and adds stack-level check and status operations further
    /// down.
    /// </summary>
    public async Task<ElementV5> GetElementV5Async(string electronicId)
    {
      return await InvokeContract(c => c.GetElementV5(electronicId));
    }

    public async Task<IEnumerable<ElementV5>> GetElementsByLDispoV5Async(int ldispoId)
    {
      return await InvokeContract(c => c.GetElementsByLDispoV5(ldispoId));
    }

    public async Task<IEnumerable<ElementV5>> GetElementsByFilterIdV5Async(IArticleListFilter articleListFilter)
    {
      return await InvokeContract(c => c.GetElementsByFilterIdV5((int)articleListFilter.ViewType, articleListFilter.StoreId, articleListFilter.StorePositionId));
    }

    public async Task<IEnumerable<ElementV5>> GetElementsBySearchV5Async(string searchText)
    {
      return await InvokeContract(c => c.GetElementsBySearchV5(searchText));
    }

    public async Task<IEnumerable<ElementV5>> GetElementsByLoadsheetV5Async(string drawingNumber, int stackId)
    {
      return await InvokeContract(c => c.GetElementsByLoadsheetV5(drawingNumber, stackId));
    }
    #endregion // GetElementV5
    #region SetElementChecked
    public async Task SetElementCheckedV5(int elementId, bool isFt, bool check)
    {
      await InvokeContract(c => c.SetElementCheckedV5(elementId, isFt, check));
    }

    /// <summary>
    /// Acts on a whole stack, identified by drawing id, drawingLe and stack id, instead of one
    /// element id. isFt and check are passed through as in the element variant.
    /// </summary>
    public async Task SetStackCheckedV5(int drawingId, int drawingLe, int stackId, bool isFt, bool check)
    {
      await InvokeContract(c => c.SetStackCheckedV5(drawingId, drawingLe, stackId, isFt, check));
    }
    #endregion // SetElementChecked
    #region SetElementState
    public async Task SetElementStatusV5(int elementId, bool isFt, int statusId)
    {
      await InvokeContract(c => c.SetElementStatusV5(elementId, isFt, statusId));
    }

    /// <summary>
    /// Stack counterpart of SetElementStatusV5, addressed by the same three values as
    /// SetStackCheckedV5.
    /// </summary>
    public async Task SetStackStatusV5(int drawingId, int drawingLe, int stackId, bool isFt, int statusId)
    {
      await InvokeContract(c => c.SetStackStatusV5(drawingId, drawingLe, stackId, isFt, statusId));
    }
    #endregion // SetElementState
    #region GetRackNumberByElectronicIdV5
    public async Task<string> GetRackNumberByElectronicIdV5Async(int electronicTypeId, string scancode)
    {
      return await InvokeContract(c => c.GetRackNumberByElectronicIdV5(electronicTypeId, scancode));
    }
    #endregion // GetRackNumberByElectronicIdV5

    #region GetLagerplatz[Gruppen/..By..]V5
    public async Task<IEnumerable<LagerplatzGruppeV5>> GetLagerplatzGruppenV5Async(SessionTokenV1 sessionToken)
    {
      return await InvokeContract(c => c.GetLagerplatzGruppenV5(sessionToken));
    }

    public async Task<LagerplatzV5> GetLagerplatzV5Async(string electronicId)
    {
      return await InvokeContract(c => c.GetLagerplatzByElectronicIdV5(electronicId));
    }

    public async Task<LagerplatzV5> GetLagerplatzV5Async(int lagerplatzId)
    {
      return await InvokeContract(c => c.GetLagerplatzByIdV5(lagerplatzId));
    }

    public async Task<IEnumerable<LagerplatzV5>> GetLagerplaetzeV5(int storeId)
    {
      return await InvokeContract(c => c.GetLagerplaetzeV5(storeId));
    }

    public async Task<IEnumerable<Lagerplatz_ExtV5>> GetLagerplaetzeExtV5Async(int storeId)
    {
      return await InvokeContract(c => c.GetLagerplaetzeExtV5(storeId));
    }
    #endregion // GetLagerplatz[Gruppen/..By..]V5
    #region GetPackage[..By..]V5
    public async Task<PackageV5> GetPackageV5Async(string electronicId)
    {
      return await InvokeContract(c => c.GetPackageV5(electronicId));
    }

    public async Task<IEnumerable<PackageV5>> GetPackagesByStorePositionIdV5Async(int storePositionId)
    {
      return await InvokeContract(c => c.GetPackagesByStorePositionIdV5(storePositionId));
    }

    public async Task<IEnumerable<PackageV5>> GetPackagesByStorePositionIdsV5Async(IEnumerable<int> storePositionIds)
    {
      return await InvokeContract(c => c.GetPackagesByStorePositionIdsV5(storePositionIds));
    }
    #endregion // GetPackage[..By..]V5

    #region GetLDispo[..By..]V5
    public async Task<LDispoV5> GetLDispoByElectronicIdV5Async(string electronicId)
    {
      return await InvokeContract(c => c.GetLDispoByElectronicIdV5(electronicId));
    }

    public async Task<IEnumerable<LDispoV5>> GetLDispoByFilterV5Async(LDispoFilterV5 filter)
    {
      return await InvokeContract(c => c.GetLDispoByFilterV5(filter));
    }

    public async Task<LDispoV5> GetLDispoByIdV5Async(int ldispoId)
    {
      return await InvokeContract(c => c.GetLDispoByIdV5(ldispoId));
    }
    #endregion // GetLDispo[..By..]V5
    #region UpdateLDispo
    public async Task UpdateLDispoV5(LDispoUpdateV5 updateDto)
    {
      await InvokeContract(c => c.UpdateLDispoV5(updateDto));
    }
    #endregion // UpdateLDispo
    #region GetLDispoV5Ids
    /// <summary>
    /// Fetches several LDispo records in one call by passing the id sequence unchanged.
    /// </summary>
    public async Task<IEnumerable<LDispoV5>> GetLDispoByIdsV5(IEnumerable<int> ldispoIds)
    {
      return await InvokeContract(c => c.GetLDispoByIdsV5(ldispoIds));
    }
    #endregion // GetLDispoV5Ids
    #region Rebook
    public async Task RebookV5Async(ElementRebookDtoV5 element, int destinationStorePosId, bool doAnyway)
    {
      await InvokeContract(c => c.RebookV5(element, destinationStorePosId, doAnyway));
    }

    /// <summary>
    /// Batch form for V5. As in the earlier versions, every element in the list shares the
    /// destination and the doAnyway flag.
    /// </summary>
    public async Task RebookV5Async(IEnumerable<ElementRebookDtoV5> elementList, int destinationStorePosId, bool doAnyway)
    {
      await InvokeContract(c => c.RebookElementsV5(elementList, destinationStorePosId, doAnyway));
    }
    #endregion // Rebook

    #endregion // ServiceContract-Members
  }
}
