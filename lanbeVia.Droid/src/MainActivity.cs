/*
 * The Android launcher activity sets up Xamarin.Forms and Essentials, registers the barcode
 * scanner and toast services, and then starts the shared App.
 */
using Android.App;
using Android.OS;
using BRATEDOR.Stockyard.Common.Services;
using lanbeVia.Droid.Services;
using Plugin.Toasts;
using Xamarin.Forms;

namespace lanbeVia.Droid
{
    [Activity(Label = "lanbeVia", MainLauncher = true)]
    public class MainActivity : Xamarin.Forms.Platform.Android.FormsAppCompatActivity
    {
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            // Both platforms are initialised before the services are registered and before
            // LoadApplication.
            Xamarin.Forms.Forms.Init(this, savedInstanceState);
            Xamarin.Essentials.Platform.Init(this, savedInstanceState);

            BarcodeScannerDependencyService.Init(this);
            DependencyService.Register<IBarcodeScannerDependencyService, BarcodeScannerDependencyService>();
            DependencyService.Register<IToastNotificator, ToastNotification>();

            // This comes last, so the registrations above are already in place when App is
            // constructed.
            LoadApplication(new App());
        }
    }
}
