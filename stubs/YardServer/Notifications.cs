// Part of the yard server stand-in: the events a SOAP call causes, sent after its answer.
using System;
using System.Collections.Generic;

namespace YardServer
{
    /// <summary>
    /// A service whose calls cause notifications to the phones. The SOAP dispatcher takes them after
    /// each call and runs them once the caller has received its answer.
    /// </summary>
    public interface IPendingNotifications
    {
        IReadOnlyList<Action> TakePendingNotifications();
    }
}
