// Stand-in for Plugin.Toasts' INotificationResult, NotificationResult and NotificationAction: how a notification ended.
namespace Plugin.Toasts
{
    public enum NotificationAction
    {
        Timeout = 1,
        Clicked = 2,
        Dismissed = 3,
        ApplicationHidden = 4,
        Failed = 5,
        NotApproved = 6
    }

    public interface INotificationResult
    {
        NotificationAction Action { get; set; }
    }

    public class NotificationResult : INotificationResult
    {
        public NotificationAction Action { get; set; }
    }
}
