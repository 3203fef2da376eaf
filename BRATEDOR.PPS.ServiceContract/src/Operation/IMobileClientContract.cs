/*
 * Declares the WCF contract that mobile clients call to look up storage places, elements, packages
 * and LDispos, to move items between store positions and to set element check and status values.
 * The operations come in parallel sets suffixed V1 to V5, each bound to its own DTO generation, so
 * an older set can still be called unchanged alongside newer ones. Later sets add filter, search,
 * batch and stack calls. A client gets a SessionTokenV1 from a username and password and can
 * refresh its timeout with KeepSessionAliveV1. In every version, only the LagerplatzGruppen
 * lookups take that token as a parameter.
 */
using BRATEDOR.PPS.ServiceContract.Data;
using System;
using System.Collections.Generic;
using System.ServiceModel;

namespace BRATEDOR.PPS.ServiceContract.Operation
{
    /// <summary>
    /// WCF names each operation after its method and rejects two operations with the same name. The
    /// version suffix is what keeps the otherwise repeated signatures apart, and renaming a method
    /// changes the operation that clients call.
    /// </summary>
    [ServiceContract]
    public interface IMobileClientContract
    {
        /// <summary>
        /// Returns a list of features which are available for the current client as well as their color codes
        /// </summary>
        [OperationContract]
        FeatureLevels GetAvailableFeatures();

        /// <summary>V1
        /// Get a session token for authorized calls
        /// </summary>
        [OperationContract]
        SessionTokenV1 GetSessionTokenV1(string username, string password);

        /// <summary>V1
        /// Check if your service client has an operation under the given session token
        /// Also resets the operation timeout for the given session
        /// </summary>
        [OperationContract]
        bool KeepSessionAliveV1(SessionTokenV1 sessionToken);

        /// <summary>V1
        /// Get list of Lagerplatz Gruppen
        /// </summary>
        [OperationContract]
        IEnumerable<LagerplatzGruppeV1> GetLagerplatzGruppenV1(SessionTokenV1 sessionToken);

        /// <summary>V1
        /// Get a Lagerplatz from the provided ElectronicID
        /// </summary>
        [OperationContract]
        LagerplatzV1 GetLagerplatzByElectronicIdV1(string electronicId);

        /// <summary>V1
        /// Get a Lagerplatz from the provided LagerplatzID
        /// </summary>
        [OperationContract]
        LagerplatzV1 GetLagerplatzByIdV1(int lagerplatzId);

        /// <summary>V1
        /// Get a list of Lagerplaetze for the requested Store without detailed Element Inforamation
        /// </summary>
        [OperationContract]
        IEnumerable<LagerplatzV1> GetLagerplaetzeV1(int storeId);

        /// <summary>V1
        /// Get a list of Lagerplaetze for the requested Store with detailed Element Inforamation
        /// </summary>
        [OperationContract]
        IEnumerable<Lagerplatz_ExtV1> GetLagerplaetzeExtV1(int storeId);

        /// <summary>V1
        /// Get element from the provided ElectronicID
        /// </summary>
        [OperationContract]
        ElementV1 GetElementV1(string electronicId);

        /// <summary>V1
        /// Get a list of elements to the LDispoId
        /// </summary>
        [OperationContract]
        IEnumerable<ElementV1> GetElementsByLDispoV1(int ldispoId);

        /// <summary>V1
        /// Changes the check state of an element
        /// </summary>
        [OperationContract]
        void SetElementCheckedV1(int elementId, bool isFt, bool check);

        /// <summary>V1
        /// Rebooks a Package from one StorePosition to another
        /// </summary>
        [OperationContract]
        void RebookV1(int packageId, bool isFt, int destinationStorePosId, bool doAnyway, int? storeCommissId, int? transportId);

        /// <summary>V1
        /// Get package from the provided ElectronicID
        /// </summary>
        [OperationContract]
        PackageV1 GetPackageV1(string electronicId);

        /// <summary>V1
        /// Get packages from the provided StorePositionID
        /// </summary>
        [OperationContract]
        IEnumerable<PackageV1> GetPackagesByStorePositionIdV1(int storePositionId);

        /// <summary>V1
        /// Gets an LDispo by the given LDispoID
        /// </summary>
        [OperationContract]
        LDispoV1 GetLDispoByIdV1(int ldispoId);

        /// <summary>V1
        /// Gets an LDispo by the given ElectronicID
        /// </summary>
        [OperationContract]
        LDispoV1 GetLDispoByElectronicIdV1(string electronicId);

        /// <summary>V1
        /// Gets a list of LDispos from a given datetime
        /// </summary>
        [OperationContract]
        IEnumerable<LDispoV1> GetLDispoByDateV1(DateTime date);

