/*
 * Wraps one article as a package assignment; only the article is set, and Amount and AmountUnit
 * keep their defaults.
 */
using BRATEDOR.Stockyard.Common.Data;

namespace BRATEDOR.PPS.Common.Client.Data
{

    public class PackageAssign : IPackageAssign
    {
        public PackageAssign(ArticleProductInfo article)
        {
            Article = article;
        }

        public IArticleInfo Article { get;  }
        public double Amount { get; }
        public string AmountUnit { get; }
    }
}
