/*
 * Numbers an LDispo's states 0 through 6, from Open to ManuallyDone.
 */
using System;

namespace BRATEDOR.PPS.ServiceContract.Enum
{
    public enum LDispoStateV1 : int
    {
        Open = 0,
        LsSperre = 1,
        InPlanning = 2,
        Canceled = 3,
        Loaded = 4,
        Done = 5,
        ManuallyDone = 6,
    }
}
