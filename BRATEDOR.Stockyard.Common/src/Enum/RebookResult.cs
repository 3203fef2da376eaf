/*
 * Outcome of a rebook request: not possible or ok.
 */
using System;

namespace BRATEDOR.Stockyard.Common.Enum
{
    public enum RebookResult
    {
        NotPossible,
        Ok
    }
}
