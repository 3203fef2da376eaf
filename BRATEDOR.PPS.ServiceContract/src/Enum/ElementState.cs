/*
 * Defines successive versions of an element's lifecycle state as integer codes. A state keeps the
 * same number in every version it appears in, so a stored code such as 60 reads as Inventory in
 * every version. Only the three DataContract-marked versions serialize over WCF, and they do so by
 * member name.
 */
using System.Runtime.Serialization;

namespace BRATEDOR.PPS.ServiceContract.Enum
{
    /// <summary>
    /// Only members marked EnumMember can be serialized, so a new state added without the attribute
    /// fails when it is sent.
    /// </summary>
    [DataContract]
    public enum ElementState
    {
        [EnumMember] NotConfigured = 0,
        [EnumMember] ProductionFinished = 55,
        [EnumMember] QcHold = 58,
        [EnumMember] Inventory = 60,
        [EnumMember] Loaded = 62,
        [EnumMember] Delivered = 67,
        [EnumMember] Canceled = 68,
        [EnumMember] Scrapped = 76
    }

    [DataContract]
    public enum ElementStateV3
    {
        [EnumMember] NotConfigured = 0,
        [EnumMember] Planned = 20,
        [EnumMember] ProductionFinished = 55,
        [EnumMember] QcHold = 58,
        [EnumMember] Inventory = 60,
        [EnumMember] Loaded = 62,
        [EnumMember] Delivered = 67,
        [EnumMember] Canceled = 68,
        [EnumMember] Scrapped = 76
    }

    [DataContract]
    public enum ElementStateV4
    {
        [EnumMember] NotConfigured = 0,
        [EnumMember] Planned = 20,
        [EnumMember] ProductionFinished = 55,
        [EnumMember] QcHold = 58,
        /// <summary>
        /// FabHold takes 59, the free slot between QcHold and Inventory, so no existing code
        /// changes.
        /// </summary>
        [EnumMember] FabHold = 59,
        [EnumMember] Inventory = 60,
        [EnumMember] Loaded = 62,
        [EnumMember] Delivered = 67,
        [EnumMember] Canceled = 68,
        [EnumMember] Scrapped = 76
    }

    /// <summary>
    /// V1 and V2 carry no DataContract attributes. They also list production sub-states such as 10,
    /// 13 and 53, which the marked versions do not have.
    /// </summary>
    public enum ElementStateV1 : int
    {
        ProductionPlaceAssigned = 10,
        DataInProduction = 13,
        ProductionDrying = 53,
        ProductionFinished = 55,
        Inventory = 60,
        /// <summary>
        /// Checked (61) appears only in V1.
        /// </summary>
        Checked = 61,
        DeliveryNotePrinted = 64,
        Delivered = 67,
        Canceled = 68
    }

    public enum ElementStateV2 : int
    {
        ProductionPlaceAssigned = 10,
        DataInProduction = 13,
        ProductionDrying = 53,
        ProductionFinished = 55,
        QcHold = 58,
        Inventory = 60,
        DeliveryNotePrinted = 64,
        Delivered = 67,
        Canceled = 68,
        Scrapped = 76
    }
}
