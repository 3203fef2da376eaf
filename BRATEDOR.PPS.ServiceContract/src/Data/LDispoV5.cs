/*
 * A fifth numbered set of the same three contracts: LDispoV5 and LDispoUpdateV5 repeat the V4
 * members, and LDispoFilterV5 takes a DeliveryUnitFilterTypeV5. Each type's class name is its
 * default contract name. A member change made here therefore does not reach the V3 or V4
 * contracts.
 */
namespace BRATEDOR.PPS.ServiceContract.Data
{
    using System;
    using System.Runtime.Serialization;
    using BRATEDOR.PPS.ServiceContract.Enum;

    [DataContract]
    public class LDispoV5
    {
        /// <summary>
        /// Id and the other int members default to 0, so a record whose Id was never set cannot be
        /// told apart from one with Id 0.
        /// </summary>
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
    public class LDispoUpdateV5
    {
        [DataMember]
        public int LDispoId { get; set; }

        [DataMember]
        public bool? IsChecked { get; set; }

        /// <summary>
        /// TrailerNumber and DrawingNumber are strings and stay null when the sender omits them.
        /// </summary>
        [DataMember]
        public string TrailerNumber { get; set; }

        [DataMember]
        public string DrawingNumber { get; set; }

        [DataMember]
        public int StackId { get; set; }
    }

    [DataContract]
    public class LDispoFilterV5
    {
        [DataMember]
        public DeliveryUnitFilterTypeV5 FilterType { get; set; }

        [DataMember]
        public DateTime DeliveryDate { get; set; }
    }
}
