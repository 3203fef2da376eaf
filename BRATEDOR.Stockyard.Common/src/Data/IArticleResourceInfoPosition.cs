/*
 * Position pairing that also exposes the article typed as resource info.
 */
namespace BRATEDOR.Stockyard.Common.Data
{
    public interface IArticleResourceInfoPosition : IArticleInfoPosition
    {
        IArticleResourceInfo ArticleResourceInfo { get; }
    }
}
