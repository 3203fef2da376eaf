/*
 * Pushes a modal page and completes only when that same page instance is popped, returning the
 * Result the page holds at that moment. The pop handler ignores other modals and unsubscribes
 * itself, so each call leaves no handler behind.
 */
using System.Threading.Tasks;
using Xamarin.Forms;

namespace lanbeVia.Common
{
    public static class BaseViewModelExtension
    {
        public static async Task<TResult> ShowModalPage<TModalPage, TResult>(this INavigation navigation, TModalPage loginPage)
            where TModalPage : Page, IModalPage<TResult>
        {
            var tcs = new TaskCompletionSource<TResult>();

            void loginPageOnDisappearing(object s, ModalPoppedEventArgs e)
            {
                if (e.Modal != loginPage)
                {
                    return;
                }

                Application.Current.ModalPopped -= loginPageOnDisappearing;

                tcs.SetResult(loginPage.Result);
            }
            // The handler is subscribed before the push, so a pop that happens while the push is
            // still being awaited is not missed.
            Application.Current.ModalPopped += loginPageOnDisappearing;

            await navigation.PushModalAsync(loginPage);

            return await tcs.Task;
        }
    }
}
