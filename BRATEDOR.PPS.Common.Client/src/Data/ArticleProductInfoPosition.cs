/*
 * Pairs an ArticleProductInfo, built from a V2 to V5 element, with the store position it belongs
 * to. The element constructors build the info and funnel into the protected constructor, so one
 * instance backs the class property, the interface property and ArticleInfo.
 */
using BRATEDOR.PPS.ServiceContract.Data;
using BRATEDOR.Stockyard.Common.Data;

namespace BRATEDOR.PPS.Common.Client.Data
{
	public class ArticleProductInfoPosition : IArticleProductInfoPosition
    {
		public ArticleProductInfoPosition(ElementV2 source, IStorePosition storePosition)
            : this(
                new ArticleProductInfo(source), 
                storePosition)
        {
            
        }

        public ArticleProductInfoPosition(ElementV3 source, IStorePosition storePosition)
            : this(
                new ArticleProductInfo(source),
                storePosition)
        {

        }

        public ArticleProductInfoPosition(ElementV4 source, IStorePosition storePosition)
            : this(
                new ArticleProductInfo(source),
                storePosition)
        {

        }

        public ArticleProductInfoPosition(ElementV5 source, IStorePosition storePosition)
            : this(
                new ArticleProductInfo(source),
                storePosition)
        {

        }

        /// <summary>
        /// Protected so derived types can pass an already built info. Neither argument is checked
        /// for null.
        /// </summary>
        protected ArticleProductInfoPosition(ArticleProductInfo articleProductInfo, IStorePosition storePosition)
	    {
	        ArticleProductInfo = articleProductInfo;
	        StorePosition = storePosition;
	    }

	    public IArticleInfo ArticleInfo => ArticleProductInfo;

	    IArticleProductInfo IArticleProductInfoPosition.ArticleProductInfo => ArticleProductInfo;

		public ArticleProductInfo ArticleProductInfo {get; }

		public IStorePosition StorePosition { get; }
    }
}
