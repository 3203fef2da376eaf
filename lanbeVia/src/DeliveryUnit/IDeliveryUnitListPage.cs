/*
 * Delivery unit list page contract: navigation, its list view type, and a way to reset scan input.
 */
using lanbeVia.Common;
using BRATEDOR.Stockyard.Common.Enum;

namespace lanbeVia.DeliveryUnit
{
    public interface IDeliveryUnitListPage : ISessionViewModelPage
    {
        DeliveryUnitListViewType Type { get; }
        void ResetScanInput();
    }
}
