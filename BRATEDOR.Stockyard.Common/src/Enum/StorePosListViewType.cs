/*
 * Store position list views, including quality check, store-in and position search.
 */
using System;

namespace BRATEDOR.Stockyard.Common.Enum
{
    public enum StorePosListViewType
    {
        View,
        ArticleQualityCheck,
        StoreIn,
        PositionSearch
    }
}
