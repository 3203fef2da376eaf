// Stand-in for Plugin.Toasts' Android ToastNotification: the phone stand-in shows a toast as one text line.
using System;
using System.Threading.Tasks;

namespace Plugin.Toasts
{
    /// <summary>
    /// Hands each toast as "title: description" to <see cref="Shown"/>, where the phone prints it.
    /// A toast for a later time is shown when that time comes, and Notify returns at once.
    /// </summary>
    public class ToastNotification : IToastNotificator
    {
        public static event Action<string> Shown;

        public Task<INotificationResult> Notify(INotificationOptions options)
        {
            TimeSpan delay = options.DelayUntil.HasValue ? options.DelayUntil.Value - DateTime.Now : TimeSpan.Zero;
            if (delay > TimeSpan.Zero)
                Task.Delay(delay).ContinueWith(_ => Show(options));
            else
                Show(options);

            // A text line is never tapped: it goes away by itself.
            return Task.FromResult<INotificationResult>(new NotificationResult { Action = NotificationAction.Timeout });
        }

        private static void Show(INotificationOptions options)
        {
            Shown?.Invoke($"{options.Title}: {options.Description}");
        }
    }
}
