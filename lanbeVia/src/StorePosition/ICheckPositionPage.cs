/*
 * Position check page contract: navigation and an awaitable accept-or-cancel alert that returns a
 * bool.
 */
using lanbeVia.Common;
using System.Threading.Tasks;

namespace lanbeVia.StorePosition
{
    public interface ICheckPositionPage : ISessionViewModelPage
    {
        Task<bool> DisplayAlert(string title, string message, string accept, string cancel);
    }
}
