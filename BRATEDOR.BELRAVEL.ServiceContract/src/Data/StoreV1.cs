/*
 * Pairs an unsigned store id with a description in an immutable data contract;
 * StorePositionV1.StoreId uses the same uint type.
 */
using System.Runtime.Serialization;

namespace BRATEDOR.BELRAVEL.ServiceContract.Data
{
    [DataContract]
    public sealed class StoreV1
    {
        public StoreV1(uint storeId, string description)
        {
            StoreId = storeId;
            Description = description;
        }

        [DataMember]
        public uint StoreId { get; private set; }

        [DataMember]
        public string Description { get; private set; }
    }
}
