// Stand-in for the phone: starts the app's MainLauncher activity on a main thread, then takes one command a line
// from standard input and prints the current page as text once the app is idle (see README, "Start").
using System;
using System.Linq;
using System.Reflection;
using System.Threading;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

namespace lanbeVia.Phone
{
    public static class Program
    {
        private static Screen _screen;
        private static global::Android.App.Activity _activity;

        public static int Main(string[] args)
        {
            // The phone's locale, as Android always has one.
            var locale = new System.Globalization.CultureInfo(Environment.GetEnvironmentVariable("LANBEVIA_LOCALE") ?? "en-US");
            System.Globalization.CultureInfo.DefaultThreadCurrentCulture = System.Globalization.CultureInfo.DefaultThreadCurrentUICulture = locale;
            System.Globalization.CultureInfo.CurrentCulture = System.Globalization.CultureInfo.CurrentUICulture = locale;
            Requests.Watch();
            var loop = new MainLoop();
            SynchronizationContext.SetSynchronizationContext(loop);
            var launcher = typeof(lanbeVia.Droid.MainActivity).Assembly.GetTypes()
                .First(t => t.GetCustomAttribute<global::Android.App.ActivityAttribute>()?.MainLauncher == true);
            Com.Datalogic.Decode.BarcodeManager.ScannerPresent = global::Android.OS.Build.Manufacturer.Equals("Datalogic", StringComparison.OrdinalIgnoreCase);
            loop.Invoke(() =>
            {
                _activity = (global::Android.App.Activity)Activator.CreateInstance(launcher);
                _activity.Create(null);
                _screen = new Screen();
                Plugin.Toasts.ToastNotification.Shown += _screen.Toast;
            }).GetAwaiter().GetResult();
            Print(loop);
            string line;
            while ((line = Console.In.ReadLine()) != null)
            {
                line = line.Trim();
                if (line == "quit") break;
                string error = null;
                loop.Invoke(() => error = Execute(line)).GetAwaiter().GetResult();
                if (error != null) Console.WriteLine("! " + error);
                Print(loop);
            }
            return 0;
        }

        private static string Execute(string line)
        {
            var words = line.Split(' ', 2);
            string rest = words.Length > 1 ? words[1].Trim() : "";
            switch (words[0].ToLowerInvariant())
            {
                case "scan": return Scan(rest);
                case "camera": ZXing.Mobile.MobileBarcodeScanner.CameraImage = rest; return null;
                default: return _screen.Execute(line);
            }
        }

        /// <summary>The device's own scanner reads the code: Newland by broadcast, Datalogic by its read listener.</summary>
        private static string Scan(string code)
        {
            if (global::Android.OS.Build.Manufacturer.Equals("Newland", StringComparison.OrdinalIgnoreCase))
            {
                var intent = new global::Android.Content.Intent("nlscan.action.SCANNER_RESULT");
                intent.PutExtra("SCAN_BARCODE1", code);
                intent.PutExtra("SCAN_BARCODE2", "");
                intent.PutExtra("SCAN_BARCODE_TYPE", 0);
                intent.PutExtra("SCAN_BARCODE_TYPE_NAME", "CODE128");
                intent.PutExtra("SCAN_STATE", "ok");
                _activity.SendBroadcast(intent);
                return null;
            }
            if (Com.Datalogic.Decode.BarcodeManager.ScannerPresent)
            {
                Com.Datalogic.Decode.BarcodeManager.PressTrigger(code);
                return null;
            }
            return "this device has no scanner: use camera FILE";
        }

        /// <summary>Waits until the main thread has been quiet for a while and the page shows no activity, then prints it.</summary>
        private static void Print(MainLoop loop)
        {
            int quiet = int.TryParse(Environment.GetEnvironmentVariable("LANBEVIA_PHONE_QUIET_MS"), out int q) ? q : 500;
            var deadline = DateTime.UtcNow.AddSeconds(30);
            // Work the app does off the main thread (a call being prepared, its answer read) counts too.
            long poolWork = -1, poolQuietSince = Environment.TickCount64;
            while (DateTime.UtcNow < deadline)
            {
                Thread.Sleep(50);
                long work = ThreadPool.CompletedWorkItemCount + ThreadPool.PendingWorkItemCount;
                if (work != poolWork) { poolWork = work; poolQuietSince = Environment.TickCount64; }
                if (loop.QuietFor < quiet || Environment.TickCount64 - poolQuietSince < quiet || Requests.InFlight > 0) continue;
                bool busy = true;
                loop.Invoke(() => busy = _screen.EnablePages() | _screen.UpdateAppearing() || _screen.IsBusy, false).GetAwaiter().GetResult();
                if (!busy && loop.QuietFor >= quiet) break;
            }
            string text = null;
            loop.Invoke(() => text = _screen.Render()).GetAwaiter().GetResult();
            Console.Write(text);
            Console.WriteLine("--");
            Console.Out.Flush();
        }
    }
}
