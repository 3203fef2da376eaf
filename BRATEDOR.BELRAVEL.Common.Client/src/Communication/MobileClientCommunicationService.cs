/*
 * Calls a remote mobile client service on one HTTP host through a single channel factory that is
 * built once. Callers set the endpoint from a server name and port first. Each public async method
 * then passes a lambda to InvokeContract. InvokeContract opens a new channel for the address
 * current at that moment, runs the blocking contract call on a thread-pool task, and disposes the
 * channel afterwards. The factory and the current endpoint address are the only shared state, and
 * the address can change between calls. Dispose releases the factory.
 */
using BRATEDOR.BELRAVEL.ServiceContract.Data;
using BRATEDOR.BELRAVEL.ServiceContract.Operation;
using BRATEDOR.BELRAVEL.ServiceContract.Tools;
using BRATEDOR.Stockyard.Common;
using System;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.Threading.Tasks;

namespace BRATEDOR.BELRAVEL.Common.Client.Communication
{
    /// <summary> 
    /// This class communicates with one MobileClientService host.
    /// </summary>
    internal sealed class MobileClientCommunicationService : IDisposable
    {
        /// <summary>
        /// Applied to opening, sending and receiving on the binding, so each phase of a call to a
        /// slow or unreachable host gives up after 10 seconds.
        /// </summary>
        public static readonly TimeSpan CommunicationTimeout = new TimeSpan(0, 0, 10);

        /// <summary>
        /// Guards the write of _endpointAddress in SetEndpointAddress.
        /// </summary>
        private readonly object _factoryLock = new object();
        /// <summary>
        /// Built once with no address. Each channel receives its address when it is created, so one
        /// factory serves whatever host is set later.
        /// </summary>
        private readonly ChannelFactory<IMobileClientContract> _channelFactory;
        /// <summary>
        /// Null until SetEndpointAddress succeeds with a valid name and port, and set back to null
        /// by invalid input.
        /// </summary>
        private EndpointAddress _endpointAddress;

        #region Initialization
        public MobileClientCommunicationService()
        {
            var binding = this.CreateBinding();
            // The cast picks the constructor that takes an EndpointAddress, leaving the factory
            // without a default address because each channel supplies its own.
            _channelFactory = new ChannelFactory<IMobileClientContract>(binding, (EndpointAddress)null);
        }

        /// <summary>
        /// Example: ("", 80) gives false, ("host", null) gives false, ("host", 0) gives false, and
        /// ("host", 8080) gives true.
        /// </summary>
        public static bool IsServerNameAndPortIsValid(string serverName, ushort? port)
            => !string.IsNullOrWhiteSpace(serverName) && port.HasValue && port.Value != 0;

        public void SetEndpointAddress(string serverName, ushort? port)
        {
            // Stays null for an invalid name or port, so bad input clears the stored endpoint
            // instead of keeping the old one.
            EndpointAddress result = null;
            // Any exception while building the address string or the EndpointAddress leaves result
            // null, so the endpoint is cleared rather than the call throwing.
            try
            {
                // port.Value is read only after validation has confirmed that the port has a
                // value.
                result = IsServerNameAndPortIsValid(serverName, port)
                            ? new EndpointAddress(EndpointAddressTool.GetEndpointAddress(ConnectionType.MobileHttp, serverName, port.Value))
                            : null;
            }
            catch (Exception)
            {
            }
            lock (_factoryLock)
            {
                // Assignment happens only when the new address differs from the stored one; an
                // equal address keeps the existing instance.
                if (_endpointAddress != result)
                    _endpointAddress = result;
            }
        }

        /// <summary>
        /// True only after a successful SetEndpointAddress, so callers can check it before invoking
        /// operations.
        /// </summary>
        public bool IsEndpointAddressValid => _endpointAddress != null;

