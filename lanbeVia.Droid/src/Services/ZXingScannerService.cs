/*
 * Android version of the shared ZXing scanner service. It opens the camera scanner from the
 * application context and reports the outcome through the base class's event helpers.
 */
using System;
using Android.App;
using BRATEDOR.Stockyard.Common.Services;
using ZXing.Mobile;
namespace lanbeVia.Droid.Services
{
    public class ZXingScannerService : lanbeVia.Services.ZXingScannerService
    {
        public override async void StartScanner()
        {
            try
            {
                MobileBarcodeScanner _mobileScanner = new MobileBarcodeScanner();
                OnReadStarted(EventArgs.Empty);
                var result = await _mobileScanner.Scan(Application.Context, new MobileBarcodeScanningOptions()
                {
                    AutoRotate = true
                });

                // A null result, as ZXing returns when the scan screen is closed without a read,
                // is reported as a cancel, the same as an exception.
                if (result != null)
                    OnBarcodeReaded(new BarcodeReadedEventArgs(result?.Text));
                else
                    OnReadCanceled(EventArgs.Empty);
            }
            catch (Exception)
            {
                OnReadCanceled(EventArgs.Empty);
            }
        }
    }
}
