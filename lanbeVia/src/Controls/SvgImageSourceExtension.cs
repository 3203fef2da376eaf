/*
 * Turns an SVG embedded in the executing assembly into an ImageSource, either from XAML, where the
 * content value is the resource name, or through the static FromResource. On UWP the picture is
 * handed over with the requested dimensions. On other platforms it is rasterized to a bitmap sized
 * for the display density.
 */
using System;
using System.IO;
using System.Reflection;
using SkiaSharp;
using SkiaSharp.Extended.Svg;
using SkiaSharp.Views.Forms;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace lanbeVia.Controls
{
    [ContentProperty(nameof(ResourceName))]
    public class SvgImageSourceExtension : IMarkupExtension
    {
        public string ResourceName { get; set; }

        public float? Width { get; set; }
        public float? Height { get; set; }

        public object ProvideValue(IServiceProvider serviceProvider)
        {
            return FromResource(ResourceName, Width, Height);
        }

        public static ImageSource FromResource(string resourceName, float? width = null, float? height = null)
        {
            // Returns null both for an empty name and for a name with no matching resource.
            if (string.IsNullOrEmpty(resourceName))
            {
                return null;
            }

            using (Stream stream = Assembly.GetExecutingAssembly().GetManifestResourceStream(resourceName))
            {
                if (stream == null)
                {
                    return null;
                }

                SKSvg svg = new SKSvg();
                svg.Load(stream);

                // Width and Height fall back to the SVG canvas size independently, so giving only
                // one of them stretches the picture along that axis.
                SKSize sourceSize = new SKSize(width ?? svg.CanvasSize.Width, height ?? svg.CanvasSize.Height);

                if (DeviceInfo.Platform == DevicePlatform.UWP)
                {
                    return new SKPictureImageSource { Picture = svg.Picture, Dimensions = sourceSize.ToSizeI() };
                }
                float density = (float)DeviceDisplay.MainDisplayInfo.Density;

                float xRatio = sourceSize.Width / svg.CanvasSize.Width;
                float yRatio = sourceSize.Height / svg.CanvasSize.Height;

                SKSize skSize;
                SKPicture skPicture;

                // Example: a 24x24 canvas, Width 48, no Height and density 2 give ratios 2 and 1,
                // a 96x48 bitmap and a canvas scale of 4 by 2.
                if (density != 1 || xRatio != 1f || yRatio != 1f)
                {
                    skSize = new SKSize(sourceSize.Width * density, sourceSize.Height * density);
                    var scaledPictureRecorder = new SKPictureRecorder();
                    var canvas = scaledPictureRecorder.BeginRecording(SKRect.Create(skSize));
                    canvas.Scale(xRatio * density, yRatio * density);
                    canvas.DrawPicture(svg.Picture);
                    skPicture = scaledPictureRecorder.EndRecording();
                }
                else
                {
                    // In the unscaled case the parsed picture is rasterized as is, at its source
                    // size.
                    skSize = sourceSize;
                    skPicture = svg.Picture;
                }

                return (SKBitmapImageSource)SKBitmap.FromImage(SKImage.FromPicture(skPicture, skSize.ToSizeI(), new SKPaint
                {
                    IsAntialias = true
                }));
            }
        }
    }
}
