/*
 * Accepted transport page contract: navigation and an awaitable accept-or-cancel alert that
 * returns a bool.
 */
using lanbeVia.Common;
using System.Threading.Tasks;

namespace lanbeVia.Transport
{
    public interface IAcceptedTransportPage : ISessionViewModelPage
    {
        Task<bool> DisplayAlert(string title, string message, string accept, string cancel);
    }
}
