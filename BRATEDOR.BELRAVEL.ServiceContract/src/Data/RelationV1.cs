/*
 * Describes a relation as an immutable data contract: numeric id, type, name, UID number and
 * address. The type is wrapped from a raw ushort into a VerEnum over RelationTypeV1.
 */
using BRATEDOR.BELRAVEL.ServiceContract.Enum;
using BRATEDOR.BELRAVEL.ServiceContract.Tools;
using System.Runtime.Serialization;

namespace BRATEDOR.BELRAVEL.ServiceContract.Data
{
    [DataContract]
    public sealed class RelationV1
    {
        public RelationV1(uint relationId, ushort relationType, string name,
            string uidNumber, AddressV1 address)
        {
            RelationId = relationId;
            RelationType = new VerEnum<RelationTypeV1, ushort>(relationType);
            Name = name;
            UIDNumber = uidNumber;
            // The address is kept by reference with no null check. DeliveryUnitV1 embeds a
            // RelationV1 as its Freighter.
            Address = address;
        }

        [DataMember]
        public uint RelationId { get; private set; }
        [DataMember]
        public VerEnum<RelationTypeV1, ushort> RelationType { get; private set; }
        [DataMember]
        public string Name { get; private set; }
        [DataMember]
        public string UIDNumber { get; private set; }
        [DataMember]
        public AddressV1 Address { get; private set; }
    }
}
