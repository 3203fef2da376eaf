/*
 * Shows two delivery-unit list settings on a bindable settings page: one for checking and one for
 * transport. Each list has a filter type and a set of checkable states. The constructor builds the
 * state items from the current BELRAVELSettings values and gives each item a callback that
 * rewrites the stored StateList whenever an item changes. The filter-type setters write straight
 * to the settings. ResourceCultureChanged re-raises the title notifications and forwards the
 * change to every state item, so bound labels reread the localized text.
 */
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Collections.Generic;

namespace BRATEDOR.BELRAVEL.Common.Client.Settings
{
	public class BELRAVELSettingsViewModel : INotifyPropertyChanged
    {
        #region public
        /// <summary>
        /// The filter types offered for the check list; the transport array below holds the same
        /// two values.
        /// </summary>
        public DeliveryUnitList.FilterType[] DUListForCheckFilterTypes { get; } = new DeliveryUnitList.FilterType[] {
            DeliveryUnitList.FilterType.ByState,
            DeliveryUnitList.FilterType.DeliveryDate };
        public DeliveryUnitList.FilterType[] DUListForTransportFilterTypes { get; } = new DeliveryUnitList.FilterType[] {
            DeliveryUnitList.FilterType.ByState,
            DeliveryUnitList.FilterType.DeliveryDate };
        #endregion public

        public BELRAVELSettingsViewModel()
        {
            // The callbacks read DUListForCheckStateList and DUListForTransportStateList, which
            // stay null until these assignments finish.
            DUListForCheckStateList = FillDUStateCheckableItems(BELRAVELSettings.DUListForCheck, DUListForCheckStateListChanged);
            DUListForTransportStateList = FillDUStateCheckableItems(BELRAVELSettings.DUListForTransport, DUListForTransportStateListChanged);
        }

        /// <summary>
        /// Builds one item per enum value in the order Enum.GetValues returns. An item starts
        /// checked when settings.StateList contains its value; for example, a StateList of {1, 3}
        /// checks only the items whose state casts to 1 or 3. StateList must not be null, or
        /// Contains throws.
        /// </summary>
        private DUStateCheckableItem[] FillDUStateCheckableItems(DeliveryUnitList settings, System.Action isCheckedChangedCallback)
        {
			List<DUStateCheckableItem> res = new List<DUStateCheckableItem>();
			ushort[] settingsStateList = settings.StateList;
            foreach (ServiceContract.Enum.DeliveryUnitStateV1 state in System.Enum.GetValues(typeof(ServiceContract.Enum.DeliveryUnitStateV1)))
            {
                // Deleted is never offered, so saving from these items drops it from the stored
                // StateList even if it was there.
                if (state != ServiceContract.Enum.DeliveryUnitStateV1.Deleted)
                {
					res.Add(new DUStateCheckableItem((ushort)state, settingsStateList.Contains((ushort)state), isCheckedChangedCallback));
				}
            }
			return res.ToArray();
		}

        /// <summary>
        /// Raises a notification for every localized title, including both filter-type titles,
        /// which share one resource string.
        /// </summary>
        public void ResourceCultureChanged()
        {
            NotifyPropertyChanged(nameof(PageTitle));
            NotifyPropertyChanged(nameof(SettingsSectionDUListForCheckTitle));
            NotifyPropertyChanged(nameof(SettingsDUListForCheckFilterTypeTitle));
            foreach (DUStateCheckableItem i in DUListForCheckStateList)
            {
                i.ResourceCultureChanged();
            }

            NotifyPropertyChanged(nameof(SettingsSectionDUListForTransportTitle));
            NotifyPropertyChanged(nameof(SettingsDUListForTransportFilterTypeTitle));
            foreach (DUStateCheckableItem i in DUListForTransportStateList)
            {
                i.ResourceCultureChanged();
            }
        }

		#region DUListForCheck
		public string PageTitle => Client.Properties.Resources.SettingsPageTitle;

		public string SettingsSectionDUListForCheckTitle => Client.Properties.Resources.SettingsSectionDUListForCheckTitle;
		/// <summary>
		/// Uses the same resource string as the transport filter-type title.
		/// </summary>
		public string SettingsDUListForCheckFilterTypeTitle => Client.Properties.Resources.SettingsDUListFilterTypeTitle;

        public DeliveryUnitList.FilterType DUListForCheckFilterType
        {
            get { return BELRAVELSettings.DUListForCheck.Type;}
            set
            {
                // Returning on an equal value avoids a redundant settings write and a needless
                // PropertyChanged event.
                if (BELRAVELSettings.DUListForCheck.Type == value)
                {
                    return;
                }
                BELRAVELSettings.DUListForCheck.Type = value;
                NotifyPropertyChanged();
            }
        }

        public DUStateCheckableItem[] DUListForCheckStateList { get; }
        private void DUListForCheckStateListChanged()
        {
            // Replaces the whole stored array with the checked items in list order, not click
            // order. Unchecking every item stores an empty array.
            BELRAVELSettings.DUListForCheck.StateList = DUListForCheckStateList.Where(i => i.IsChecked).Select(i => i.State).ToArray();
        }
        #endregion

        #region DUListForTransport
        public string SettingsSectionDUListForTransportTitle => Client.Properties.Resources.SettingsSectionDUListForTransportTitle;
        public string SettingsDUListForTransportFilterTypeTitle => Client.Properties.Resources.SettingsDUListFilterTypeTitle;

        public DeliveryUnitList.FilterType DUListForTransportFilterType
        {
            get { return BELRAVELSettings.DUListForTransport.Type; }
            set
            {
                if (BELRAVELSettings.DUListForTransport.Type == value)
                {
                    return;
                }
                BELRAVELSettings.DUListForTransport.Type = value;
                NotifyPropertyChanged();
            }
        }

        public DUStateCheckableItem[] DUListForTransportStateList { get; }
        private void DUListForTransportStateListChanged()
        {
            // Does the same rebuild as the check list, but writes to DUListForTransport.
            BELRAVELSettings.DUListForTransport.StateList = DUListForTransportStateList.Where(i => i.IsChecked).Select(i => i.State).ToArray();
        }
        #endregion

        #region INotifyPropertyChanged
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// CallerMemberName supplies the calling property's name, so the setters call this method
        /// with no argument.
        /// </summary>
        protected virtual void NotifyPropertyChanged([CallerMemberName]string propertyName = "")
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
        #endregion INotifyPropertyChanged
    }
}
