/*
 * Five numbered variants of a package record with ids, a description, two sets of four doubles and
 * an element array. PackageV1 is sealed and embeds a LagerplatzV1 as StorePosition. PackageV2
 * drops that member and adds Key. PackageV3 adds TextForMarkList, and V4 and V5 repeat V3 with
 * their own ElementV arrays. The Lagerplatz_Ext types carry these packages in their Packages
 * member.
 */
namespace BRATEDOR.PPS.ServiceContract.Data
{
    using System.Runtime.Serialization;

    [DataContract]
    public sealed class PackageV1
    {
        [DataMember]
        public int Id { get; set; }

        /// <summary>
        /// An int link to a position; nothing here checks it against StorePosition.ID, so the two
        /// can disagree.
        /// </summary>
        [DataMember]
        public int LagerplatzId { get; set; }

        [DataMember]
        public string Description { get; set; }

        /// <summary>
        /// Length, Width, Height and Weight are independent of the Real values below; no member
        /// computes one set from the other.
        /// </summary>
        [DataMember]
        public double Length { get; set; }

        [DataMember]
        public double Width { get; set; }

        [DataMember]
        public double Height { get; set; }

        [DataMember]
        public double Weight { get; set; }

        [DataMember]
        public double RealLength { get; set; }

        [DataMember]
        public double RealWidth { get; set; }

        [DataMember]
        public double RealHeight { get; set; }

        [DataMember]
        public double RealWeight { get; set; }

        /// <summary>
        /// An array, so null and an empty array are different values on the wire, and readers must
        /// handle both.
        /// </summary>
        [DataMember]
        public ElementV1[] Elements { get; set; }

        /// <summary>
        /// Serialized inline as a full LagerplatzV1, not only as the int in LagerplatzId.
        /// </summary>
        [DataMember]
        public LagerplatzV1 StorePosition { get; set; }
    }

    /// <summary>
    /// Not sealed, unlike PackageV1. A derived type can only be sent where a PackageV2 is expected
    /// if it is declared as a known type.
    /// </summary>
    [DataContract]
    public class PackageV2
    {
        [DataMember]
        public int Id { get; set; }

        [DataMember]
        public int LagerplatzId { get; set; }

        /// <summary>
        /// A string key alongside the int Id; the two are separate members, and nothing here
        /// relates them.
        /// </summary>
        [DataMember]
        public string Key { get; set; }

        [DataMember]
        public string Description { get; set; }

        [DataMember]
        public double Length { get; set; }

        [DataMember]
        public double Width { get; set; }

        [DataMember]
        public double Height { get; set; }

        [DataMember]
        public double Weight { get; set; }

        [DataMember]
        public double RealLength { get; set; }

        [DataMember]
        public double RealWidth { get; set; }

        [DataMember]
        public double RealHeight { get; set; }

        [DataMember]
        public double RealWeight { get; set; }

        [DataMember]
        public ElementV2[] Elements { get; set; }
    }

    [DataContract]
    public class PackageV3
    {
        [DataMember]
        public int Id { get; set; }

        [DataMember]
        public int LagerplatzId { get; set; }

        [DataMember]
        public string Key { get; set; }

        [DataMember]
        public string Description { get; set; }

        [DataMember]
        public double Length { get; set; }

        [DataMember]
        public double Width { get; set; }

        [DataMember]
        public double Height { get; set; }

        [DataMember]
        public double Weight { get; set; }

        [DataMember]
        public double RealLength { get; set; }

        [DataMember]
        public double RealWidth { get; set; }

        [DataMember]
        public double RealHeight { get; set; }

        [DataMember]
        public double RealWeight { get; set; }

        /// <summary>
        /// Each entry is a separate string; the array stays null if the sender omits it.
        /// </summary>
        [DataMember]
        public string[] TextForMarkList { get; set; }

        [DataMember]
        public ElementV3[] Elements { get; set; }
    }

    [DataContract]
    public class PackageV4
    {
        [DataMember]
        public int Id { get; set; }

        [DataMember]
        public int LagerplatzId { get; set; }

        [DataMember]
        public string Key { get; set; }

        [DataMember]
        public string Description { get; set; }

        [DataMember]
        public double Length { get; set; }

        [DataMember]
        public double Width { get; set; }

        [DataMember]
        public double Height { get; set; }

        [DataMember]
        public double Weight { get; set; }

        [DataMember]
        public double RealLength { get; set; }

        [DataMember]
        public double RealWidth { get; set; }

        [DataMember]
        public double RealHeight { get; set; }

        [DataMember]
        public double RealWeight { get; set; }

        [DataMember]
        public string[] TextForMarkList { get; set; }

        [DataMember]
        public ElementV4[] Elements { get; set; }
    }

    /// <summary>
    /// Same members as PackageV4 except for the element type, ElementV5.
    /// </summary>
    [DataContract]
    public class PackageV5
    {
        [DataMember]
        public int Id { get; set; }

        [DataMember]
        public int LagerplatzId { get; set; }

        [DataMember]
        public string Key { get; set; }

        [DataMember]
        public string Description { get; set; }

        [DataMember]
        public double Length { get; set; }

        [DataMember]
        public double Width { get; set; }

        [DataMember]
        public double Height { get; set; }

        [DataMember]
        public double Weight { get; set; }

        [DataMember]
        public double RealLength { get; set; }

        [DataMember]
        public double RealWidth { get; set; }

        [DataMember]
        public double RealHeight { get; set; }

        [DataMember]
        public double RealWeight { get; set; }

        [DataMember]
        public string[] TextForMarkList { get; set; }

        [DataMember]
        public ElementV5[] Elements { get; set; }
    }
}
