/*
 * Read-only transport record. The class declares no constructor and all eight setters are private,
 * so outside code sees only values the serializer fills in, and an instance made with new holds
 * zeros.
 */
namespace BRATEDOR.PPS.ServiceContract.Data
{
    using System.Runtime.Serialization;

    [DataContract]
    public sealed class TransportV1
    {
        [DataMember]
        public uint TransportId { get; private set; }

        [DataMember]
        public uint PackageId { get; private set; }

        [DataMember]
        public uint StoreCommissId { get; private set; }

        [DataMember]
        public uint SourceStoreId { get; private set; }

        [DataMember]
        public uint SourcePosId { get; private set; }

        [DataMember]
        public uint DestinationStoreId { get; private set; }

        [DataMember]
        public uint DestinationPosId { get; private set; }

        [DataMember]
        public double OrderNumber { get; private set; }
    }
}
