using System;
using System.ServiceModel;
using BRATEDOR.BELRAVEL.ServiceContract.Data;
using BRATEDOR.BELRAVEL.ServiceContract.Tools;

namespace BRATEDOR.BELRAVEL.ServiceContract.Operation
{
    /// <summary>
    /// Service contract for the mobile clients, with its own namespace. Changing that namespace
    /// string or an operation name alters the wire contract and breaks existing clients. The
    /// versioned operations, such as the V1/V2 pairs, exist side by side, so a changed signature
    /// gets a new name while the old one stays callable. Read operations take no session token, but
    /// the rebook and check operations require one and report SessionTokenFaultV1 once the token
    /// has expired. State values are passed as raw ushort numbers instead of enum types, so the
    /// server is the only side that decides whether a number is a valid state.
    /// </summary>
    [ServiceContract(Namespace = "BRATEDOR.BELRAVEL.MobileServiceContract")]
    public interface IMobileClientContract
    {
        // +Version 2.2.1
        // $<Version 2.3.1
        // changed "Release>="
        // $>Deleted: "TypeHandling=0,ObjectState=0,StoreCommiss=0,Transport=0,Locations=0", reason to "Release>="
        #region Documentation: GetAvailableFeatures
        /// <summary>
        /// Release>=2.3.1
        /// </summary>
        #endregion
        [OperationContract]
        FeatureLevels GetAvailableFeatures();

        #region Documentation: GetSessionTokenV1
        /// <summary>
        /// Creates a session token with the given username and password.
        /// @param[Name=username] the user name
        /// @param[Name=password] the password
        /// @return[Name=sessionToken] the session token
        /// @exception[Name=TokenNotAvailableFaultV1] if the user name and password were wrong
        /// </summary>
        #endregion
        [OperationContract]
        SessionTokenV1 GetSessionTokenV1(string username, string password);

        #region Documentation: KeepSessionAliveV1
        /// <summary>
        /// Call this function regularly for keeping the session alive.
        /// @param[Name=sessionToken] the session token got from GetSessionTokenV1
        /// @return[Name=isSessionAlive] returns if the session is still alive.
        /// </summary>
        #endregion
        [OperationContract]
        bool KeepSessionAliveV1(SessionTokenV1 sessionToken);

        #region Documentation: SendMobileInfoV1
        /// <summary>
        /// Sends information from the mobile device, such as Device Identifier, etc.
        /// @param[Name=sessionToken] the session token
        /// @param[Name=mobileInfo] the mobile device information
        /// </summary>
        #endregion
        [OperationContract]
        void SendMobileInfoV1(SessionTokenV1 sessionToken, MobileInfoV1 mobileInfo);

        #region Documentation: GetFunctionsVisibility
        /// <summary>
        /// Get the available features and function's visibility for the requested client version.
        /// @return[Name=functionsVis] This parameter includes List container, where keys is function name, and alue is function's visibility.
        /// </summary>
        #endregion
        [OperationContract]
        FunctionsVisibility GetFunctionsVisibility();

        #region Documentation: GetArticleInfoV1
        /// <summary>
        /// Get the data of the article, sourced by his electronic identifier.
        /// @param[Name= electronicId] the electronic identifier
        /// @return[Name= info] data of the article
        /// </summary>
        #endregion
        [OperationContract]
        ArticleV1 GetArticleInfoV1(string electronicId);

        #region Documentation: GetStorePositionV1
        /// <summary>
        /// Get the store position by article or communications order electronic identifier.
        /// @param[Name=electronicId] the electronic identifier
        /// @return[Name=position] the position data
        /// @exception[Name=StorePositionNotFoundFaultV1] if the position was not found
        /// </summary>
        #endregion
        [OperationContract]
        StorePositionV1 GetStorePositionV1(string electronicId);

        #region Documentation: GetStoreCommissV1
        /// <summary>
        /// Get the store commission data by electronic identifier.
        /// @param[Name=electronicId] the electronic identifier
        /// @return[Name=communications] the communications data 
        /// </summary>
        #endregion
        [OperationContract]
        StoreCommissDetailV1 GetStoreCommissV1(string electronicId);

        #region Documentation: GetArticlePositionV1
        /// <summary>
        /// Get the package positiond data by electronic identifier.
        /// @param[Name=electronicId] the electronic identifier
        /// @return[Name=articlePosition] the packege position data 
        /// </summary>
        #endregion
        [OperationContract]
        ArticlePositionV1 GetArticlePositionV1(string electronicId);

