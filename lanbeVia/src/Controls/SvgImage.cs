/*
 * Shows an SVG embedded in the executing assembly, drawn onto a Skia canvas that fills a
 * padding-free, transparent, shadowless frame. Setting ResourceName invalidates the canvas. Each
 * repaint then reloads and parses the resource, centers the picture and scales it uniformly to
 * fit.
 */
using System.IO;
using System.Reflection;
using SkiaSharp;
using SkiaSharp.Extended.Svg;
using SkiaSharp.Views.Forms;
using Xamarin.Forms;

namespace lanbeVia.Controls
{
    public class SvgImage : Frame
    {
        public static readonly BindableProperty ResourceNameProperty =
            BindableProperty.Create(nameof(ResourceName), typeof(string), typeof(SvgImage), null, propertyChanged:
                delegate(BindableObject b, object o, object n) { (b as SvgImage)?._canvasView.InvalidateSurface(); });

        private readonly SKCanvasView _canvasView;

        public SvgImage()
        {
            _canvasView = new SKCanvasView();

            Padding = new Thickness(0);
            BackgroundColor = Color.Transparent;
            HasShadow = false;
            Content = _canvasView;

            _canvasView.PaintSurface += CanvasViewOnPaintSurface;
        }

        public string ResourceName
        {
            get => (string)GetValue(ResourceNameProperty);
            set => SetValue(ResourceNameProperty, value);
        }

        private void CanvasViewOnPaintSurface(object sender, SKPaintSurfaceEventArgs args)
        {
            SKCanvas canvas = args.Surface.Canvas;

            // The canvas is cleared before any check, so an empty or unknown resource name leaves
            // a blank canvas rather than the previous picture.
            canvas.Clear();

            if (string.IsNullOrEmpty(ResourceName))
            {
                return;
            }

            using (Stream stream = Assembly.GetExecutingAssembly().GetManifestResourceStream(ResourceName))
            {
                if (stream == null)
                {
                    return;
                }

                SKSvg svg = new SKSvg();
                svg.Load(stream);

                SKImageInfo info = args.Info;

                // Example: a 200x100 canvas with a 0,0,50,50 view box gives ratios 4 and 2, so the
                // ratio is 2. The origin moves to 100,50, then the -25,-25 shift in scaled units
                // puts the view box center there, drawing it at 100x100.
                canvas.Translate(info.Width / 2f, info.Height / 2f);

                SKRect b = svg.ViewBox;
                float xRatio = info.Width / b.Width;
                float yRatio = info.Height / b.Height;

                float ratio = System.Math.Min(xRatio, yRatio);

                canvas.Scale(ratio);
                canvas.Translate(-b.MidX, -b.MidY);

                canvas.DrawPicture(svg.Picture);
            }
        }
    }
}
