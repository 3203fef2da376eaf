/*
 * Pairs a store position with the packages on it and marks the position when any package matches
 * search texts. A null package sequence becomes empty before it reaches the base class. The
 * Lagerplatz_ExtV1 constructor converts the position and each of its packages from a single
 * service record.
 */
using System.Linq;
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
    public class StorePositionWithPackages : StorePositionWithPackagesBase
    {
        public StorePositionWithPackages(IStorePosition parent, System.Collections.Generic.IEnumerable<IPackage> packages)
                :base(parent, packages ?? Enumerable.Empty<IPackage>())
        {
        }

        /// <summary>
        /// Level 1 delivers the position together with its packages in one record.
        /// </summary>
        public StorePositionWithPackages(BRATEDOR.PPS.ServiceContract.Data.Lagerplatz_ExtV1 source)
                : this(new StorePosition(source), source.Packages?.Select(p => new Package(p)))
        {
        }

        #region ISearchItem
        /// <summary>
        /// Clears the mark when the list is null or empty or there are no packages. Otherwise the
        /// position is marked if any Package shares a text with the list, such as a package with
        /// mark text "A1" and the list ["A1"]. OfType skips packages of other IPackage types, so
        /// they cannot mark the position.
        /// </summary>
        public override void SetMarked(string[] markByTextList)
        {
            if (markByTextList == null || !markByTextList.Any() || !this.Packages.Any())
            {
                this.IsMarked = false;
            }
            else
            {
                this.IsMarked = this.Packages.OfType<Package>().Any(p => p.IsMarked(markByTextList));
            }
        }
        #endregion
    }
}
