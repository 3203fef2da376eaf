// Stand-in for SkiaSharp.Views.Forms' SKCanvasView: a Xamarin.Forms view whose drawing is done on a SkiaSharp surface.
using System;
using Xamarin.Forms;

namespace SkiaSharp.Views.Forms
{
    /// <summary>
    /// Raises PaintSurface on a fresh raster surface when invalidated and when its size is laid out.
    /// The surface has the view's laid-out size, else its requested size, at least 1x1 pixel (one
    /// pixel per unit on the phone stand-in).
    /// </summary>
    public class SKCanvasView : View
    {
        public event EventHandler<SKPaintSurfaceEventArgs> PaintSurface;

        public void InvalidateSurface()
        {
            EventHandler<SKPaintSurfaceEventArgs> handler = PaintSurface;
            if (handler == null)
                return;

            SKImageInfo info = new SKImageInfo(PixelSize(Width, WidthRequest), PixelSize(Height, HeightRequest));
            using (SKSurface surface = SKSurface.Create(info))
            {
                handler(this, new SKPaintSurfaceEventArgs(surface, info));
            }
        }

        protected override void OnSizeAllocated(double width, double height)
        {
            base.OnSizeAllocated(width, height);
            InvalidateSurface();
        }

        private static int PixelSize(double laidOut, double requested)
        {
            double size = laidOut > 0 ? laidOut : requested;
            return Math.Max(1, (int)Math.Ceiling(size));
        }
    }
}
