using BRATEDOR.Stockyard.Common.Data;
using BRATEDOR.Stockyard.Common.Enum;
using BRATEDOR.BELRAVEL.Common.Client.Properties;
using System;
using System.Collections.Generic;

namespace BRATEDOR.BELRAVEL.Common.Client.Data
{
    /// <summary>
    /// A pass-through filter for the store or position a list is opened for: it keeps every
    /// article and offers no sub-filters or navigation.
    /// </summary>
    public class ArticleListFilter : IArticleListFilter
    {
        public ArticleListFilter(
            ArticleListViewType viewType,
            IStore store,
            IStorePosition storePosition)
        {
            ViewType = viewType;
            Store = store;
            StorePosition = storePosition;
        }

        private IStore Store { get; }
        private IStorePosition StorePosition { get; }

        public ArticleListViewType ViewType { get; }

        public string Title => Resources.FilterAll;

        /// <summary>
        /// Never set, so it is always false, as are CanSelectPrev and CanSelectNext.
        /// </summary>
        public bool IsSelected { get; }

        /// <summary>
        /// The position's description, or the store's when the list covers a whole store; a list
        /// opened for a position belongs to that position's store.
        /// </summary>
        public string StorePositionTitle => StorePosition?.Description ?? Store?.Description;
        public int StoreId => Store?.Id ?? StorePosition?.StoreId ?? 0;
        public int? StorePositionId => StorePosition?.Id;

        public bool IsInFilter(IArticleInfo articleInfo) => true;

        public bool CanSelectPrev { get; }
        public bool CanSelectNext { get; }

        public IArticleListFilter CreatePrev() => null;
        public IArticleListFilter CreateNext() => null;

        public IEnumerable<IArticleListFilter> GetFilterList()
        {
            return Array.Empty<IArticleListFilter>();
        }

        public void SaveAsSelected()
        {
        }
    }
}
