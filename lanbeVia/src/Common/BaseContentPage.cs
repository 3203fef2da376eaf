/*
 * Forwards page lifecycle and size changes to a BaseViewModel binding context, and skips each
 * forward when the context is null or of another type. Size allocation and the SizeChanged handler
 * both call AdaptLayout with the page's current Width and Height. The handler is subscribed only
 * while the page is shown.
 */
using System;
using Xamarin.Forms;

namespace lanbeVia.Common
{
    public class BaseContentPage : ContentPage
    {
        protected override void OnAppearing()
        {
            SizeChanged += Page_SizeChanged;
            base.OnAppearing();
            (BindingContext as BaseViewModel)?.UpdateOnAppearing();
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
        /// Derived pages may override this to adjust their own layout; calling base keeps the view
        /// model informed of the new size.
        /// </summary>
        protected virtual void AdaptLayout()
        {
            (BindingContext as BaseViewModel)?
                .AdaptLayout(Width, Height);
        }
    }
}