        #region Documentation: RequestRebookV1
        /// <summary>
        /// Request a rebooking.
        /// @param[Name=sessionToken] the session token
        /// @param[Name=packageId] the internal package identifier to rebook
        /// @param[Name=destinationStorePos_Id] the destination store postion id
        /// @param[Name=doAnyway] if true, the rebooking will taken anyway (should be used carefully)
        /// @param[Name=storeCommiss_Id] here can specified an existing store commission id (null = create a new one)
        /// @param[Name=transportId] here can specified a tsp number or, if not null, <0 OR <>="";> (0) for the automatic allocation, or >0 for forcing an id
        /// @exception[Name=SessionTokenFaultV1] if the session token is not valid anymore
        /// @exception[Name=CommissOrTransportNotFoundFaultV1] if the specified store commission id was not found
        /// </summary>
        #endregion
        [OperationContract]
        void RequestRebookV1(SessionTokenV1 sessionToken, uint packageId, int destinationStorePos_Id, bool doAnyway, int? storeCommiss_Id, uint? transportId);

        /// <summary>
        /// Same as RequestRebookV1, with the optional keepCarrier flag appended at the end. A null
        /// keepCarrier means the client gave no value. The V1 operation stays in place for clients
        /// that do not know this flag.
        /// </summary>
        [OperationContract]
        void RequestRebookV2(SessionTokenV1 sessionToken, uint packageId, int destinationStorePos_Id, bool doAnyway, int? storeCommiss_Id, uint? transportId, bool? keepCarrier);

        #region Documentation: RequestRebookByPositionsV1
        /// <summary>
        /// Request a rebooking by positions.
        /// @param[Name=sessionToken] the session token
        /// @param[Name=sourceStorePos_Id] the source store position id
        /// @param[Name=destinationStorePos_Id] the destination store postion id
        /// @param[Name=doAnyway] if true, the rebooking will taken anyway (should be used carefully)
        /// @exception[Name=SessionTokenFaultV1] if the session token is not valid anymore
        /// </summary>
        #endregion
        [OperationContract]
        void RequestRebookByPositionsV1(SessionTokenV1 sessionToken, int sourceStorePos_Id, int destinationStorePos_Id, bool doAnyway);

        /// <summary>
        /// Same as RequestRebookByPositionsV1, with the optional keepCarrier flag. Null means no
        /// value was given.
        /// </summary>
        [OperationContract]
        void RequestRebookByPositionsV2(SessionTokenV1 sessionToken, int sourceStorePos_Id, int destinationStorePos_Id, bool doAnyway, bool? keepCarrier);

        #region Documentation: GetStoresV1
        /// <summary>
        /// Get the list of all stores.
        /// @return[Name=stores] the store list
        /// </summary>
        #endregion
        [OperationContract]
        StoreV1[] GetStoresV1();

        #region Documentation: GetStorePositionsV1
        /// <summary>
        /// Get all storagepositions.
        /// @return[Name=storePositions] the store position list
        /// </summary>
        #endregion
        [OperationContract]
        StorePositionV1[] GetStorePositionsV1();

        #region Documentation: GetStorePackagesShortV1
        /// <summary>
        /// Get the shortened list of packages for each position.
        /// @param[Name=storeId] the store id
        /// @return[Name=storePackagesShort] the shortened package list
        /// </summary>
        #endregion
        [OperationContract]
        StorePackageShortV1[] GetStorePackagesShortV1(uint storeId);

        #region Documentation: GetStorePositionPackagesV1
        /// <summary>
        /// @param[Name=storePosition_Id] storePosition_Id
        /// @return[Name=storePackages] storePackages
        /// </summary>
        /// <remarks>Version=2.4.0.5</remarks>
        #endregion
        [OperationContract]
        StorePackageV1[] GetStorePositionPackagesV1(int storePosition_Id);

        #region Documentation: GetDeliveryUnitsV1
        /// <summary>
        /// Get all the delivery units, apply a filter
        /// @param[Name=filter] the filter
        /// @return[Name=deliveryUnits] the delivery unit list
        /// </summary>
        #endregion
        [OperationContract]
        DeliveryUnitV1[] GetDeliveryUnitsV1(DeliveryUnitFilterV1 filter);

        #region Documentation: GetDeliveryUnitV1
        /// <summary>
        /// Get a delivery unit
        /// @param[Name=electronicId] the electronic identifier
        /// @return[Name=deliveryUnit] the delivery unit
        /// </summary>
        #endregion
        [OperationContract]
        DeliveryUnitV1 GetDeliveryUnitV1(string electronicId);

        #region Documentation: GetDeliveryUnitByIdV1
        /// <summary>
        /// Get a delivery unit by database Id
        /// @param[Name=deliveryUnit_Id] the database identifier
        /// @return[Name=deliveryUnit] the delivery unit
        /// </summary>
        #endregion
        [OperationContract]
        DeliveryUnitV1 GetDeliveryUnitByIdV1(int deliveryUnit_Id);

        #region Documentation: GetDeliveryUnitForCheckV1
        /// <summary>
        /// Get the delivery unit for the manual check procedure
        /// @param[Name=sessionToken] the session token
        /// @param[Name=deliveryUnit_Id] the delivery unit id
        /// @param[Name=reset] reset the check flags
        /// @return[Name=deliveryUnitPosItems] the delivery units positions to show to the user
        /// @exception[Name=SessionTokenFaultV1] if the session token is not valid anymore
        /// </summary>
        #endregion
        [OperationContract]
        DeliveryUnitPosItemV1[] GetDeliveryUnitForCheckV1(SessionTokenV1 sessionToken, int deliveryUnit_Id, bool reset);

