/*
 * Progress of a user operation, from waiting for input to done or error.
 */
using System;

namespace BRATEDOR.Stockyard.Common.Enum
{
    public enum OperationState
    {
        WaitingForInput,
        WaitingForResponse,
        Done,
        Error
    }
}
