/*
 * Delivery unit check page with navigation whose scanner can be deactivated.
 */
using lanbeVia.Common;

namespace lanbeVia.DeliveryUnit
{
    public interface IDeliveryUnitCheckPage : ISessionViewModelPage
    {
        void DeactivateScanner();
    }
}
