/*
 * Position pairing that also exposes the article typed as material info.
 */
namespace BRATEDOR.Stockyard.Common.Data
{
    public interface IArticleMaterialInfoPosition : IArticleInfoPosition
    {
        IArticleMaterialInfo ArticleMaterialInfo { get; }
    }
}
