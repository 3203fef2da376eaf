/*
 * Filter over the article list for one view type, tied to a store id and an optional store
 * position id. It can step to a previous or next filter and lists the filters available.
 */
using System.Collections.Generic;

using BRATEDOR.Stockyard.Common.Enum;

namespace BRATEDOR.Stockyard.Common.Data
{
    public interface IArticleListFilter
    {
        ArticleListViewType ViewType { get; }
        string Title { get; }
        bool IsSelected { get; }

        string StorePositionTitle { get; }
        int StoreId { get; }
        int? StorePositionId { get; }

        /// <summary>
        /// Tests one article against this filter and returns whether it belongs in the list.
        /// </summary>
        bool IsInFilter(IArticleInfo articleInfo);

        bool CanSelectPrev { get; }
        bool CanSelectNext { get; }

        IArticleListFilter CreatePrev();
        IArticleListFilter CreateNext();

        IEnumerable<IArticleListFilter> GetFilterList();
        void SaveAsSelected();
    }
}
