/*
 * Element states carry explicit, gapped numeric values, so integer conversions depend on these
 * exact numbers.
 */
using System;

namespace BRATEDOR.PPS.Common.Client.Enum
{
    public enum PpsElementState
    {
        NotConfigured = 0,
        Planned = 20,
        ProductionFinished = 55,
        QcHold = 58,
        FabHold = 59,
        Inventory = 60,
        Loaded = 62,
        Delivered = 67,
        Canceled = 68,
        Scrapped = 76
    }
}