        private Binding CreateBinding()
        {
            // Buffered BasicHttpBinding requires MaxBufferSize to equal MaxReceivedMessageSize.
            // Both are raised to int.MaxValue together so that large array responses are accepted.
            var binding = new BasicHttpBinding()
            {
                Name = "MobileClientHttpBinding",
                MaxBufferSize = Int32.MaxValue,
                MaxReceivedMessageSize = int.MaxValue,
                OpenTimeout = CommunicationTimeout,
                SendTimeout = CommunicationTimeout,
                ReceiveTimeout = CommunicationTimeout
            };
            return binding;
        }
        #endregion Initialization

        #region ContractHandling
        /// <summary>
        /// Runs an operation that returns a value on a fresh channel and hands back the contract's
        /// result.
        /// </summary>
        private async Task<T> InvokeContract<T>(Func<IMobileClientContract, T> operation)
        {
            var channel = this.CreateChannel();

            try
            {
                // Task.Run moves the blocking call off the caller's thread. Awaiting inside try
                // keeps the channel open until the call ends. The finally disposes it whether the
                // call returns or throws, and any exception still reaches the caller.
                return await Task.Run(() => operation(channel));
            }
            finally
            {
                (channel as IDisposable)?.Dispose();
            }
        }

        /// <summary>
        /// Same channel lifecycle as the generic overload, for operations without a result.
        /// </summary>
        private async Task InvokeContract(Action<IMobileClientContract> operation)
        {
            IMobileClientContract channel = this.CreateChannel();

            try
            {
                await Task.Run(() => operation(channel));
            }
            finally
            {
                (channel as IDisposable)?.Dispose();
            }
        }

        /// <summary>
        /// Locks the factory so concurrent calls do not create channels on it at the same time. The
        /// address read here is the one current now, so a later SetEndpointAddress affects only
        /// later calls.
        /// </summary>
        private IMobileClientContract CreateChannel()
        {
            lock (_channelFactory)
            {
                return _channelFactory.CreateChannel(_endpointAddress);
            }
        }
        #endregion ContractHandling

        public async Task<FeatureLevels> GetAvailableFeaturesAsync()
        {
            // Needs no session token, so it can be called before logging in.
            return await this.InvokeContract(c => c.GetAvailableFeatures());
        }

        public async Task<SessionTokenV1> GetSessionTokenAsync(string username, string password)
        {
            // A null password is sent as an empty string; username is passed unchanged.
            return await this.InvokeContract(c => c.GetSessionTokenV1(username, password ?? String.Empty));
        }

        /// <summary>
        /// Hiermit kann die Sitzung mit dem Webdienst aufrechterhalten werden bei Inaktivität. 
        /// </summary>
        public async Task<bool> KeepSessionAliveAsync(SessionTokenV1 sessionToken)
        {
            // Returns the server's boolean answer for the given token.
            return await this.InvokeContract(c => c.KeepSessionAliveV1(sessionToken));
        }
        #region MobileInfo
        public async Task SendMobileInfoV1Async(SessionTokenV1 sessionToken, MobileInfoV1 mobileInfo)
        {
            // The server returns no result, so a completed task means only that the call did not
            // throw.
            await this.InvokeContract(c => c.SendMobileInfoV1(sessionToken, mobileInfo));
        }
        #endregion MobileInfo

        #region Functions
        public async Task<FunctionsVisibility> GetFunctionsVisibilityAsync()
        {
            return await this.InvokeContract(c => c.GetFunctionsVisibility());
        }
        #endregion Functions

        #region ArticleInfo
        public async Task<ArticleV1> GetArticleInfoV1Async(string electronicId)
        {
            // The electronic id is forwarded as given; no check is made for null or empty here.
            return await this.InvokeContract(c => c.GetArticleInfoV1(electronicId));
        }
        #endregion ArticleInfo

        #region Store (Position & Commission)
        public async Task<StorePositionV1> GetStorePositionV1Async(string electronicId)
        {
            return await this.InvokeContract(c => c.GetStorePositionV1(electronicId));
        }