        #region Documentation: GetDeliveryUnitDetailsV1
        /// <summary>
        /// Get the delivery unit details
        /// @param[Name=deliveryUnit_Id] the delivery unit id
        /// @return[Name=deliveryUnitPosItems] the delivery unit details
        /// </summary>
        #endregion
        [OperationContract]
        DeliveryUnitPosItemV1[] GetDeliveryUnitDetailsV1(int deliveryUnit_Id);

        #region Documentation: CheckDeliveryUnitPositionV1
        /// <summary>
        /// Sets a delivery position flag as cheched
        /// @param[Name=sessionToken] the session token
        /// @param[Name=deliveryUnitPos_Id] the delivery unit position id
        /// @param[Name=reset] reset the check flag
        /// @exception[Name=SessionTokenFaultV1] if the session token is not valid anymore
        /// @exception[Name=Deliveryunitposnotfoundfaultv1] InvalidDeliveryUnitPosFaultV1
        /// </summary>
        #endregion
        [OperationContract]
        void CheckDeliveryUnitPositionV1(SessionTokenV1 sessionToken, int deliveryUnitPos_Id, bool reset);

        #region Documentation: SetDeliveryUnitCheckedV2
        /// <summary>
        /// Sets all positions as cheched
        /// @param[Name=sessionToken] the session token
        /// @param[Name=deliveryUnit_Id] the delivery unit id
        /// @exception[Name=SessionTokenFaultV1] if the session token is not valid anymore
        /// @exception[Name=Deliveryunitnotfoundfaultv1] InvalidDeliveryUnitFaultV1
        /// </summary>
        #endregion
        [OperationContract]
        void SetDeliveryUnitCheckedV2(SessionTokenV1 sessionToken, int deliveryUnit_Id);

        #region Documentation: GetStorageResourcesV1
        /// <summary>
        /// Get the storage resource list
        /// @return[Name=list] the storage resource list
        /// </summary>
        #endregion
        [OperationContract]
        StorageResourceV1[] GetStorageResourcesV1();

        #region Documentation: GetTransportsV1
        /// <summary>
        /// Get the transport list, filtered for each storage resource id
        /// @param[Name=resourceId] the storage resource id
        /// @return[Name=transportDetails] the transprot list
        /// </summary>
        #endregion
        [OperationContract]
        TransportDetailV1[] GetTransportsV1(uint? resourceId);

        #region Documentation: GetTransportsByDeliveryUnitV1
        /// <summary>
        /// Get the transprot list by Delivery Unit
        /// @param[Name=deliveryUnit_Id] the delivery unit id
        /// @return[Name=transportDetails] the delivery unit's transport list
        /// </summary>
        #endregion
        [OperationContract]
        TransportDetailV1[] GetTransportsByDeliveryUnitV1(int deliveryUnit_Id);

        #region Documentation: ChangeTransportStateV1
        /// <summary>
        /// Change the transport status
        /// @param[Name=transport_Id] the transport id
        /// @param[Name=newState] the new state id
        /// </summary>
        #endregion
        [OperationContract]
        void ChangeTransportStateV1(int transport_Id, ushort newState);


        #region Documentation: ChangeStoreCommissStateV1
        /// <summary>
        /// Change the store commission status
        /// @param[Name=storeCommiss_Id] the store commission id
        /// @param[Name=newState] the new state id
        /// </summary>
        #endregion
        [OperationContract]
        void ChangeStoreCommissStateV1(int storeCommiss_Id, ushort newState);

        #region Documentation: GetTransportDetailByStoreCommissV1
        /// <summary>
        /// Get the transport linked to a specified store commission
        /// @param[Name=storeCommiss_Id] the store commission id
        /// @return[Name=transportDetail] the transport
        /// @exception[Name=Invalidstorecommissfaultv1] InvalidStoreCommissFaultV1
        /// @exception[Name=Invalidtransportfaultv1] InvalidTransportFaultV1
        /// @exception[Name=Invalidarticlefaultv1] InvalidArticleFaultV1
        /// </summary>
        #endregion
        [OperationContract]
        TransportDetailV1 GetTransportDetailByStoreCommissV1(int storeCommiss_Id);

        #region Documentation: GetTransportDetailByTransportV1
        /// <summary>
        /// Get the transport linked to the specified transport
        /// @param[Name=transport_Id] the transport id
        /// @return[Name=transportDetail] the transport
        /// @exception[Name=Invalidstorecommissfaultv1] InvalidStoreCommissFaultV1
        /// @exception[Name=Invalidtransportfaultv1] InvalidTransportFaultV1
        /// @exception[Name=Invalidarticlefaultv1] InvalidArticleFaultV1
        /// </summary>
        #endregion
        [OperationContract]
        TransportDetailV1 GetTransportDetailByTransportV1(int transport_Id);
    }
}
