/*
 * Actions chosen from a scanned electronic id, ranging from no action to opening rebook or
 * delivery unit views.
 */
using System;

namespace BRATEDOR.Stockyard.Common.Enum
{
    public enum MainActionByElectronicId
    {
        NoAction,
        OpenRebook,
        OpenRebookByPositions,
        ShowDeliveryUnitDetails,
        OpenDeliveryUnitCheck,
        OpenDeliveryUnitTransports
    }
}
