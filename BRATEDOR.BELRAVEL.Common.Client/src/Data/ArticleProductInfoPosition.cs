using BRATEDOR.Stockyard.Common.Data;

using BRATEDOR.BELRAVEL.ServiceContract.Data;

namespace BRATEDOR.BELRAVEL.Common.Client.Data
{
    /// <summary>
    /// Pairs an article with the store position it sits on.
    /// </summary>
    public class ArticleProductInfoPosition : IArticleProductInfoPosition
    {
        /// <summary>
        /// The position is resolved by the caller from StorePosition_Id; it may be null.
        /// </summary>
        public ArticleProductInfoPosition(ArticlePositionV1 source, IStorePosition storePosition)
            : this(
                  new ArticleProductInfo(source.Article),
                  storePosition)
        {
        }

        protected ArticleProductInfoPosition(ArticleProductInfo articleProductInfo, IStorePosition storePosition)
        {
            ArticleProductInfo = articleProductInfo;
            StorePosition = storePosition;
        }

        public IArticleInfo ArticleInfo => ArticleProductInfo;

        IArticleProductInfo IArticleProductInfoPosition.ArticleProductInfo => ArticleProductInfo;

        public ArticleProductInfo ArticleProductInfo { get; }

        public IStorePosition StorePosition { get; }
    }
}
