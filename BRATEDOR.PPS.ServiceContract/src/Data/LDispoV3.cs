/*
 * Holds three contracts. LDispoV3 is a record with English member names and, unlike LDispoV1 and
 * V2, Key, TrailerNumber, ThreeLetterCode, DrawingNumber and StackId members. LDispoUpdateV3
 * carries an LDispoId with a nullable IsChecked, TrailerNumber, DrawingNumber and StackId.
 * LDispoFilterV3 pairs a DeliveryUnitFilterType with a DeliveryDate.
 */
namespace BRATEDOR.PPS.ServiceContract.Data
{
    using System;
    using System.Runtime.Serialization;
    using BRATEDOR.PPS.ServiceContract.Enum;

    [DataContract]
    public class LDispoV3
    {
        [DataMember]
        public int Id { get; set; }

        [DataMember]
        public string Key { get; set; }

        [DataMember]
        public int StatusId { get; set; }

        [DataMember]
        public int StockId { get; set; }

        [DataMember]
        public string OrderNumber { get; set; }

        [DataMember]
        public DateTime DeliveryDate { get; set; }

        [DataMember]
        public int DeliveryTime { get; set; }

        [DataMember]
        public string AddressDescription { get; set; }

        [DataMember]
        public string TrailerNumber { get; set; }

        [DataMember]
        public string ThreeLetterCode { get; set; }

        [DataMember]
        public string DrawingNumber { get; set; }

        [DataMember]
        public int StackId { get; set; }
    }

    [DataContract]
    public class LDispoUpdateV3
    {
        [DataMember]
        public int LDispoId { get; set; }

        [DataMember]
        public bool? IsChecked { get; set; }

        [DataMember]
        public string TrailerNumber { get; set; }

        [DataMember]
        public string DrawingNumber { get; set; }

        /// <summary>
        /// StackId is a non-nullable int, so an update that leaves it unset sends 0; unlike
        /// IsChecked it has no value that means absent.
        /// </summary>
        [DataMember]
        public int StackId { get; set; }
    }

    [DataContract]
    public class LDispoFilterV3
    {
        /// <summary>
        /// DeliveryUnitFilterType declares no explicit numbers, so an unset FilterType is its zero
        /// value, ViewTransportsByDate.
        /// </summary>
        [DataMember]
        public DeliveryUnitFilterType FilterType { get; set; }

        [DataMember]
        public DateTime DeliveryDate { get; set; }
    }
}
