using System.Collections.ObjectModel;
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
    /// <summary>
    /// Package extended with its assigned articles, exposed through a read-only view.
    /// </summary>
    public class PackageDetail : Package, IPackageDetail
    {
        private ObservableCollection<IPackageAssign> InnerArticles { get; } = new ObservableCollection<IPackageAssign>();

        private PackageDetail(int version, int id, string key, string description, int storePositionId, double length, double width, double height, double weight,
            System.Collections.Generic.IEnumerable<PackageAssign> packageAssigns)
            : base(version, id, key, description, storePositionId, length, width, height, weight)
        {
            // A null assign list gives an empty article collection rather than a null one.
            if (packageAssigns != null)
            {
                foreach (var packageAssign in packageAssigns)
                {
                    this.InnerArticles.Add(packageAssign);
                }
            }

            // The read-only wrapper follows InnerArticles, so it reflects anything added to the
            // inner collection later.
            Articles = new ReadOnlyObservableCollection<IPackageAssign>(InnerArticles);
        }

        public ReadOnlyObservableCollection<IPackageAssign> Articles { get; }
    }
}
