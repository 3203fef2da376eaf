/*
 * Does the same forwarding as the content page base, but for tabbed pages. The view model hears of
 * appearing before the base tabbed page handles it, and of disappearing before the base does.
 * SizeChanged is subscribed only between those two calls.
 */
using System;
using Xamarin.Forms;

namespace lanbeVia.Common
{
    public class BaseTabbedPage : TabbedPage
    {
        protected override void OnAppearing()
        {
            SizeChanged += Page_SizeChanged;
            (BindingContext as BaseViewModel)?.UpdateOnAppearing();
            base.OnAppearing();
        }

        protected override void OnDisappearing()
        {
            (BindingContext as BaseViewModel)?.UpdateOnDisappearing();
            base.OnDisappearing();
            SizeChanged -= Page_SizeChanged;
        }

        protected override void OnSizeAllocated(double width, double height)
        {
            base.OnSizeAllocated(width, height);

            AdaptLayout();
        }

        private void Page_SizeChanged(object sender, EventArgs e)
        {
            AdaptLayout();
        }

        /// <summary>
        /// Runs on every size allocation and on each SizeChanged while the page is shown, so
        /// overrides should tolerate repeated calls with the same size.
        /// </summary>
        protected virtual void AdaptLayout()
        {
            (BindingContext as BaseViewModel)?
                .AdaptLayout(Width, Height);
        }
    }
}
