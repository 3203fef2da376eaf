/*
 * Lists the delivery-unit views a client can ask for, each pinned to an explicit integer from 0 to
 * 5.
 */
using System;

namespace BRATEDOR.PPS.ServiceContract.Enum
{
    public enum DeliveryUnitFilterTypeV5 : int
    {
        ViewTransportsByDate = 0,
        ViewAvailableLoadsheets = 1,
        ViewOpenDeliveries = 2,
        ViewLoadedDeliveries = 3,
        ViewOpenHollowcoreDeliveries = 4,
        ViewOpenWetcastDeliveries = 5
    }
}
