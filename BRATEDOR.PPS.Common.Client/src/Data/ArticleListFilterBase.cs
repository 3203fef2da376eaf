using BRATEDOR.Stockyard.Common.Data;
using BRATEDOR.Stockyard.Common.Enum;
using System.Collections.Generic;

namespace BRATEDOR.PPS.Common.Client.Data
{
    /// <summary>
    /// Holds the view type and the store or store position an article list is opened for; a list
    /// opened for a position belongs to that position's store.
    /// </summary>
    public abstract class ArticleListFilterBase : IArticleListFilter
    {
        protected ArticleListFilterBase(
            ArticleListViewType viewType,
            IStore store,
            IStorePosition storePosition)
        {
            ViewType = viewType;
            Store = store;
            StorePosition = storePosition;
        }

        protected IStore Store { get; }
        protected IStorePosition StorePosition { get; }

        public ArticleListViewType ViewType { get; }
        public abstract string Title { get; }
        public abstract bool IsSelected { get; }

        /// <summary>
        /// The position's description, or the store's when the list covers a whole store.
        /// </summary>
        public string StorePositionTitle => StorePosition?.Description ?? Store?.Description;
        public int StoreId => Store?.Id ?? StorePosition?.StoreId ?? 0;
        public int? StorePositionId => StorePosition?.Id;

        public abstract bool IsInFilter(IArticleInfo articleInfo);

        public abstract bool CanSelectPrev { get; }
        public abstract bool CanSelectNext { get; }

        /// <summary>
        /// Null, as long as CanSelectPrev and CanSelectNext are false.
        /// </summary>
        public virtual IArticleListFilter CreatePrev() => null;
        public virtual IArticleListFilter CreateNext() => null;

        public abstract IEnumerable<IArticleListFilter> GetFilterList();

        public virtual void SaveAsSelected()
        {
        }
    }
}