        /// <summary>V1
        /// Updates a LDispo
        /// </summary>
        [OperationContract]
        void UpdateLDispoV1(int ldispoId, LDispoUpdateV1 updateDto);

        /// <summary>
        /// Starts the V2 set. It still passes SessionTokenV1 as the only argument of the
        /// LagerplatzGruppen lookup, as V3 to V5 also do.
        /// </summary>
        [OperationContract]
        IEnumerable<LagerplatzGruppeV2> GetLagerplatzGruppenV2(SessionTokenV1 sessionToken);

        [OperationContract]
        LagerplatzV2 GetLagerplatzByElectronicIdV2(string electronicId);

        [OperationContract]
        LagerplatzV2 GetLagerplatzByIdV2(int lagerplatzId);

        [OperationContract]
        IEnumerable<LagerplatzV2> GetLagerplaetzeV2(int storeId);

        [OperationContract]
        IEnumerable<Lagerplatz_ExtV2> GetLagerplaetzeExtV2(int storeId);

        [OperationContract]
        ElementV2 GetElementV2(string electronicId);

        /// <summary>
        /// viewType is a plain int, so the contract accepts any integer. storePosId is nullable, so
        /// a caller can filter by store alone.
        /// </summary>
        [OperationContract]
        IEnumerable<ElementV2> GetElementsByFilterIdV2(int viewType, int storeId, int? storePosId);

        [OperationContract]
        IEnumerable<ElementV2> GetElementsByLDispoV2(int ldispoId);

        [OperationContract]
        IEnumerable<ElementV2> GetElementsBySearchV2(string searchText);

        /// <summary>
        /// Addresses a loadsheet by a string drawing number plus a stack id, unlike the numeric
        /// drawingId used by the V5 stack setters.
        /// </summary>
        [OperationContract]
        IEnumerable<ElementV2> GetElementsByLoadsheetV2(string drawingNumber, int stackId);

        [OperationContract]
        void SetElementCheckedV2(int elementId, bool isFt, bool check);

        /// <summary>
        /// The status travels as a raw int statusId rather than as one of the ElementState enums,
        /// so the contract does not restrict which codes arrive.
        /// </summary>
        [OperationContract]
        void SetElementStatusV2(int elementId, bool isFt, int statusId);

        /// <summary>
        /// From V2 on, the element to rebook travels as a DTO instead of V1's separate packageId,
        /// isFt, storeCommissId and transportId arguments.
        /// </summary>
        [OperationContract]
        void RebookV2(ElementRebookDtoV2 element, int destinationStorePosId, bool doAnyway);

        /// <summary>
        /// The batch form shares one destination and one doAnyway flag across the whole list, so
        /// elements bound for different positions need separate calls.
        /// </summary>
        [OperationContract]
        void RebookElementsV2(IEnumerable<ElementRebookDtoV2> elementList, int destinationStorePosId, bool doAnyway);

        [OperationContract]
        PackageV2 GetPackageV2(string electronicId);

        [OperationContract]
        IEnumerable<PackageV2> GetPackagesByStorePositionIdV2(int storePositionId);

        /// <summary>
        /// Batch form of the single-position lookup, covering several store positions in one call.
        /// </summary>
        [OperationContract]
        IEnumerable<PackageV2> GetPackagesByStorePositionIdsV2(IEnumerable<int> storePositionIds);

        [OperationContract]
        LDispoV2 GetLDispoByIdV2(int ldispoId);

        /// <summary>
        /// String counterpart of GetLDispoByIdV2, looking the LDispo up by a scanned electronic id.
        /// </summary>
        [OperationContract]
        LDispoV2 GetLDispoByElectronicIdV2(string electronicId);

        /// <summary>
        /// V2 is the last set that selects LDispos by a single date; from V3 on, a filter object is
        /// used instead.
        /// </summary>
        [OperationContract]
        IEnumerable<LDispoV2> GetLDispoByDateV2(DateTime date);

        /// <summary>
        /// Like V1, this passes the LDispo id beside the DTO; from V3 on, the update takes only the
        /// DTO.
        /// </summary>
        [OperationContract]
        void UpdateLDispoV2(int ldispoId, LDispoUpdateV2 updateDto);

        /// <summary>
        /// The V3 set keeps V2's operations, replaces the date lookup with a filter lookup and adds
        /// a list of selectable element states.
        /// </summary>
        [OperationContract]
        IEnumerable<LagerplatzGruppeV3> GetLagerplatzGruppenV3(SessionTokenV1 sessionToken);

        [OperationContract]
        LagerplatzV3 GetLagerplatzByElectronicIdV3(string electronicId);

        [OperationContract]
        LagerplatzV3 GetLagerplatzByIdV3(int lagerplatzId);

