/*
 * Repeats DeliveryUnitFilterType's four names at 0 to 3 and adds two more choices at 4 and 5.
 */
namespace BRATEDOR.PPS.ServiceContract.Enum
{
    public enum DeliveryUnitFilterTypeV4
    {
        ViewTransportsByDate,
        ViewAvailableLoadsheets,
        ViewOpenDeliveries,
        ViewLoadedDeliveries,
        ViewOpenHollowcoreDeliveries,
        ViewOpenWetcastDeliveries,
    }
}
