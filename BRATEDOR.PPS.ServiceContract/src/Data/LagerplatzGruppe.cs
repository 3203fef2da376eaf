/*
 * Three contract variants of one record with an Id, a Name, a StockId and a StockGroupType. All
 * three have identical members and differ only in type name, which the serializer uses as the
 * contract name.
 */
namespace BRATEDOR.PPS.ServiceContract.Data
{
    using System.Runtime.Serialization;

    [DataContract]
    public class LagerplatzGruppeV3
    {
        [DataMember]
        public int Id { get; set; }

        [DataMember]
        public string Name { get; set; }

        [DataMember]
        public int StockId { get; set; }

        /// <summary>
        /// StockGroupType is a plain int rather than an enum, so nothing here limits which numbers
        /// it may hold.
        /// </summary>
        [DataMember]
        public int StockGroupType { get; set; }
    }

    [DataContract]
    public class LagerplatzGruppeV4
    {
        [DataMember]
        public int Id { get; set; }

        [DataMember]
        public string Name { get; set; }

        [DataMember]
        public int StockId { get; set; }

        [DataMember]
        public int StockGroupType { get; set; }
    }

    [DataContract]
    public class LagerplatzGruppeV5
    {
        [DataMember]
        public int Id { get; set; }

        [DataMember]
        public string Name { get; set; }

        [DataMember]
        public int StockId { get; set; }

        [DataMember]
        public int StockGroupType { get; set; }
    }
}
