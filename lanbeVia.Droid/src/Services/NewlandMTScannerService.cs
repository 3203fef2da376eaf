/*
 * Drives the scan engine on Newland MT65 and MT90 devices through broadcast intents: StartScanner
 * and StopScanner send trigger and stop actions, and results come back as a scanner-result
 * broadcast. ActivateScanner registers a receiver for that broadcast on the activity and
 * DeactivateScanner unregisters it, so results are delivered only between those calls. The
 * receiver reads the barcode extras and hands them to HandleScanResult. HandleScanResult raises
 * BarcodeReaded when the scan state is ok and ReadCanceled otherwise.
 */
using System;
using Android.App;
using Android.Content;
using BRATEDOR.Stockyard.Common.Services;
using XamarinEssentials = Xamarin.Essentials;

namespace lanbeVia.Droid.Services
{
    [BroadcastReceiver(Enabled = true)]
    public class ScannerResultReceiver : BroadcastReceiver
    {
        private readonly NewlandMTScannerService _parent;

        /// <summary>
        /// With this constructor _parent stays null, so OnReceive reads the extras but forwards
        /// nothing.
        /// </summary>
        public ScannerResultReceiver() { }

        public ScannerResultReceiver(NewlandMTScannerService parent)
        {
            _parent = parent;
        }

        public override void OnReceive(Context context, Intent intent)
        {
            string scanResult = intent.GetStringExtra("SCAN_BARCODE1"); // Barcode data
            string scanResult_2 = intent.GetStringExtra("SCAN_BARCODE2");
            int barcodeType = intent.GetIntExtra("SCAN_BARCODE_TYPE", -1); // Barcode: Return the symbology of the letter identifier
            string barcodeTypeName = intent.GetStringExtra("SCAN_BARCODE_TYPE_NAME"); // Barcode type
            string scanState = intent.GetStringExtra("SCAN_STATE"); // The state that returns the scan. ok is a normal return, cancel is the user to press the Back key
            // Any state other than ok (compared ignoring case), including a missing extra, is
            // treated as a failed scan.
            _parent?.HandleScanResult(StringComparer.OrdinalIgnoreCase.Equals("ok", scanState), scanResult,scanResult_2,barcodeType,barcodeTypeName);
        }
    }

    public class NewlandMTScannerService : Java.Lang.Object,
        IBarcodeScannerService
    {
        private readonly Activity _activity;
        private readonly ScannerResultReceiver _receiver;

        public static bool IsNewlandMTScanner()
        {
            var manufacturer = Android.OS.Build.Manufacturer;
            var model = Android.OS.Build.Model;

            // The manufacturer must equal Newland ignoring case, while the model only has to
            // contain MT65 or MT90. For example, a model name with extra letters after MT90 still
            // matches.
            return StringComparer.OrdinalIgnoreCase.Equals(manufacturer, "Newland")
                && (model.Contains("MT65", StringComparison.OrdinalIgnoreCase) || model.Contains("MT90", StringComparison.OrdinalIgnoreCase));
        }

        public NewlandMTScannerService(Activity activity)
        {
            _activity = activity;
            _receiver = new ScannerResultReceiver(this);
        }

        public bool IsScannerEnabled => true;

        public bool IsScannerActivated { get; private set; }

        public void ActivateScanner()
        {
            if (IsScannerActivated)
                return;
            var filter = new IntentFilter("nlscan.action.SCANNER_RESULT");
            // The receiver is registered on the stored activity, and DeactivateScanner unregisters
            // it from that same activity.
            _activity.RegisterReceiver(_receiver, filter);
            IsScannerActivated = true;
        }

        public void DeactivateScanner()
        {
            if (!IsScannerActivated)
                return;
            _activity.UnregisterReceiver(_receiver);
            IsScannerActivated = false;
        }

        public void StartScanner()
        {
            Intent intent = new Intent("nlscan.action.SCANNER_TRIG");
            _activity.SendBroadcast(intent);
            // ReadStarted fires as soon as the trigger is broadcast, without waiting for any reply
            // from the scanner.
            ReadStarted?.Invoke(this, EventArgs.Empty);
        }

        public void StopScanner()
        {
            Intent intent = new Intent("nlscan.action.STOP_SCAN");
            _activity.SendBroadcast(intent);
        }

        internal void HandleScanResult(bool operationSucceeded, string scanResult_1, string scanResult_2, int barcodeType,string barcodeTypeName)
        {
            if (operationSucceeded)
            {
                BarcodeReaded?.Invoke(this, new BarcodeReadedEventArgs(scanResult_1));
            }
            else
                ReadCanceled?.Invoke(this, EventArgs.Empty);
        }

        public event EventHandler ReadStarted;

        public event EventHandler<BarcodeReadedEventArgs> BarcodeReaded;

        public event EventHandler ReadCanceled;
    }
}
