// Stand-in for Plugin.Toasts' IToastNotificator: shows a notification and tells how it ended.
using System.Threading.Tasks;

namespace Plugin.Toasts
{
    public interface IToastNotificator
    {
        Task<INotificationResult> Notify(INotificationOptions options);
    }
}
