/*
 * Article list page contract: navigation, its list view type, and a way to reset scan input.
 */
using lanbeVia.Common;
using BRATEDOR.Stockyard.Common.Enum;

namespace lanbeVia.Article
{
    public interface IArticleListPage : ISessionViewModelPage
    {
        ArticleListViewType Type { get; }
        void ResetScanInput();
    }
}
