/*
 * Connection states of the notification channel, with a separate reconnecting state.
 */
namespace BRATEDOR.Stockyard.Common.Communication
{
    public enum NotifConnectionState
    {
        Deactivated,
        Connecting,
        Connected,
        Reconnecting,
        Disconnected,
    }
}
