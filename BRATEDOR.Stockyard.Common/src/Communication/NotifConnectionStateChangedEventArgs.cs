using System;

namespace BRATEDOR.Stockyard.Common.Communication
{
    /// <summary>
    /// Carries the new state of the server notification channel.
    /// </summary>
    public class NotifConnectionStateChangedEventArgs : EventArgs
    {
        public NotifConnectionStateChangedEventArgs(NotifConnectionState notifConnectionState)
        {
            NotifConnectionState = notifConnectionState;
        }

        public NotifConnectionState NotifConnectionState { get; }
    }
}