        public async Task<StoreCommissDetailV1> GetStoreCommissV1Async(string electronicId)
        {
            return await this.InvokeContract(c => c.GetStoreCommissV1(electronicId));
        }

        public async Task<ArticlePositionV1> GetArticlePositionV1Async(string electronicId)
        {
            return await this.InvokeContract(c => c.GetArticlePositionV1(electronicId));
        }
        #endregion Store (Position & Commission)

        #region Rebook
        /// <summary>
        /// The optional commission and transport ids are forwarded as null when omitted.
        /// </summary>
        public async Task RequestRebookV1Async(SessionTokenV1 sessionToken, UInt32 packageId, Int32 destinationStorePos_Id, Boolean doAnyway, Int32? storeCommiss_Id = null, UInt32? transportId = null)
        {
            await this.InvokeContract(c => c.RequestRebookV1(sessionToken, packageId, destinationStorePos_Id, doAnyway, storeCommiss_Id, transportId));
        }

        /// <summary>
        /// Same as V1 plus keepCarrier, which is also forwarded as null when omitted.
        /// </summary>
        public async Task RequestRebookV2Async(SessionTokenV1 sessionToken, UInt32 packageId, Int32 destinationStorePos_Id, Boolean doAnyway, Int32? storeCommiss_Id = null, UInt32? transportId = null, Boolean? keepCarrier = null)
        {
            await this.InvokeContract(c => c.RequestRebookV2(sessionToken, packageId, destinationStorePos_Id, doAnyway, storeCommiss_Id, transportId, keepCarrier));
        }

        public async Task RequestRebookByPositionsV1Async(SessionTokenV1 sessionToken, Int32 sourceStorePos_Id, Int32 destinationStorePos_Id, Boolean doAnyway)
        {
            // Rebooks everything between two store positions rather than a single package.
            await this.InvokeContract(c => c.RequestRebookByPositionsV1(sessionToken, sourceStorePos_Id, destinationStorePos_Id, doAnyway));
        }

        public async Task RequestRebookByPositionsV2Async(SessionTokenV1 sessionToken, Int32 sourceStorePos_Id, Int32 destinationStorePos_Id, Boolean doAnyway, Boolean? keepCarrier = null)
        {
            // Same as the V1 positional rebook plus keepCarrier, null when omitted.
            await this.InvokeContract(c => c.RequestRebookByPositionsV2(sessionToken, sourceStorePos_Id, destinationStorePos_Id, doAnyway, keepCarrier));
        }
        #endregion Rebook

        #region StorePackage
        /// <summary>
        /// Retrieves brief information about all stores.
        /// </summary>
        public async Task<StoreV1[]> GetStoresV1Async()
        {
            return await this.InvokeContract(c => c.GetStoresV1());
        }

        /// <summary>
        /// Retrieves brief information about all store positions.
        /// </summary>
        public async Task<StorePositionV1[]> GetStorePositionsV1Async()
        {
            return await this.InvokeContract(c => c.GetStorePositionsV1());
        }

        /// <summary>
        /// Retrieves brief information about all store packages for a store.
        /// </summary>
        /// <param name="storeId">The store id.</param>
        public async Task<StorePackageShortV1[]> GetStorePackagesShortV1Async(UInt32 storeId)
        {
            // storeId is unsigned here, while the position-based calls below use signed Int32 ids.
            return await this.InvokeContract(c => c.GetStorePackagesShortV1(storeId));
        }

        /// <summary>
        /// Retrieves detailed information about all store packages for a store position.
        /// </summary>
        /// <param name="storePosition_Id">The store position id.</param>
        public async Task<StorePackageV1[]> GetStorePositionPackagesV1Async(Int32 storePosition_Id)
        {
            return await this.InvokeContract(c => c.GetStorePositionPackagesV1(storePosition_Id));
        }

        #endregion StorePackage

