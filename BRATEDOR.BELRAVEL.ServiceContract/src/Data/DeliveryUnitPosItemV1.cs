/*
 * Bundles a DeliveryUnitPosV1 with an ArticleV1 and a CurrentStorePos_Id value as an immutable
 * data contract.
 */
using System.Runtime.Serialization;

namespace BRATEDOR.BELRAVEL.ServiceContract.Data
{
    [DataContract]
    public sealed class DeliveryUnitPosItemV1
    {
        public DeliveryUnitPosItemV1(DeliveryUnitPosV1 deliveryUnitPos, ArticleV1 article,
            int currentStorePos_Id)
        {
            DeliveryUnitPos = deliveryUnitPos;
            Article = article;
            // No check ties Article to DeliveryUnitPos.Article_Id, so the caller must keep the two
            // consistent.
            CurrentStorePos_Id = currentStorePos_Id;
        }

        [DataMember]
        public DeliveryUnitPosV1 DeliveryUnitPos { get; private set; }
        [DataMember]
        public ArticleV1 Article { get; private set; }
        [DataMember]
        public int CurrentStorePos_Id { get; private set; }
    }
}
