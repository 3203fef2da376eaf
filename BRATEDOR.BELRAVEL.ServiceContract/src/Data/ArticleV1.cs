/*
 * Describes one article as an immutable data contract of fifteen serialized members, mixing string
 * identifiers with unsigned numeric ones. The constructor copies each argument into its property,
 * and the serializer later reads and writes them through the private setters.
 */
using System.Runtime.Serialization;

namespace BRATEDOR.BELRAVEL.ServiceContract.Data
{
    [DataContract]
    public sealed class ArticleV1
    {
        /// <summary>
        /// Id (int) and ArticleId (string) are separate members, and nothing here keeps them in
        /// step. The uint and ushort parameters force a caller holding an int to cast, which can
        /// wrap silently in an unchecked context: (ushort)70000 becomes 4464, because 70000 − 65536
        /// = 4464.
        /// </summary>
        public ArticleV1(int id, uint groupCode, string articleId, ushort stackId,
            string serialNumber, string shortDescription, string longDescription,
            string l2_ArticleCommissId, uint l2_ArticleStackId, uint l2_ArticleElementId,
            uint l2_ArticleSlabId, string electronicId, string electronicIdExtern,
            uint packageId, string packageDescription)
        {
            Id = id;
            GroupCode = groupCode;
            ArticleId = articleId;
            StackId = stackId;
            SerialNumber = serialNumber;
            ShortDescription = shortDescription;
            LongDescription = longDescription;
            L2_ArticleCommissId = l2_ArticleCommissId;
            L2_ArticleStackId = l2_ArticleStackId;
            L2_ArticleElementId = l2_ArticleElementId;
            L2_ArticleSlabId = l2_ArticleSlabId;
            ElectronicId = electronicId;
            ElectronicIdExtern = electronicIdExtern;
            PackageId = packageId;
            PackageDescription = packageDescription;
        }

        [DataMember]
        public int Id { get; private set; }
        [DataMember]
        public uint GroupCode { get; private set; }
        [DataMember]
        public string ArticleId { get; private set; }
        [DataMember]
        public ushort StackId { get; private set; }
        [DataMember]
        public string SerialNumber { get; private set; }
        [DataMember]
        public string ShortDescription { get; private set; }
        [DataMember]
        public string LongDescription { get; private set; }
        [DataMember]
        public string L2_ArticleCommissId { get; private set; }
        [DataMember]
        public uint L2_ArticleStackId { get; private set; }
        [DataMember]
        public uint L2_ArticleElementId { get; private set; }
        [DataMember]
        public uint L2_ArticleSlabId { get; private set; }
        [DataMember]
        public string ElectronicId { get; private set; }
        [DataMember]
        public string ElectronicIdExtern { get; private set; }
        /// <summary>
        /// PackageId has the uint type that PackageV1.PackageId uses, so the two can be compared
        /// without a cast.
        /// </summary>
        [DataMember]
        public uint PackageId { get; private set; }
        [DataMember]
        public string PackageDescription { get; private set; }
    }
}
