/*
 * Extends a package with the list of articles it holds, built from the elements of any of the five
 * package record versions. Each versioned constructor turns every element into an assignment
 * around an ArticleProductInfo and passes the lazy sequence to the private constructor. That
 * constructor enumerates the sequence once and fills a private collection. Callers reach the
 * collection only through a read-only observable wrapper, so the article list is fixed after
 * construction.
 */
using System.Collections.ObjectModel;
using System.Linq;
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
    public class PackageDetail : Package, IPackageDetail
    {
        /// <summary>
        /// Filled only by the constructor. The initializer runs before the constructor body, so the
        /// collection exists when Articles wraps it.
        /// </summary>
        private ObservableCollection<IPackageAssign> InnerArticles { get; } = new ObservableCollection<IPackageAssign>();

        /// <summary>
        /// Key and position id are built as in Package; each element of the record becomes one
        /// assigned article.
        /// </summary>
        public PackageDetail(PackageV1 source)
            : this(1, source.Id, $"#{source.Id}", source.Description, 0, source.Length, source.Width, source.Height, source.Weight,
                source.Elements?.Select(e => new PackageAssign(new ArticleProductInfo(e))))
        {
        }

        /// <summary>
        /// Key and position id come from the record as in Package's version 2 constructor, but no
        /// mark texts are set here.
        /// </summary>
        public PackageDetail(PackageV2 source)
            : this(2, source.Id, source.Key, source.Description, source.LagerplatzId, source.Length, source.Width, source.Height, source.Weight,
                source.Elements?.Select(e => new PackageAssign(new ArticleProductInfo(e))))
        {
        }

        public PackageDetail(PackageV3 source)
            : this(3, source.Id, source.Key, source.Description, source.LagerplatzId, source.Length, source.Width, source.Height, source.Weight,
                source.Elements?.Select(e => new PackageAssign(new ArticleProductInfo(e))))
        {
        }

        public PackageDetail(PackageV4 source)
            : this(4, source.Id, source.Key, source.Description, source.LagerplatzId, source.Length, source.Width, source.Height, source.Weight,
                source.Elements?.Select(e => new PackageAssign(new ArticleProductInfo(e))))
        {
        }

        public PackageDetail(PackageV5 source)
            : this(5, source.Id, source.Key, source.Description, source.LagerplatzId, source.Length, source.Width, source.Height, source.Weight,
                source.Elements?.Select(e => new PackageAssign(new ArticleProductInfo(e))))
        {
        }

        /// <summary>
        /// A record with null Elements yields an empty Articles collection, not a null one.
        /// </summary>
        private PackageDetail(int version, int id, string key, string description, int storePositionId, double length, double width, double height, double weight,
            System.Collections.Generic.IEnumerable<PackageAssign> packageAssigns)
            : base(version, id, key, description, storePositionId, length, width, height, weight)
        {
            if (packageAssigns != null)
            {
                // Enumerating here runs the Select from the calling constructor, creating each
                // article object once.
                foreach (var packageAssign in packageAssigns)
                {
                    this.InnerArticles.Add(packageAssign);
                }
            }

            // The wrapper is a live view of InnerArticles that cannot add or remove items.
            Articles = new ReadOnlyObservableCollection<IPackageAssign>(InnerArticles);
        }

        public ReadOnlyObservableCollection<IPackageAssign> Articles { get; }
    }
}
