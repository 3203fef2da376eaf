/*
 * Bit flags choosing which exception details to record; All is 1|2|4 = 7.
 */
using System;

namespace BRATEDOR.Common.Logging
{
    [Flags]
    public enum ExceptionProtocolDetails : ushort
    {
        None = 0,
        ErrorHelpKey  = 1,
        Severity = 2,

        StackTrace = 4,
        All = 7
    }
}
