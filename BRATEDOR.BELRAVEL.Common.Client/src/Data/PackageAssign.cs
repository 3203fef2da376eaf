/*
 * Wraps an ArticleAssignV1 record as an immutable IPackageAssign that holds article information
 * and the assigned amount. The public constructor fixes the version at 1, wraps the record's
 * article in an ArticleProductInfo, and chains to a general public constructor. That constructor
 * can also be called directly with any existing IArticleInfo.
 */
using System;

using BRATEDOR.Stockyard.Common.Data;

using BRATEDOR.BELRAVEL.ServiceContract.Data;

namespace BRATEDOR.BELRAVEL.Common.Client.Data
{
    public class PackageAssign : IPackageAssign, IVersionedData
    {
        #region Constructor --------------------------------------

        /// <summary>
        /// Each assignment gets its own new ArticleProductInfo, even when several records name the
        /// same article.
        /// </summary>
        public PackageAssign(ArticleAssignV1 source)
            : this(
                  1,
                  new ArticleProductInfo(source.Article),
                  source.Amount, source.AvailableAmount,
                  source.IsSingleArticle, source.IsCarrierArticle, source.IsMainArticle)
        {
        }

        public PackageAssign(int version, IArticleInfo article, double amount,
                             double availableAmount, bool isSingleArticle,
                             bool isCarrierArticle, bool isMainArticle)
        {
            this.Version = version;
            this.Article = article;
            this.Amount = amount;
        }

        #endregion -----------------------------------------------

        #region IPackageAssign Members ---------------------------

        /// <summary>
        /// Exposed only through the explicit IVersionedData member below.
        /// </summary>
        private int Version { get; }

        int IVersionedData.Version => this.Version;

        public IArticleInfo Article { get; }

        public double Amount { get; }

        public string AmountUnit {  get; }

        #endregion -------------------------------
    }
}
