// Stand-in for Xamarin.Essentials Platform: binds the library to the Android phone stand-in's activity.
namespace Xamarin.Essentials
{
    public static class Platform
    {
        /// <summary>
        /// Called by the activity's OnCreate with itself and its saved state. Loosely typed until the
        /// Android stand-in's Activity and Bundle can be named here. Preferences, DeviceInfo and
        /// DeviceDisplay do not need the activity here, so nothing is kept.
        /// </summary>
        public static void Init(object activity, object bundle)
        {
        }
    }
}
