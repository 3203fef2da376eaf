/*
 * A placeholder article-list filter: it lets every article through, never reports itself selected,
 * cannot step to a previous or next filter and offers no sub-filters.
 */
using BRATEDOR.Stockyard.Common.Data;
using BRATEDOR.Stockyard.Common.Enum;
using System;
using System.Collections.Generic;

namespace BRATEDOR.PPS.Common.Client.Data
{
    public class ArticleListFilter : ArticleListFilterBase
    {
        public override string Title { get; } = "#filter pps#";

        public ArticleListFilter(
            ArticleListViewType viewType,
            IStore store,
            IStorePosition storePosition) : base(viewType, store, storePosition) { }

        /// <summary>
        /// Getter-only with no initializer, so these three read false.
        /// </summary>
        public override bool IsSelected { get; }
        public override bool IsInFilter(IArticleInfo articleInfo) => true;
        public override bool CanSelectPrev { get; }
        public override bool CanSelectNext { get; }

        public override IEnumerable<IArticleListFilter> GetFilterList()
        {
            return Array.Empty<IArticleListFilter>();
        }
    }
}
