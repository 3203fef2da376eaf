/*
 * Describes one transport from a source position to a destination position as an immutable data
 * contract, grouping each coordinate triple into a Coord3dV1 and wrapping the raw state code in
 * VerEnum with TransportStateV1.
 */
using System.Runtime.Serialization;
using BRATEDOR.BELRAVEL.ServiceContract.Enum;
using BRATEDOR.BELRAVEL.ServiceContract.Tools;

namespace BRATEDOR.BELRAVEL.ServiceContract.Data
{
    [DataContract]
    public sealed class TransportV1
    {
        public TransportV1(
            int id,
            uint transportId,
            uint packageId,
            uint storeCommissId,
            int sourcePosition_Id,
            double sourceX,
            double sourceY,
            double sourceZ,
            int destPosition_Id,
            double destX,
            double destY,
            double destZ,
            ushort state,
            float orderNumber)
        {
            // Id is a signed int while TransportId, PackageId and StoreCommissId are unsigned; the
            // last two hold the same kinds of ids as StoreCommissV1.
            Id = id;
            TransportId = transportId;
            PackageId = packageId;
            StoreCommissId = storeCommissId;
            SourcePosition_Id = sourcePosition_Id;
            SourceCoord = new Coord3dV1(sourceX, sourceY, sourceZ);
            // The parameter is named destPosition_Id but the serialized member is
            // DestinationPosition_Id, and destX to destZ become DestinationCoord.
            DestinationPosition_Id = destPosition_Id;
            DestinationCoord = new Coord3dV1(destX, destY, destZ);
            State = new VerEnum<TransportStateV1, ushort>(state);
            // The float argument widens to the double property without loss, so OrderNumber keeps
            // float precision.
            OrderNumber = orderNumber;
        }

        [DataMember]
        public int Id { get; private set; }

        [DataMember]
        public uint TransportId { get; private set; }

        [DataMember]
        public uint PackageId { get; private set; }

        [DataMember]
        public uint StoreCommissId { get; private set; }

        [DataMember]
        public int SourcePosition_Id { get; private set; }

        [DataMember]
        public Coord3dV1 SourceCoord { get; private set; }

        [DataMember]
        public int DestinationPosition_Id { get; private set; }

        [DataMember]
        public Coord3dV1 DestinationCoord { get; private set; }

        [DataMember]
        public VerEnum<TransportStateV1, ushort> State { get; private set; }

        [DataMember]
        public double OrderNumber { get; private set; }
    }
}
