/*
 * Describes one position of a delivery unit as an immutable data contract. At construction it
 * turns the raw ushort state into a VerEnum over DeliveryUnitPosStateV1.
 */
using BRATEDOR.BELRAVEL.ServiceContract.Enum;
using BRATEDOR.BELRAVEL.ServiceContract.Tools;
using System.Runtime.Serialization;

namespace BRATEDOR.BELRAVEL.ServiceContract.Data
{
    [DataContract]
    public sealed class DeliveryUnitPosV1
    {
        public DeliveryUnitPosV1(int id, string deliveryUnitId, ushort deliveryUnitPosId,
            int article_Id, double amount, string amountUnit, ushort state)
        {
            Id = id;
            DeliveryUnitId = deliveryUnitId;
            DeliveryUnitPosId = deliveryUnitPosId;
            Article_Id = article_Id;
            Amount = amount;
            AmountUnit = amountUnit;
            // The wrapping happens only here. DataContractSerializer does not run constructors
            // when deserializing, so a received instance gets State from the serialized VerEnum
            // itself, not from this line.
            State = new VerEnum<DeliveryUnitPosStateV1, ushort>(state);
        }

        [DataMember]
        public int Id { get; private set; }
        [DataMember]
        public string DeliveryUnitId { get; private set; }
        [DataMember]
        public ushort DeliveryUnitPosId { get; private set; }
        /// <summary>
        /// Article_Id holds the article key as an int, the same type as ArticleV1.Id.
        /// </summary>
        [DataMember]
        public int Article_Id { get; private set; }
        [DataMember]
        public double Amount { get; private set; }
        [DataMember]
        public string AmountUnit { get; private set; }
        [DataMember]
        public VerEnum<DeliveryUnitPosStateV1, ushort> State { get; private set; }
    }
}
