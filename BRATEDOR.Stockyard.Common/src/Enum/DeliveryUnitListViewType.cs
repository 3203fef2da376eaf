/*
 * Delivery unit list views: check, view and transports.
 */
using System;

namespace BRATEDOR.Stockyard.Common.Enum
{
    public enum DeliveryUnitListViewType
    {
        Check,
        View,
        Transports
    }
}
