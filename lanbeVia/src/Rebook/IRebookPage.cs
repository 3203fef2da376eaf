/*
 * Page contracts for three rebook views. Each offers navigation and an awaitable alert with accept
 * and cancel texts that returns a bool, and the plain rebook page can also put focus on its search
 * bar.
 */
using lanbeVia.Common;
using System.Threading.Tasks;

namespace lanbeVia.Rebook
{
    public interface IRebookByPositionsPage : ISessionViewModelPage
    {
        Task<bool> DisplayAlert(string title, string message, string accept, string cancel);
    }

    public interface IRebookMultiArticlePage : ISessionViewModelPage
    {
        Task<bool> DisplayAlert(string title, string message, string accept, string cancel);
    }

    public interface IRebookPage : ISessionViewModelPage
    {
        Task<bool> DisplayAlert(string title, string message, string accept, string cancel);
        void SetFocusOnSearchBar();
    }
}