        [OperationContract]
        IEnumerable<LagerplatzV3> GetLagerplaetzeV3(int storeId);

        [OperationContract]
        IEnumerable<Lagerplatz_ExtV3> GetLagerplaetzeExtV3(int storeId);

        /// <summary>
        /// Has no version suffix although it returns the V3 DTO. V4 declares its own
        /// GetAvailableElementStateEntriesV4, so the two names stay distinct.
        /// </summary>
        [OperationContract]
        IEnumerable<ElementStateDtoV3> GetAvailableElementStateEntries();

        [OperationContract]
        ElementV3 GetElementV3(string electronicId);

        [OperationContract]
        IEnumerable<ElementV3> GetElementsByFilterIdV3(int viewType, int storeId, int? storePosId);

        [OperationContract]
        IEnumerable<ElementV3> GetElementsByLDispoV3(int ldispoId);

        [OperationContract]
        IEnumerable<ElementV3> GetElementsBySearchV3(string searchText);

        [OperationContract]
        IEnumerable<ElementV3> GetElementsByLoadsheetV3(string drawingNumber, int stackId);

        [OperationContract]
        void SetElementCheckedV3(int elementId, bool isFt, bool check);

        [OperationContract]
        void SetElementStatusV3(int elementId, bool isFt, int statusId);

        [OperationContract]
        void RebookV3(ElementRebookDtoV3 element, int destinationStorePosId, bool doAnyway);

        [OperationContract]
        void RebookElementsV3(IEnumerable<ElementRebookDtoV3> elementList, int destinationStorePosId, bool doAnyway);

        [OperationContract]
        PackageV3 GetPackageV3(string electronicId);

        [OperationContract]
        IEnumerable<PackageV3> GetPackagesByStorePositionIdV3(int storePositionId);

        [OperationContract]
        IEnumerable<PackageV3> GetPackagesByStorePositionIdsV3(IEnumerable<int> storePositionIds);

        [OperationContract]
        LDispoV3 GetLDispoByIdV3(int ldispoId);

        [OperationContract]
        LDispoV3 GetLDispoByElectronicIdV3(string electronicId);

        /// <summary>
        /// Selection criteria travel in an LDispoFilterV3 object instead of V2's single date
        /// argument.
        /// </summary>
        [OperationContract]
        IEnumerable<LDispoV3> GetLDispoByFilterV3(LDispoFilterV3 filter);

        [OperationContract]
        void UpdateLDispoV3(LDispoUpdateV3 updateDto);

        /// <summary>
        /// The V4 set mirrors V3, adds GetRackNumberByElectronicIdV4 and gives its element-state
        /// lookup the V4 suffix.
        /// </summary>
        [OperationContract]
        IEnumerable<LagerplatzGruppeV4> GetLagerplatzGruppenV4(SessionTokenV1 sessionToken);

        [OperationContract]
        LagerplatzV4 GetLagerplatzByElectronicIdV4(string electronicId);

        [OperationContract]
        LagerplatzV4 GetLagerplatzByIdV4(int lagerplatzId);

        [OperationContract]
        IEnumerable<LagerplatzV4> GetLagerplaetzeV4(int storeId);

        [OperationContract]
        IEnumerable<Lagerplatz_ExtV4> GetLagerplaetzeExtV4(int storeId);

        [OperationContract]
        ElementV4 GetElementV4(string electronicId);

        [OperationContract]
        IEnumerable<ElementV4> GetElementsByFilterIdV4(int viewType, int storeId, int? storePosId);

        [OperationContract]
        IEnumerable<ElementV4> GetElementsByLDispoV4(int ldispoId);

        [OperationContract]
        IEnumerable<ElementV4> GetElementsBySearchV4(string searchText);

        [OperationContract]
        IEnumerable<ElementV4> GetElementsByLoadsheetV4(string drawingNumber, int stackId);

        [OperationContract]
        void SetElementCheckedV4(int elementId, bool isFt, bool check);

        [OperationContract]
        void SetElementStatusV4(int elementId, bool isFt, int statusId);

        [OperationContract]
        IEnumerable<ElementStateDtoV4> GetAvailableElementStateEntriesV4();

        /// <summary>
        /// Resolves a scanned code, qualified by an electronic type id, to a rack number that is
        /// returned as a string.
        /// </summary>
        [OperationContract]
        string GetRackNumberByElectronicIdV4(int electronicTypeId, string scancode);

        [OperationContract]
        void RebookV4(ElementRebookDtoV4 element, int destinationStorePosId, bool doAnyway);

        [OperationContract]
        void RebookElementsV4(IEnumerable<ElementRebookDtoV4> elementList, int destinationStorePosId, bool doAnyway);

