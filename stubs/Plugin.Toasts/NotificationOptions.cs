// Stand-in for Plugin.Toasts' INotificationOptions and NotificationOptions: what a notification shows and when.
using System;

namespace Plugin.Toasts
{
    public interface INotificationOptions
    {
        string Title { get; }

        string Description { get; }

        bool ClearFromHistory { get; }

        DateTime? DelayUntil { get; }
    }

    public class NotificationOptions : INotificationOptions
    {
        public string Title { get; set; }

        public string Description { get; set; }

        public bool ClearFromHistory { get; set; }

        public DateTime? DelayUntil { get; set; }
    }
}
