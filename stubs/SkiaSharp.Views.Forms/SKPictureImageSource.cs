// Stand-in for SkiaSharp.Views.Forms' SKPictureImageSource: a Xamarin.Forms image source holding a SkiaSharp picture drawn at a size.
using System.Runtime.CompilerServices;
using Xamarin.Forms;

namespace SkiaSharp.Views.Forms
{
    public sealed class SKPictureImageSource : ImageSource
    {
        public static readonly BindableProperty PictureProperty =
            BindableProperty.Create(nameof(Picture), typeof(SKPicture), typeof(SKPictureImageSource), default(SKPicture));

        public static readonly BindableProperty DimensionsProperty =
            BindableProperty.Create(nameof(Dimensions), typeof(SKSizeI), typeof(SKPictureImageSource), default(SKSizeI));

        public SKPicture Picture
        {
            get => (SKPicture)GetValue(PictureProperty);
            set => SetValue(PictureProperty, value);
        }

        public SKSizeI Dimensions
        {
            get => (SKSizeI)GetValue(DimensionsProperty);
            set => SetValue(DimensionsProperty, value);
        }

        public override bool IsEmpty => Picture == null;

        protected override void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            if (propertyName == PictureProperty.PropertyName || propertyName == DimensionsProperty.PropertyName)
                OnSourceChanged();
            base.OnPropertyChanged(propertyName);
        }
    }
}
