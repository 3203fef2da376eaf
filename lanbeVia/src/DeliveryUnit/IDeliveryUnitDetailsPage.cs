using lanbeVia.Common;

namespace lanbeVia.DeliveryUnit
{
    /// <summary>
    /// Delivery unit details page behind its view model.
    /// </summary>
    public interface IDeliveryUnitDetailsPage : ISessionViewModelPage
    {
    }
}
