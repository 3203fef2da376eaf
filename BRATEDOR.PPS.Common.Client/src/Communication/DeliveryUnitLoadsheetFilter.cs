/*
 * Implements the delivery-unit list filter as a fixed pass-through. Every delivery unit matches
 * and the title comes from resources. It offers no previous or next filter, no filter list and
 * nothing to save.
 */
using BRATEDOR.Stockyard.Common.Data;
using BRATEDOR.Stockyard.Common.Enum;
using System.Collections.Generic;


namespace BRATEDOR.PPS.Common.Client.Communication

{
    public class DeliveryUnitLoadsheetFilter : IDeliveryUnitListFilter
    {
        /// <summary>
        /// There is no setter or initializer, so this always holds the enum's default value.
        /// </summary>
        public DeliveryUnitListViewType ViewType
        {
            get;
        }


        
        
        public string Title
        {
            get
            {
                return Properties.Resources.DeliveryUnitLoadsheetFilterTitle;
            }
        }

        public bool IsSelected
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Every unit is accepted, including null, because the argument is never read.
        /// </summary>
        public bool IsInFilter(IDeliveryUnit deliveryUnit)
        {
            return true;
        }

        public bool CanSelectPrev
        {
            get
            {
                return false;
            }
        }

        public bool CanSelectNext
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Returns null, which agrees with CanSelectPrev being false.
        /// </summary>
        public IDeliveryUnitListFilter CreatePrev()
        {
            return null;
        }

        public IDeliveryUnitListFilter CreateNext()
        {
            return null;
        }

        public IEnumerable<IDeliveryUnitListFilter> GetFilterList()
        {
            return null;
        }

        public void SaveAsSelected()
        {

        }
    }
}
