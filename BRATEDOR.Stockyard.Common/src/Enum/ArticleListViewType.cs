/*
 * Article list views: quality check and store-in.
 */
using System;

namespace BRATEDOR.Stockyard.Common.Enum
{
    public enum ArticleListViewType
    {
        QualityCheck,
        StoreIn
    }
}
