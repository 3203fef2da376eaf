/*
 * Actions a scan can trigger during a multi rebook.
 */
using System;

namespace BRATEDOR.Stockyard.Common.Enum
{
    public enum MultiRebookActionByElectronicId
    {
        NoAction,
        SetDestination,
        SetRackNumber,
    }
}
