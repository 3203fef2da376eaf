/*
 * Pairs a StoreCommissV1 with a TransportV1 as an immutable data contract, storing both references
 * without a null check.
 */
using System.Runtime.Serialization;

namespace BRATEDOR.BELRAVEL.ServiceContract.Data
{
    [DataContract]
    public sealed class StoreCommissDetailV1
    {
        public StoreCommissDetailV1(StoreCommissV1 storeCommiss, TransportV1 transport)
        {
            StoreCommiss = storeCommiss;
            Transport = transport;
        }

        [DataMember]
        public StoreCommissV1 StoreCommiss { get; private set; }
        [DataMember]
        public TransportV1 Transport { get; private set; }
    }
}
