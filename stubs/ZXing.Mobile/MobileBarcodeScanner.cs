// Stand-in for ZXing.Net.Mobile's MobileBarcodeScanner: the phone camera, which sees the image file the phone stand-in points it at.
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using SkiaSharp;

namespace ZXing.Mobile
{
    /// <summary>
    /// A scan takes what the camera is pointed at (<see cref="CameraImage"/>, used by one scan) and
    /// decodes it with ZXing.Net. Nothing in view, or no code in the image, ends like the user closing
    /// the camera view: a null result.
    /// </summary>
    public class MobileBarcodeScanner
    {
        private static string _cameraImage;

        /// <summary>
        /// Path of the image file the camera sees at the next scan; the phone stand-in sets it, and
        /// the scan takes it away.
        /// </summary>
        public static string CameraImage
        {
            get => Volatile.Read(ref _cameraImage);
            set => Volatile.Write(ref _cameraImage, value);
        }

        public Task<Result> Scan(MobileBarcodeScanningOptions options)
        {
            string image = Interlocked.Exchange(ref _cameraImage, null);
            return Task.Run(() => Decode(image, options));
        }

        /// <summary>
        /// The Android form, given the context that opens the camera view. Loosely typed until the
        /// Android stand-in's Context can be named here.
        /// </summary>
        public Task<Result> Scan(object context, MobileBarcodeScanningOptions options)
        {
            return Scan(options);
        }

        private static Result Decode(string image, MobileBarcodeScanningOptions options)
        {
            if (image == null)
                return null;
            if (!File.Exists(image))
                throw new FileNotFoundException("The camera image does not exist.", image);

            using (SKBitmap picture = SKBitmap.Decode(image))
            {
                if (picture == null)
                    return null;

                // Transparent parts are seen against white, as on a screen or paper.
                using (SKBitmap frame = new SKBitmap(new SKImageInfo(picture.Width, picture.Height, SKColorType.Bgra8888, SKAlphaType.Opaque)))
                {
                    using (SKCanvas canvas = new SKCanvas(frame))
                    {
                        canvas.Clear(SKColors.White);
                        canvas.DrawBitmap(picture, 0, 0);
                    }

                    byte[] pixels = new byte[frame.Width * frame.Height * 4];
                    for (int row = 0; row < frame.Height; row++)
                        frame.GetPixelSpan().Slice(row * frame.RowBytes, frame.Width * 4).CopyTo(new System.Span<byte>(pixels, row * frame.Width * 4, frame.Width * 4));

                    BarcodeReaderGeneric reader = new BarcodeReaderGeneric
                    {
                        AutoRotate = options?.AutoRotate ?? false
                    };
                    // A camera looks at many frames before giving up; one still image gets the
                    // thorough search instead.
                    reader.Options.TryHarder = true;
                    return reader.Decode(new RGBLuminanceSource(pixels, frame.Width, frame.Height, RGBLuminanceSource.BitmapFormat.BGRA32));
                }
            }
        }
    }
}
