/*
 * Describes the filter a delivery unit list is shown with and how the user steps between filters.
 * A filter either selects units by delivery date, stepping one day forward or back, or, for the
 * Freeslot client, cycles through a fixed queue of status filters chosen by service version. Queue
 * entries are shared instances: stepping returns an entry of the queue itself and gives it the
 * same list, so changes to a returned filter stay in the queue. The version only picks the queue
 * and is exposed through IVersionedData.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BRATEDOR.PPS.Common.Client.Properties;
using BRATEDOR.PPS.ServiceContract.Enum;
using BRATEDOR.Stockyard.Common.Data;
using BRATEDOR.Stockyard.Common.Enum;
using BRATEDOR.Common.Globalization.Date;

namespace BRATEDOR.PPS.Common.Client.Data
{
    public class DeliveryUnitListFilter : IDeliveryUnitListFilter, IVersionedData
    {
        #region Public Methods 
        /// <summary>
        /// Null for date filters. For Freeslot filters it holds the cycle order that CreateNext and
        /// CreatePrev walk.
        /// </summary>
        public List<DeliveryUnitListFilter> FilterQueue;

        /// <summary>
        /// One factory per service version; they differ only in the version passed to the
        /// constructor.
        /// </summary>
        public static DeliveryUnitListFilter GetFilterV1(DeliveryUnitListViewType viewType, PpsClient activeClient) => new DeliveryUnitListFilter(1, viewType, activeClient);
        public static DeliveryUnitListFilter GetFilterV2(DeliveryUnitListViewType viewType, PpsClient activeClient) => new DeliveryUnitListFilter(2, viewType, activeClient);
        public static DeliveryUnitListFilter GetFilterV3(DeliveryUnitListViewType viewType, PpsClient activeClient) => new DeliveryUnitListFilter(3, viewType, activeClient);
        public static DeliveryUnitListFilter GetFilterV4(DeliveryUnitListViewType viewType, PpsClient activeClient) => new DeliveryUnitListFilter(4, viewType, activeClient);
        public static DeliveryUnitListFilter GetFilterV5(DeliveryUnitListViewType viewType, PpsClient activeClient) => new DeliveryUnitListFilter(5, viewType, activeClient);
        #endregion

        #region Constructor
        public int Version { get; }

        public DeliveryUnitListFilter(int version, DeliveryUnitListViewType viewType, PpsClient activeClient)
        {
            Version = version;
            ViewType = viewType;
            // Versions 1 to 3 cycle between open and loaded deliveries, while versions 4 and 5
            // split open deliveries into hollowcore and wetcast. Unknown versions and non-Freeslot
            // clients fall back to today's delivery date.
            switch (version)
            {
                case 1:
                case 2:
                case 3:
                    if (activeClient == PpsClient.Freeslot)
                    {
                        this.FilterQueue = new List<DeliveryUnitListFilter>
                        {
                            new DeliveryUnitListFilter(Type.OpenDeliveries, viewType),
                            new DeliveryUnitListFilter(Type.LoadedDeliveries, viewType)
                        };
                    }
                    else
                    {
                        FilterType = DeliveryUnitListFilter.Type.DeliveryDate;
                        this.LoadingTime = DateTime.Today;
                    }
                    break;
                case 4:
                case 5:
                    if (activeClient == PpsClient.Freeslot)
                    {
                        this.FilterQueue = new List<DeliveryUnitListFilter>
                        {
                            new DeliveryUnitListFilter(Type.OpenHollowcoreDeliveries, viewType),
                            new DeliveryUnitListFilter(Type.OpenWetcastDeliveries, viewType),
                            new DeliveryUnitListFilter(Type.LoadedDeliveries, viewType)
                        };
                    }
                    else
                    {
                        FilterType = DeliveryUnitListFilter.Type.DeliveryDate;
                        this.LoadingTime = DateTime.Today;
                    }
                    break;
                default:
                    FilterType = DeliveryUnitListFilter.Type.DeliveryDate;
                    this.LoadingTime = DateTime.Today;
                    break;
            }

            // Takes the type of the queue's first entry. Without a queue, default(Type) is
            // DeliveryDate, which matches the value set above, and LoadingTime stays today.
            FilterType = FilterQueue?.FirstOrDefault()?.FilterType ?? default(Type);
        }

        public DeliveryUnitListFilter(Type filterType, DeliveryUnitListViewType viewType, DateTime loadingTime)
            : this(filterType, viewType)
        {
            LoadingTime = loadingTime;
        }

        /// <summary>
        /// LoadingTime keeps DateTime's default (MinValue) unless the three-argument constructor
        /// sets it.
        /// </summary>
        public DeliveryUnitListFilter(Type filterType, DeliveryUnitListViewType viewType)
        {
            ViewType = viewType;
            FilterType = filterType;
        }
        #endregion Constructor

        #region IDeliveryUnitListFilter Members

        public Type FilterType { get; set; }
        public DateTime LoadingTime { get; set; }

        public DeliveryUnitListViewType ViewType { get; }

        /// <summary>
        /// Status filters show a resource text, and a date filter shows the day name of
        /// LoadingTime.
        /// </summary>
        public string Title
        {
            get
            {
                switch (FilterType)
                {
                    case Type.OpenDeliveries:
                        return Resources.DeliveryUnitFilterOpenDeliveries;
                    case Type.LoadedDeliveries:
                        return Resources.DeliveryUnitFilterLoadedDeliveries;
                    case Type.OpenHollowcoreDeliveries:
                        return Resources.DeliveryUnitFilterOpenHollowcoreDeliveries;
                    case Type.OpenWetcastDeliveries:
                        return Resources.DeliveryUnitFilterOpenWetcastDeliveries;
                    default:
                        return DateTimeUITool.FormatDayName(LoadingTime, false);
                }
            }
        }

        public bool IsSelected => false;

        public bool CanSelectPrev => true;
        public bool CanSelectNext => true;

        /// <summary>
        /// Without a queue, returns a new date filter one day later. With a queue, moves to the
        /// entry after the one with the current FilterType and wraps to the first. In a three-entry
        /// queue, index 2 leads to index 0, and a type not found (index -1) also gives index 0.
        /// </summary>
        public IDeliveryUnitListFilter CreateNext()
        {
            if (this.FilterQueue == null)
            {
                return new DeliveryUnitListFilter(FilterType, ViewType, LoadingTime.AddDays(1));
            }

            var index = this.FilterQueue.FindIndex(e => e.FilterType == this.FilterType);
            DeliveryUnitListFilter result;
            if (index + 1 < this.FilterQueue.Count)
            {
                result = this.FilterQueue[index + 1];
            }
            else
            {
                result = this.FilterQueue[0];
            }

            result.FilterQueue = this.FilterQueue;
            // Only a date entry advances its own stored date; the status entries built by the
            // version constructor skip this.
            if (result.FilterType == Type.DeliveryDate)
            {
                result.LoadingTime = result.LoadingTime.AddDays(1);
            }

            return result;
        }

        /// <summary>
        /// Mirrors CreateNext: index 0 or a type not found (-1) wraps to the last entry. Unlike
        /// CreateNext, a date entry taken from the queue keeps its date.
        /// </summary>
        public IDeliveryUnitListFilter CreatePrev()
        {
            if (this.FilterQueue == null)
            {
                return new DeliveryUnitListFilter(FilterType, ViewType, LoadingTime.AddDays(-1));
            }

            var index = this.FilterQueue.FindIndex(e => e.FilterType == this.FilterType);
            DeliveryUnitListFilter result;
            if (index - 1 > -1)
            {
                result = this.FilterQueue[index - 1];
            }
            else
            {
                result = this.FilterQueue.Last();
            }

            result.FilterQueue = this.FilterQueue;

            return result;
        }

        /// <summary>
        /// A date filter needs a delivery date, so a unit whose DeliveryDate is null is never in
        /// it. Status filters accept every unit here.
        /// </summary>
        public bool IsInFilter(IDeliveryUnit deliveryUnit)
        {
            if (FilterType == Type.DeliveryDate)
            {
                return deliveryUnit.DeliveryDate?.Date == LoadingTime.Date; // Must have the same date but time can be different

            }
            else
            {
                return true;
            }
        }

        public IEnumerable<IDeliveryUnitListFilter> GetFilterList()
        {
            return null;
        }

        public void SaveAsSelected()
        {
        }

        /// <summary>
        /// DeliveryDate = 0 is also default(Type), which the version constructor relies on when
        /// there is no queue.
        /// </summary>
        public enum Type
        {
            DeliveryDate = 0,
            OpenDeliveries = 1,
            LoadedDeliveries = 2,
            OpenHollowcoreDeliveries = 3,
            OpenWetcastDeliveries = 4
        }

        #endregion IDeliveryUnitListFilter Members
    }
}
