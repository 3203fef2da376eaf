/*
 * Describes a storage resource as an immutable data contract: ids and texts, a load limit, min and
 * max bounds for length, width and height, two flags, and a state wrapped from a raw ushort into a
 * VerEnum over ResourceStateV1. All values come from one constructor, and the serializer reads and
 * writes them through the private setters.
 */
using BRATEDOR.BELRAVEL.ServiceContract.Enum;
using BRATEDOR.BELRAVEL.ServiceContract.Tools;
using System.Runtime.Serialization;

namespace BRATEDOR.BELRAVEL.ServiceContract.Data
{
    [DataContract]
    public sealed class StorageResourceV1
    {
        /// <summary>
        /// After maxLoadCapacity, six capacity doubles arrive as min/max pairs in length, width,
        /// height order. Nothing checks that a minimum is at most its maximum, so a pair such as 5
        /// and 2 is stored as given.
        /// </summary>
        public StorageResourceV1(uint resourceId, ushort resGroupId, string shortDescription,
            string description, string identificationNr, double maxLoadCapacity,
            double minLengthCapacity, double maxLengthCapacity, double minWidthCapacity,
            double maxWidthCapacity, double minHeightCapacity, double maxHeightCapacity,
            ushort state, bool isAutomatic, bool isHandlingStoreCommiss)
        {
            ResourceId = resourceId;
            ResGroupId = resGroupId;
            ShortDescription = shortDescription;
            Description = description;
            IdentificationNr = identificationNr;
            MaxLoadCapacity = maxLoadCapacity;
            MinLengthCapacity = minLengthCapacity;
            MaxLengthCapacity = maxLengthCapacity;
            MinWidthCapacity = minWidthCapacity;
            MaxWidthCapacity = maxWidthCapacity;
            MinHeightCapacity = minHeightCapacity;
            MaxHeightCapacity = maxHeightCapacity;
            // State is typed by ResourceStateV1, while the other contracts pass their own enum
            // types to VerEnum. Because each VerEnum is then a distinct type, assigning one
            // contract's state to another's does not compile.
            State = new VerEnum<ResourceStateV1, ushort>(state);
            IsAutomatic = isAutomatic;
            IsHandlingStoreCommiss = isHandlingStoreCommiss;
        }

        [DataMember]
        public uint ResourceId { get; private set; }
        [DataMember]
        public ushort ResGroupId { get; private set; }
        [DataMember]
        public string ShortDescription { get; private set; }
        [DataMember]
        public string Description { get; private set; }
        [DataMember]
        public string IdentificationNr { get; private set; }
        [DataMember]
        public double MaxLoadCapacity { get; private set; }
        [DataMember]
        public double MinLengthCapacity { get; private set; }
        [DataMember]
        public double MaxLengthCapacity { get; private set; }
        [DataMember]
        public double MinWidthCapacity { get; private set; }
        [DataMember]
        public double MaxWidthCapacity { get; private set; }
        [DataMember]
        public double MinHeightCapacity { get; private set; }
        [DataMember]
        public double MaxHeightCapacity { get; private set; }
        [DataMember]
        public VerEnum<ResourceStateV1, ushort> State { get; private set; }
        [DataMember]
        public bool IsAutomatic { get; private set; }
        [DataMember]
        public bool IsHandlingStoreCommiss { get; private set; }
    }
}
