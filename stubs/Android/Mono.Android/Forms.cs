// Stand-in for Xamarin.Forms.Platform.Android: Forms.Init, FormsAppCompatActivity and the platform services Xamarin.Forms needs.
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Forms.Internals;

namespace Xamarin.Forms.Platform.Android
{
    public class FormsAppCompatActivity : global::Android.App.Activity
    {
        public static Application LoadedApplication { get; private set; }

        protected void LoadApplication(Application application)
        {
            LoadedApplication = application;
            Application.Current = application;
            // Builds no native views for the main page, unlike Xamarin.Forms on Android, whose
            // LoadApplication sets up the platform renderers.
            application.SendStart();
        }
    }

    /// <summary>The phone's main thread: one loop running the posted work in order.</summary>
    public sealed class MainLoop : SynchronizationContext
    {
        private readonly BlockingCollection<(Action Action, bool Counts)> _queue = new BlockingCollection<(Action, bool)>();
        private long _lastActivity = Environment.TickCount64;
        private int _running;

        public MainLoop()
        {
            Thread = new Thread(Run) { IsBackground = true, Name = "main" };
            Thread.Start();
        }

        public Thread Thread { get; }

        /// <summary>Milliseconds since the loop last ran or took work.</summary>
        public long QuietFor => _running > 0 ? 0 : Environment.TickCount64 - Interlocked.Read(ref _lastActivity);

        public override void Post(SendOrPostCallback d, object state) => Enqueue(() => d(state));

        public override void Send(SendOrPostCallback d, object state)
        {
            if (Thread.CurrentThread == Thread) d(state);
            else Invoke(() => d(state)).GetAwaiter().GetResult();
        }

        public void Enqueue(Action action) => Enqueue(action, true);

        private void Enqueue(Action action, bool counts)
        {
            if (counts) Interlocked.Exchange(ref _lastActivity, Environment.TickCount64);
            _queue.Add((action, counts));
        }

        /// <summary>Runs the action on the main thread; a probe (counts false) leaves the loop's quiet time as it is.</summary>
        public Task Invoke(Action action, bool counts = true)
        {
            // A probe's waiter is woken on the main thread itself, so that it gives the thread pool no work either.
            var done = new TaskCompletionSource<bool>(counts ? TaskCreationOptions.RunContinuationsAsynchronously : TaskCreationOptions.None);
            Enqueue(() => { try { action(); done.SetResult(true); } catch (Exception e) { done.SetException(e); } }, counts);
            return done.Task;
        }

        private void Run()
        {
            SetSynchronizationContext(this);
            foreach (var (action, counts) in _queue.GetConsumingEnumerable())
            {
                if (counts) Interlocked.Increment(ref _running);
                try { action(); }
                catch (Exception e) { Console.Error.WriteLine("main thread: " + e); }
                finally
                {
                    if (counts)
                    {
                        Interlocked.Exchange(ref _lastActivity, Environment.TickCount64);
                        Interlocked.Decrement(ref _running);
                    }
                }
            }
        }
    }

    class PhoneTicker : Ticker
    {
        private Timer _timer;
        protected override void DisableTimer() { _timer?.Dispose(); _timer = null; }
        protected override void EnableTimer() => _timer = new Timer(_ => Device.BeginInvokeOnMainThread(() => SendSignals()), null, 16, 16);
    }

    class PhoneDeviceInfo : DeviceInfo
    {
        /// <summary>
        /// A fixed 720 by 1280 screen at scale 2, unlike Xamarin.Forms, which reads the device's
        /// display.
        /// </summary>
        public override Size PixelScreenSize => new Size(720, 1280);
        public override Size ScaledScreenSize => new Size(360, 640);
        public override double ScalingFactor => 2;
    }

    class PhonePlatformServices : IPlatformServices
    {
        private readonly MainLoop _loop;

        public PhonePlatformServices(MainLoop loop) { _loop = loop; }

        public bool IsInvokeRequired => Thread.CurrentThread != _loop.Thread;
        /// <summary>
        /// Always Light in this stub, unlike Xamarin.Forms, which follows the system theme setting.
        /// </summary>
        public OSAppTheme RequestedTheme => OSAppTheme.Light;
        public string RuntimePlatform => Device.Android;
        public void BeginInvokeOnMainThread(Action action) => _loop.Enqueue(action);
        public Ticker CreateTicker() => new PhoneTicker();
        public Assembly[] GetAssemblies() => AppDomain.CurrentDomain.GetAssemblies();
        public string GetHash(string input) => Convert.ToHexString(SHA256.HashData(Encoding.UTF8.GetBytes(input)));
        public string GetMD5Hash(string input) => Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes(input)));

        public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes)
        {
            switch (size)
            {
                case NamedSize.Micro: return 10;
                case NamedSize.Small: return 14;
                case NamedSize.Medium: return 17;
                case NamedSize.Large: return 22;
                case NamedSize.Title: return 24;
                case NamedSize.Header: return 96;
                default: return 14;
            }
        }

        public Color GetNamedColor(string name) => Color.Default;
        /// <summary>
        /// Gives a null stream, unlike Xamarin.Forms, which downloads the URI; the next three lines
        /// likewise throw or do nothing where the platform opens the app's isolated storage, opens
        /// the URI or finishes the activity.
        /// </summary>
        public Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken) => Task.FromResult<Stream>(null);
        public IIsolatedStorageFile GetUserStoreForApplication() => throw new NotSupportedException();
        public void OpenUriAction(Uri uri) { }
        public void QuitApplication() { }

        public void StartTimer(TimeSpan interval, Func<bool> callback)
        {
            Timer timer = null;
            timer = new Timer(_ => _loop.Enqueue(() => { if (!callback()) timer.Dispose(); }), null, interval, interval);
        }

        /// <summary>
        /// Every view measures 100 by 20 here, unlike Xamarin.Forms, which measures the native
        /// control.
        /// </summary>
        public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint) => new SizeRequest(new Size(100, 20));
    }

    class PhoneSystemResources : ISystemResourcesProvider
    {
        public IResourceDictionary GetSystemResources()
        {
            var resources = new ResourceDictionary();
            resources[Device.Styles.BodyStyleKey] = new Style(typeof(Label));
            resources[Device.Styles.TitleStyleKey] = new Style(typeof(Label));
            resources[Device.Styles.SubtitleStyleKey] = new Style(typeof(Label));
            resources[Device.Styles.CaptionStyleKey] = new Style(typeof(Label));
            resources[Device.Styles.ListItemTextStyleKey] = new Style(typeof(Label));
            resources[Device.Styles.ListItemDetailTextStyleKey] = new Style(typeof(Label));
            return resources;
        }
    }
}

namespace Xamarin.Forms
{
    public static class Forms
    {
        public static bool IsInitialized { get; private set; }

        public static Platform.Android.MainLoop MainLoop { get; private set; }

        public static void Init(global::Android.Content.Context activity, global::Android.OS.Bundle bundle)
        {
            if (IsInitialized)
                return;
            MainLoop = SynchronizationContext.Current as Platform.Android.MainLoop ?? new Platform.Android.MainLoop();
            Device.PlatformServices = new Platform.Android.PhonePlatformServices(MainLoop);
            Device.SetIdiom(TargetIdiom.Phone);
            Device.Info = new Platform.Android.PhoneDeviceInfo();
            DependencyService.Register<ISystemResourcesProvider, Platform.Android.PhoneSystemResources>();
            IsInitialized = true;
        }
    }
}
