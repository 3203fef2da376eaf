/*
 * Describes one package at a store position together with its reported coordinates, angle and
 * assigned articles, as an immutable data contract.
 */
using System.Linq;
using System.Runtime.Serialization;

namespace BRATEDOR.BELRAVEL.ServiceContract.Data
{
    // +Version 2.4.0.5
    [DataContract]
    public sealed class StorePackageV1
    {
        public StorePackageV1(
            int storePos_Id,
            PackageV1 package,
            ushort storeOrder,
            double xCoordReported,
            double yCoordReported,
            double zCoordReported,
            double angleReported,
            System.Collections.Generic.IEnumerable<ArticleAssignV1> articles
            )
        {
            StorePos_Id = storePos_Id;
            Package = package;
            StoreOrder = storeOrder;
            // The reported x, y and z collapse into one Coord3dV1.
            CoordReported = new Coord3dV1(xCoordReported, yCoordReported, zCoordReported);
            AngleReported = angleReported;
            // ToArray copies the sequence, so later changes to the caller's collection do not
            // reach this object; a null articles argument throws ArgumentNullException.
            Articles = articles.ToArray();
        }

        [DataMember]
        public int StorePos_Id { get; private set; }

        [DataMember]
        public PackageV1 Package { get; private set; }

        [DataMember]
        public ushort StoreOrder { get; private set; }

        [DataMember]
        public Coord3dV1 CoordReported { get; private set; }

        [DataMember]
        public double AngleReported { get; private set; }

        [DataMember]
        public ArticleAssignV1[] Articles { get; private set; }
    }
}
