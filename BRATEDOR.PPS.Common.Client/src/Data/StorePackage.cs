/*
 * Links a package to the store position it sits on and keeps the service version. The package is
 * wrapped as a PackageDetail with its articles. Version 1 records carry their own position, which
 * is converted here, while for later versions the caller supplies the position.
 */
using BRATEDOR.PPS.ServiceContract.Data;
using BRATEDOR.Stockyard.Common.Data;
using PackageV1 = BRATEDOR.PPS.ServiceContract.Data.PackageV1;
using PackageV2 = BRATEDOR.PPS.ServiceContract.Data.PackageV2;
using PackageV3 = BRATEDOR.PPS.ServiceContract.Data.PackageV3;
using PackageV4 = BRATEDOR.PPS.ServiceContract.Data.PackageV4;
using PackageV5 = BRATEDOR.PPS.ServiceContract.Data.PackageV5;
using ElementV1 = BRATEDOR.PPS.ServiceContract.Data.ElementV1;
using ElementV2 = BRATEDOR.PPS.ServiceContract.Data.ElementV2;
using ElementV3 = BRATEDOR.PPS.ServiceContract.Data.ElementV3;
using ElementV4 = BRATEDOR.PPS.ServiceContract.Data.ElementV4;
using ElementV5 = BRATEDOR.PPS.ServiceContract.Data.ElementV5;

namespace BRATEDOR.PPS.Common.Client.Data
{
    public class StorePackage : IStorePackage, IVersionedData
    {
        #region Constructor

        /// <summary>
        /// A version 1 package without a position gives a null Position.
        /// </summary>
        public StorePackage(PackageV1 package)
            : this(1, package.StorePosition != null ? new StorePosition(package.StorePosition) : null, new PackageDetail(package))
        {
        }

        public StorePackage(IStorePosition storePosition, PackageV2 package)
            : this(2, storePosition, new PackageDetail(package))
        {
        }

        public StorePackage(IStorePosition storePosition, PackageV3 package)
            : this(3, storePosition, new PackageDetail(package))
        {
        }

        public StorePackage(IStorePosition storePosition, PackageV4 package)
            : this(4, storePosition, new PackageDetail(package))
        {
        }

        public StorePackage(IStorePosition storePosition, PackageV5 package)
            : this(5, storePosition, new PackageDetail(package))
        {
        }

        /// <summary>
        /// Stores the given position reference as it is, with no null check.
        /// </summary>
        private StorePackage(int version, IStorePosition storePosition, IPackageDetail package)
        {
            this.Version = version;
            this.Position = storePosition;
            this.Package = package;
        }

        #endregion

        #region IVersionedData
        private int Version { get; }
        int IVersionedData.Version => this.Version;
        #endregion

        #region Properties

        public IStorePosition Position { get; }
        public IPackageDetail Package { get; }

        #endregion
    }
}
