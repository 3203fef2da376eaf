/*
 * Position pairing that also exposes the article typed as product info.
 */
namespace BRATEDOR.Stockyard.Common.Data
{
    public interface IArticleProductInfoPosition : IArticleInfoPosition
    {
        IArticleProductInfo ArticleProductInfo { get; }
    }
}
