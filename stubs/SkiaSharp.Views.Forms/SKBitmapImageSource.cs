// Stand-in for SkiaSharp.Views.Forms' SKBitmapImageSource: a Xamarin.Forms image source holding a SkiaSharp bitmap.
using System.Runtime.CompilerServices;
using Xamarin.Forms;

namespace SkiaSharp.Views.Forms
{
    public sealed class SKBitmapImageSource : ImageSource
    {
        public static readonly BindableProperty BitmapProperty =
            BindableProperty.Create(nameof(Bitmap), typeof(SKBitmap), typeof(SKBitmapImageSource), default(SKBitmap));

        public SKBitmap Bitmap
        {
            get => (SKBitmap)GetValue(BitmapProperty);
            set => SetValue(BitmapProperty, value);
        }

        public override bool IsEmpty => Bitmap == null;

        /// <summary>
        /// Only SKBitmap-to-source conversion exists here; SkiaSharp.Views.Forms also converts the
        /// source back to its bitmap.
        /// </summary>
        public static implicit operator SKBitmapImageSource(SKBitmap bitmap)
        {
            return new SKBitmapImageSource { Bitmap = bitmap };
        }

        protected override void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            if (propertyName == BitmapProperty.PropertyName)
                OnSourceChanged();
            base.OnPropertyChanged(propertyName);
        }
    }
}
