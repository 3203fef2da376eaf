/*
 * Repeats the three LDispoV3 shapes under V4 names. LDispoV4 and LDispoUpdateV4 have the same
 * members as their V3 counterparts. Only LDispoFilterV4 differs, because its FilterType is
 * DeliveryUnitFilterTypeV4, which has two more choices.
 */
namespace BRATEDOR.PPS.ServiceContract.Data
{
    using System;
    using System.Runtime.Serialization;
    using BRATEDOR.PPS.ServiceContract.Enum;

    [DataContract]
    public class LDispoV4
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
    public class LDispoUpdateV4
    {
        [DataMember]
        public int LDispoId { get; set; }

        /// <summary>
        /// Nullable, so null, true and false are three distinct values on the wire.
        /// </summary>
        [DataMember]
        public bool? IsChecked { get; set; }

        [DataMember]
        public string TrailerNumber { get; set; }

        [DataMember]
        public string DrawingNumber { get; set; }

        [DataMember]
        public int StackId { get; set; }
    }

    [DataContract]
    public class LDispoFilterV4
    {
        /// <summary>
        /// Default is ViewTransportsByDate (0). The values 4 and 5, ViewOpenHollowcoreDeliveries
        /// and ViewOpenWetcastDeliveries, exist only in DeliveryUnitFilterTypeV4, so LDispoFilterV3
        /// cannot carry them.
        /// </summary>
        [DataMember]
        public DeliveryUnitFilterTypeV4 FilterType { get; set; }

        [DataMember]
        public DateTime DeliveryDate { get; set; }
    }
}
