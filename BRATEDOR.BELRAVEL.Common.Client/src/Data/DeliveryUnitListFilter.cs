using System;
using System.Collections.Generic;
using System.Linq;

using BRATEDOR.Common.Globalization.Date;

using BRATEDOR.Stockyard.Common.Data;
using BRATEDOR.Stockyard.Common.Enum;

using BRATEDOR.BELRAVEL.Common.Client.Properties;
using BRATEDOR.BELRAVEL.Common.Client.Settings;

namespace BRATEDOR.BELRAVEL.Common.Client.Data
{
    /// <summary>
    /// Delivery unit list filter built from the BELRAVEL settings of a list (BELRAVELSettings):
    /// ByState offers the choice between the states ticked in the settings ("Filter") and all
    /// delivery units ("All"); DeliveryDate pages day by day through the loading time. A list
    /// without settings shows every delivery unit.
    /// </summary>
    public class DeliveryUnitListFilter : IDeliveryUnitListFilter, IVersionedData
    {
        #region Constructor ---------------------------------------

        /// <summary>
        /// With ByState the filter follows the stored IsFiltered choice; with DeliveryDate it
        /// starts at today.
        /// </summary>
        public DeliveryUnitListFilter(DeliveryUnitListViewType viewType, DeliveryUnitListValues values)
            : this(1, viewType, values, values?.IsFiltered ?? false, DateTime.Today)
        {
        }

        private DeliveryUnitListFilter(int version, DeliveryUnitListViewType viewType, DeliveryUnitListValues values,
                                       bool isFiltered, DateTime loadingDate)
        {
            Version = version;
            ViewType = viewType;
            Values = values;
            IsFiltered = isFiltered;
            LoadingDate = loadingDate.Date;
        }

        #endregion ------------------------------------------------

        private int Version { get; }

        int IVersionedData.Version => Version;

        private DeliveryUnitListValues Values { get; }

        private bool IsByState => Values?.Type == DeliveryUnitList.FilterType.ByState;
        private bool IsByDeliveryDate => Values?.Type == DeliveryUnitList.FilterType.DeliveryDate;

        /// <summary>
        /// Only used with ByState: true limits the list to the states and action states of the
        /// settings.
        /// </summary>
        private bool IsFiltered { get; }

        /// <summary>
        /// Only used with DeliveryDate: the day shown.
        /// </summary>
        private DateTime LoadingDate { get; }

        #region Server filter values -------------------------------

        /// <summary>
        /// The loading time bounds cover the whole day of LoadingDate; null unless DeliveryDate.
        /// </summary>
        public DateTime? MinLoadingTime => IsByDeliveryDate ? LoadingDate : (DateTime?)null;
        public DateTime? MaxLoadingTime => IsByDeliveryDate ? LoadingDate.AddDays(1).AddTicks(-1) : (DateTime?)null;

        /// <summary>
        /// The action state range and the state list of the settings; null unless ByState and
        /// filtered.
        /// </summary>
        public ushort? MinActionState => IsByState && IsFiltered ? Values.MinActionState : (ushort?)null;
        public ushort? MaxActionState => IsByState && IsFiltered ? Values.MaxActionState : (ushort?)null;
        public ushort[] StateList => IsByState && IsFiltered ? Values.StateList : null;

        #endregion ------------------------------------------------

        #region IDeliveryUnitListFilter Members --------------------

        public DeliveryUnitListViewType ViewType { get; }

        public string Title
        {
            get
            {
                if (IsByDeliveryDate)
                    return DateTimeUITool.FormatDayName(LoadingDate, false);

                return IsByState && IsFiltered ? Resources.Filter : Resources.FilterAll;
            }
        }

        /// <summary>
        /// Of the two ByState choices, the one stored in the settings is selected.
        /// </summary>
        public bool IsSelected => IsByState && (Values.IsFiltered == IsFiltered);

        /// <summary>
        /// The same rules as the server filter, so delivery units changed by notifications leave
        /// or join the list as a reload would.
        /// </summary>
        public bool IsInFilter(IDeliveryUnit deliveryUnit)
        {
            if (IsByDeliveryDate)
                return deliveryUnit.DeliveryDate?.Date == LoadingDate;

            if (IsByState && IsFiltered)
            {
                return StateList.Contains((ushort)deliveryUnit.State.OriginalValue) &&
                       (deliveryUnit.ActionState.OriginalValue >= MinActionState.Value) &&
                       (deliveryUnit.ActionState.OriginalValue <= MaxActionState.Value);
            }

            return true;
        }

        public bool CanSelectPrev => IsByDeliveryDate;
        public bool CanSelectNext => IsByDeliveryDate;

        public IDeliveryUnitListFilter CreatePrev()
            => new DeliveryUnitListFilter(Version, ViewType, Values, IsFiltered, LoadingDate.AddDays(-1));

        public IDeliveryUnitListFilter CreateNext()
            => new DeliveryUnitListFilter(Version, ViewType, Values, IsFiltered, LoadingDate.AddDays(1));

        /// <summary>
        /// ByState offers "Filter" and "All"; the other types have no list.
        /// </summary>
        public IEnumerable<IDeliveryUnitListFilter> GetFilterList()
        {
            if (!IsByState)
                return Array.Empty<IDeliveryUnitListFilter>();

            return new[]
            {
                new DeliveryUnitListFilter(Version, ViewType, Values, true, LoadingDate),
                new DeliveryUnitListFilter(Version, ViewType, Values, false, LoadingDate)
            };
        }

        /// <summary>
        /// Stores the ByState choice in the settings, so the list opens with it next time.
        /// </summary>
        public void SaveAsSelected()
        {
            if (IsByState)
                Values.IsFiltered = IsFiltered;
        }

        #endregion ------------------------------------------------
    }
}
