// Stand-in for Xamarin.Essentials DeviceDisplay: the phone stand-in's screen, one pixel per device-independent unit.
namespace Xamarin.Essentials
{
    public static class DeviceDisplay
    {
        public static DisplayInfo MainDisplayInfo => new DisplayInfo(1.0);
    }

    public readonly struct DisplayInfo
    {
        public DisplayInfo(double density)
        {
            Density = density;
        }

        public double Density { get; }
    }
}
