/*
 * Gives session view models access to the page's Xamarin.Forms navigation stack.
 */
using Xamarin.Forms;

namespace lanbeVia.Common
{
    public interface ISessionViewModelPage
    {
        INavigation Navigation { get; }
    }
}
