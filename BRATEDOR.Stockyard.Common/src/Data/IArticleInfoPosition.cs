/*
 * Pairs an article with a store position as one read-only value.
 */
namespace BRATEDOR.Stockyard.Common.Data
{
    public interface IArticleInfoPosition
    {
        IArticleInfo ArticleInfo { get; }
        IStorePosition StorePosition { get; }
    }
}
