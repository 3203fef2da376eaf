/*
 * Store position list page contract: navigation and its list view type.
 */
using lanbeVia.Common;
using BRATEDOR.Stockyard.Common.Enum;

namespace lanbeVia.StorePosition
{
    public interface IStorePosListPage : ISessionViewModelPage
    {
        StorePosListViewType Type { get; }
    }
}
