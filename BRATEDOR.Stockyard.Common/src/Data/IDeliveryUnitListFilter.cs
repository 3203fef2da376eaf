/*
 * Filter over the delivery unit list for one view type, with a per-unit membership test. It can
 * step to a previous or next filter, lists the filters available and stores itself as the selected
 * one.
 */
using System.Collections.Generic;

using BRATEDOR.Stockyard.Common.Enum;

namespace BRATEDOR.Stockyard.Common.Data
{
    public interface IDeliveryUnitListFilter
    {
        DeliveryUnitListViewType ViewType { get; }
        string Title { get; }
        bool IsSelected { get; }

        bool IsInFilter(IDeliveryUnit deliveryUnit);

        bool CanSelectPrev { get; }
        bool CanSelectNext { get; }

        IDeliveryUnitListFilter CreatePrev();
        IDeliveryUnitListFilter CreateNext();

        IEnumerable<IDeliveryUnitListFilter> GetFilterList();
        void SaveAsSelected();
    }
}
