/*
 * Five numbered variants of a Lagerplatz record, each with an _Ext subclass that adds an
 * ElementCount and a Packages sequence of the PackageV type with the same number. V1 and V2 share
 * the same eleven members. V3 drops ID_Lagerort and Gesperrt and renames ID and Bezeichnung to Id
 * and Description. V4 adds IsRack, and V5 repeats V4. Each _Ext class is a data contract derived
 * from a data contract, so the serializer writes the base members first and then ElementCount and
 * Packages.
 */
namespace BRATEDOR.PPS.ServiceContract.Data
{
    using System.Runtime.Serialization;

    [DataContract]
    public class LagerplatzV1
    {
        [DataMember]
        public int ID { get; set; }

        [DataMember]
        public int StoreId { get; set; }

        [DataMember]
        public int ID_Lagerort { get; set; }

        [DataMember]
        public string Bezeichnung { get; set; }

        /// <summary>
        /// A bool, so it is false both by default and in any message that omits it.
        /// </summary>
        [DataMember]
        public bool Gesperrt { get; set; }

        [DataMember]
        public int X { get; set; }

        [DataMember]
        public int Y { get; set; }

        [DataMember]
        public int Z { get; set; }

        [DataMember]
        public int L { get; set; }

        [DataMember]
        public int B { get; set; }

        [DataMember]
        public int H { get; set; }
    }

    [DataContract]
    public class LagerplatzV2
    {
        [DataMember]
        public int ID { get; set; }

        [DataMember]
        public int StoreId { get; set; }

        [DataMember]
        public int ID_Lagerort { get; set; }

        [DataMember]
        public string Bezeichnung { get; set; }

        [DataMember]
        public bool Gesperrt { get; set; }

        [DataMember]
        public int X { get; set; }

        [DataMember]
        public int Y { get; set; }

        [DataMember]
        public int Z { get; set; }

        [DataMember]
        public int L { get; set; }

        [DataMember]
        public int B { get; set; }

        [DataMember]
        public int H { get; set; }
    }

    /// <summary>
    /// Wire names follow property names, so Id and Description here are different members from ID
    /// and Bezeichnung in V2, and a reader of the V2 shape will not fill them.
    /// </summary>
    [DataContract]
    public class LagerplatzV3
    {
        [DataMember]
        public int Id { get; set; }

        [DataMember]
        public int StoreId { get; set; }

        [DataMember]
        public string Description { get; set; }

        [DataMember]
        public int X { get; set; }

        [DataMember]
        public int Y { get; set; }

        [DataMember]
        public int Z { get; set; }

        [DataMember]
        public int L { get; set; }

        [DataMember]
        public int B { get; set; }

        [DataMember]
        public int H { get; set; }
    }

    [DataContract]
    public class LagerplatzV4
    {
        [DataMember]
        public int Id { get; set; }

        [DataMember]
        public int StoreId { get; set; }

        [DataMember]
        public string Description { get; set; }

        [DataMember]
        public int X { get; set; }

        [DataMember]
        public int Y { get; set; }

        [DataMember]
        public int Z { get; set; }

        [DataMember]
        public int L { get; set; }

        [DataMember]
        public int B { get; set; }

        [DataMember]
        public int H { get; set; }

        /// <summary>
        /// Present only from V4 on; it is false when the sender does not set it.
        /// </summary>
        [DataMember]
        public bool IsRack { get; set; }
    }

    [DataContract]
    public class LagerplatzV5
    {
        [DataMember]
        public int Id { get; set; }

        [DataMember]
        public int StoreId { get; set; }

        [DataMember]
        public string Description { get; set; }

        [DataMember]
        public int X { get; set; }

        [DataMember]
        public int Y { get; set; }

        [DataMember]
        public int Z { get; set; }

        [DataMember]
        public int L { get; set; }

        [DataMember]
        public int B { get; set; }

        [DataMember]
        public int H { get; set; }

        [DataMember]
        public bool IsRack { get; set; }
    }

    /// <summary>
    /// The base class must stay marked [DataContract]; a data contract type cannot derive from a
    /// non-contract class.
    /// </summary>
    [DataContract]
    public class Lagerplatz_ExtV1 : LagerplatzV1
    {
        /// <summary>
        /// Set independently; nothing in these classes derives it from Packages, so an ElementCount
        /// of 3 with an empty Packages sequence is not rejected here.
        /// </summary>
        [DataMember]
        public int ElementCount { get; set; }

        /// <summary>
        /// Typed as IEnumerable, so a lazy query assigned here runs only when the serializer
        /// enumerates it, and any exception it throws surfaces during serialization.
        /// </summary>
        [DataMember]
        public System.Collections.Generic.IEnumerable<PackageV1> Packages { get; set; }
    }

    [DataContract]
    public class Lagerplatz_ExtV2 : LagerplatzV2
    {
        [DataMember]
        public int ElementCount { get; set; }

        /// <summary>
        /// Uses PackageV2, which has no StorePosition, so these packages do not embed their
        /// position the way a PackageV1 can.
        /// </summary>
        [DataMember]
        public System.Collections.Generic.IEnumerable<PackageV2> Packages { get; set; }
    }

    [DataContract]
    public class Lagerplatz_ExtV3 : LagerplatzV3
    {
        [DataMember]
        public int ElementCount { get; set; }

        [DataMember]
        public System.Collections.Generic.IEnumerable<PackageV3> Packages { get; set; }
    }

    [DataContract]
    public class Lagerplatz_ExtV4 : LagerplatzV4
    {
        [DataMember]
        public int ElementCount { get; set; }

        [DataMember]
        public System.Collections.Generic.IEnumerable<PackageV4> Packages { get; set; }
    }

    /// <summary>
    /// ElementCount and Packages are the same in all five _Ext classes; only the base type and the
    /// package type change with the number.
    /// </summary>
    [DataContract]
    public class Lagerplatz_ExtV5 : LagerplatzV5
    {
        [DataMember]
        public int ElementCount { get; set; }

        [DataMember]
        public System.Collections.Generic.IEnumerable<PackageV5> Packages { get; set; }
    }
}