        #region DeliveryUnit
        public async Task<DeliveryUnitV1[]> GetDeliveryUnitsV1Async(DeliveryUnitFilterV1 filter)
        {
            // The filter object is passed through unchanged, including null.
            return await this.InvokeContract(c => c.GetDeliveryUnitsV1(filter));
        }

        public async Task<DeliveryUnitV1> GetDeliveryUnitV1Async(string electronicId)
        {
            return await this.InvokeContract(c => c.GetDeliveryUnitV1(electronicId));
        }

        public async Task<DeliveryUnitV1> GetDeliveryUnitByIdV1Async(Int32 deliveryUnit_Id)
        {
            return await this.InvokeContract(c => c.GetDeliveryUnitByIdV1(deliveryUnit_Id));
        }

        public async Task<DeliveryUnitPosItemV1[]> GetDeliveryUnitForCheckV1Async(SessionTokenV1 sessionToken, Int32 deliveryUnit_Id, Boolean reset)
        {
            // The reset flag is forwarded as given, together with the session token that
            // identifies the user.
            return await this.InvokeContract(c => c.GetDeliveryUnitForCheckV1(sessionToken, deliveryUnit_Id, reset));
        }

        public async Task<DeliveryUnitPosItemV1[]> GetDeliveryUnitDetailsV1Async(Int32 deliveryUnit_Id)
        {
            return await this.InvokeContract(c => c.GetDeliveryUnitDetailsV1(deliveryUnit_Id));
        }

        public async Task CheckDeliveryUnitPositionV1Async(SessionTokenV1 sessionToken, Int32 deliveryUnitPos_Id, Boolean reset)
        {
            // Marks one delivery unit position for the session; reset is forwarded as given.
            await this.InvokeContract(c => c.CheckDeliveryUnitPositionV1(sessionToken, deliveryUnitPos_Id, reset));
        }

        public async Task SetDeliveryUnitCheckedV2Async(SessionTokenV1 sessionToken, Int32 deliveryUnit_Id)
        {
            await this.InvokeContract(c => c.SetDeliveryUnitCheckedV2(sessionToken, deliveryUnit_Id));
        }
        #endregion

        #region Resources

        public async Task<StorageResourceV1[]> GetStorageResourcesV1Async()
        {
            return await this.InvokeContract(c => c.GetStorageResourcesV1());
        }

        /// <summary>
        /// A null resourceId is passed through to the server unchanged when the argument is
        /// omitted.
        /// </summary>
        public async Task<TransportDetailV1[]> GetTransportsV1Async(UInt32? resourceId = null)
        {
            return await this.InvokeContract(c => c.GetTransportsV1(resourceId));
        }

        public async Task<TransportDetailV1[]> GetTransportsByDeliveryUnitV1Async(Int32 deliveryUnit_Id)
        {
            return await this.InvokeContract(c => c.GetTransportsByDeliveryUnitV1(deliveryUnit_Id));
        }

        public async Task ChangeTransportStateV1Async(Int32 transport_Id, UInt16 newState)
        {
            // newState is forwarded as a raw number; no range check is made here.
            await this.InvokeContract(c => c.ChangeTransportStateV1(transport_Id, newState));
        }

        public async Task ChangeStoreCommissStateV1Async(Int32 storeCommiss_Id, UInt16 newState)
        {
            // Same pattern as the transport state change, applied to a store commission id.
            await this.InvokeContract(c => c.ChangeStoreCommissStateV1(storeCommiss_Id, newState));
        }
        #endregion Resources

        #region Dispose
        /// <summary>
        /// Set after the first Dispose so that repeated calls return immediately.
        /// </summary>
        private bool disposed;

        /// <summary>
        /// Method for IDisposable implementation.
        /// </summary>
        public void Dispose()
        {
            if (disposed)
            {
                return;
            }

            (_channelFactory as IDisposable)?.Dispose();

            GC.SuppressFinalize(this);

            // Only Dispose reads this flag; the operation methods do not check it.
            disposed = true;
        }
        #endregion Dispose
    }
}
