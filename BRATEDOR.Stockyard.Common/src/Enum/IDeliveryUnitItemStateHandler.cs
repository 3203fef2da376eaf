/*
 * State handler for delivery unit items that also says whether a value counts as checked.
 */
using System;

namespace BRATEDOR.Stockyard.Common.Enum
{
    public interface IDeliveryUnitItemStateHandler : IEnumValueHandler
    {
        bool IsChecked(int value);
    }
}
