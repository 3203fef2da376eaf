/*
 * Chooses the barcode scanner for this device: the Newland broadcast service on Newland MT
 * hardware, otherwise the Datalogic SDK. Init must run first, because the Newland service is built
 * from the stored activity.
 */
using System;
using Android.App;
using BRATEDOR.Stockyard.Common.Services;
using Xamarin.Forms;

namespace lanbeVia.Droid.Services
{
    public class BarcodeScannerDependencyService : IBarcodeScannerDependencyService
    {
        private static Activity _activity;

        public IBarcodeScannerService GetBarcodeScannerService()
        {
            try
            {
                if (NewlandMTScannerService.IsNewlandMTScanner())
                    return new NewlandMTScannerService(_activity);

                // Otherwise: Use Datalogic SDK for scanning
                return new DatalogicScannerService();
            }
            catch (Exception)
            {
            }

            // Reached only when the Newland check or either scanner constructor throws. In that
            // case the app falls back to the camera-based ZXing scanner.
            return new ZXingScannerService();
        }

        public static void Init(Activity activity)
        {
            _activity = activity;
        }
    }
}
