/*
 * Pairs a caller-supplied IStorePosition with a PackageDetail built from a StorePackageV1 record,
 * giving an immutable IStorePackage with version 1. The position is not read from the record; the
 * caller must pass it in. The package detail, including its article assignments, is built when the
 * constructor runs.
 */
using BRATEDOR.Stockyard.Common.Data;

using BRATEDOR.BELRAVEL.ServiceContract.Data;

namespace BRATEDOR.BELRAVEL.Common.Client.Data
{
    public class StorePackage : IStorePackage, IVersionedData
    {
        #region Constructor ---------------------------------

        /// <summary>
        /// Building the PackageDetail here maps every ArticleAssignV1 in source.Articles to a
        /// PackageAssign straight away.
        /// </summary>
        public StorePackage(IStorePosition position, StorePackageV1 source)
            : this(
                  1,
                  position,
                  new PackageDetail(source.Package, source.Articles),
                  source.StoreOrder,
                  source.CoordReported.X, source.CoordReported.Y, source.CoordReported.Z,
                  source.AngleReported
                  )
        {
        }

        private StorePackage(int version, IStorePosition position, IPackageDetail package,
                             ushort storeOrder, double xCoordReported,
                             double yCoordReported, double zCoordReported,
                             double angleReported)
        {
            this.Version = version;
            this.Position = position;
            // Stored as the interface type, so consumers see only IPackageDetail members.
            this.Package = package;
        }
        #endregion ---------------------------------------------

        #region IStorePackage Members --------------------------

        /// <summary>
        /// Exposed only through the explicit IVersionedData member below.
        /// </summary>
        private int Version { get; }

        int IVersionedData.Version => Version;

        public IStorePosition Position { get; }

        public IPackageDetail Package { get; }

        #endregion ---------------------------------------------
    }
}
