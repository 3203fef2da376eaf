/*
 * Four filter choices with implicit values 0 to 3, used as the FilterType of LDispoFilterV3.
 */
namespace BRATEDOR.PPS.ServiceContract.Enum
{
    public enum DeliveryUnitFilterType
    {
        ViewTransportsByDate,
        ViewAvailableLoadsheets,
        ViewOpenDeliveries,
        ViewLoadedDeliveries,
    }
}
