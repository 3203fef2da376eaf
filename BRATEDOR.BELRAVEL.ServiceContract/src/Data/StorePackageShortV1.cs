/*
 * Holds a three-value summary of a package at a store position, set once by the constructor and
 * exposed through private-setter data members; a null description is stored unchanged.
 */
using System.Runtime.Serialization;

namespace BRATEDOR.BELRAVEL.ServiceContract.Data
{
    [DataContract]
    public sealed class StorePackageShortV1
    {
        public StorePackageShortV1(
            int storePos_Id,
            uint packageId,
            string description
            )
        {
            StorePos_Id = storePos_Id;
            PackageId = packageId;
            Description = description;
        }

        [DataMember]
        public int StorePos_Id { get; private set; }

        [DataMember]
        public uint PackageId { get; private set; }

        [DataMember]
        public string Description { get; private set; }
    }
}
