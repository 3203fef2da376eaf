/*
 * Extends Package with the list of article assignments that comes with a PackageV1. The public
 * constructor maps each ArticleAssignV1 to a PackageAssign and chains, with version 1, to a
 * protected constructor. The protected constructor hands the package fields to the Package base,
 * then copies the assignments into a private ObservableCollection. Consumers see that collection
 * only through a read-only wrapper, so they cannot change it, but they still receive its change
 * notifications.
 */
using System.Linq;
using System.Collections.Generic;
using System.Collections.ObjectModel;

using BRATEDOR.Stockyard.Common.Data;

using BRATEDOR.BELRAVEL.ServiceContract.Data;

namespace BRATEDOR.BELRAVEL.Common.Client.Data
{
    public class PackageDetail : Package, IPackageDetail
    {
        #region Fields --------------------------------------------

        /// <summary>
        /// Backing list for Articles; only code in this class can add to or remove from it.
        /// </summary>
        private ObservableCollection<IPackageAssign> InnerArticles { get; } =
            new ObservableCollection<IPackageAssign>();

        #endregion --------------------------------------------

        #region Constructor ---------------------------------------

        /// <summary>
        /// Select is lazy, so each PackageAssign is created only when the protected constructor's
        /// loop enumerates the sequence, once. A null articles throws at the Select call.
        /// </summary>
        public PackageDetail(PackageV1 source, IEnumerable<ArticleAssignV1> articles)
            : this(
                  1,
                  source.PackageId, source.Description,
                  source.Length, source.Width, source.Height, source.Weight,
                  source.RealLength, source.RealWidth, source.RealHeight, source.RealWeight,
                  source.State.UnderlyingValue,
                  source.ElectronicId,
                  articles.Select(a => new PackageAssign(a))
                 )
        {
        }

        protected PackageDetail(int version, uint packageId, string description,
                                double length, double width, double height, double weight,
                                double realLength, double realWidth, double realHeight, double realWeight,
                                ushort state,
                                string electronicId,
                                IEnumerable<PackageAssign> packageAssigns)
            : base(
                  version,
                  packageId, description,
                  length, width, height, weight,
                  realLength, realWidth, realHeight, realWeight,
                  state,
                  electronicId)
        {
            // The base constructor has already chosen dimensions and weight before this runs.
            // Assignments keep their source order, and an empty sequence leaves Articles empty.
            foreach (var pa in packageAssigns)
            {
                this.InnerArticles.Add(pa);
            }

            // The wrapper views the inner collection instead of copying it, so later changes to
            // InnerArticles would show through Articles.
            var articles = new ReadOnlyObservableCollection<IPackageAssign>(this.InnerArticles);

            this.Articles = articles;
        }

        #endregion -----------------------------------------------

        #region IPackageDetail Members ---------------------------

        public ReadOnlyObservableCollection<IPackageAssign> Articles { get; }

        #endregion -----------------------------------------------
    }
}