        [OperationContract]
        PackageV4 GetPackageV4(string electronicId);

        [OperationContract]
        IEnumerable<PackageV4> GetPackagesByStorePositionIdV4(int storePositionId);

        [OperationContract]
        IEnumerable<PackageV4> GetPackagesByStorePositionIdsV4(IEnumerable<int> storePositionIds);

        [OperationContract]
        LDispoV4 GetLDispoByIdV4(int ldispoId);

        [OperationContract]
        LDispoV4 GetLDispoByElectronicIdV4(string electronicId);

        [OperationContract]
        IEnumerable<LDispoV4> GetLDispoByFilterV4(LDispoFilterV4 filter);

        [OperationContract]
        void UpdateLDispoV4(LDispoUpdateV4 updateDto);

        /// <summary>
        /// The V5 set mirrors V4's lookups and rebooking and adds stack-level check and status
        /// setters plus a multi-id LDispo lookup.
        /// </summary>
        [OperationContract]
        IEnumerable<LagerplatzGruppeV5> GetLagerplatzGruppenV5(SessionTokenV1 sessionToken);

        [OperationContract]
        LagerplatzV5 GetLagerplatzByElectronicIdV5(string electronicId);

        [OperationContract]
        LagerplatzV5 GetLagerplatzByIdV5(int lagerplatzId);

        [OperationContract]
        IEnumerable<LagerplatzV5> GetLagerplaetzeV5(int storeId);

        [OperationContract]
        IEnumerable<Lagerplatz_ExtV5> GetLagerplaetzeExtV5(int storeId);

        [OperationContract]
        ElementV5 GetElementV5(string electronicId);

        [OperationContract]
        IEnumerable<ElementV5> GetElementsByFilterIdV5(int viewType, int storeId, int? storePosId);

        [OperationContract]
        IEnumerable<ElementV5> GetElementsByLDispoV5(int ldispoId);

        [OperationContract]
        IEnumerable<ElementV5> GetElementsBySearchV5(string searchText);

        [OperationContract]
        IEnumerable<ElementV5> GetElementsByLoadsheetV5(string drawingNumber, int stackId);

        [OperationContract]
        void SetElementCheckedV5(int elementId, bool isFt, bool check);

        /// <summary>
        /// Addresses a whole stack by three required values, drawingId, drawingLe and stackId,
        /// instead of one element id. The isFt and check arguments have the same shape as in
        /// SetElementCheckedV5.
        /// </summary>
        [OperationContract]
        void SetStackCheckedV5(int drawingId, int drawingLe, int stackId, bool isFt, bool check);

        [OperationContract]
        void SetElementStatusV5(int elementId, bool isFt, int statusId);

        /// <summary>
        /// Stack counterpart of SetElementStatusV5. It is addressed the same way as
        /// SetStackCheckedV5 and takes the same raw int statusId.
        /// </summary>
        [OperationContract]
        void SetStackStatusV5(int drawingId, int drawingLe, int stackId, bool isFt, int statusId);

        [OperationContract]
        string GetRackNumberByElectronicIdV5(int electronicTypeId, string scancode);

        [OperationContract]
        void RebookV5(ElementRebookDtoV5 element, int destinationStorePosId, bool doAnyway);

        /// <summary>
        /// Same batch rule as in the earlier sets: one destination and one doAnyway flag apply to
        /// the whole list.
        /// </summary>
        [OperationContract]
        void RebookElementsV5(IEnumerable<ElementRebookDtoV5> elementList, int destinationStorePosId, bool doAnyway);

        [OperationContract]
        PackageV5 GetPackageV5(string electronicId);

        [OperationContract]
        IEnumerable<PackageV5> GetPackagesByStorePositionIdV5(int storePositionId);

        [OperationContract]
        IEnumerable<PackageV5> GetPackagesByStorePositionIdsV5(IEnumerable<int> storePositionIds);

        [OperationContract]
        LDispoV5 GetLDispoByIdV5(int ldispoId);

        /// <summary>
        /// Batch form of GetLDispoByIdV5, taking several LDispo ids in one call.
        /// </summary>
        [OperationContract]
        IEnumerable<LDispoV5> GetLDispoByIdsV5(IEnumerable<int> ldispoIds);

        [OperationContract]
        LDispoV5 GetLDispoByElectronicIdV5(string electronicId);

        [OperationContract]
        IEnumerable<LDispoV5> GetLDispoByFilterV5(LDispoFilterV5 filter);

        /// <summary>
        /// As in V3 and V4, the update DTO is the only argument.
        /// </summary>
        [OperationContract]
        void UpdateLDispoV5(LDispoUpdateV5 updateDto);
    }
}
