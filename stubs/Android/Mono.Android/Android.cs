// Stand-in for Mono.Android: the Android types that lanbeVia.Droid calls, for the phone stand-in (stubs/Android/Phone).
using System;
using System.Collections.Generic;

namespace Java.Lang
{
    public class Object : IDisposable
    {
        /// <summary>
        /// Dispose does nothing in this stub, unlike Mono.Android, where it releases the object's
        /// Java peer.
        /// </summary>
        public void Dispose() { }
    }
}

namespace Android.Runtime
{
    public static class ResourceIdManager
    {
        public static void UpdateIdValues() { }
    }
}

namespace Android.OS
{
    public class Bundle : Java.Lang.Object { }

    /// <summary>The device's maker and model come from the phone's settings (environment variables).</summary>
    public static class Build
    {
        /// <summary>
        /// Comes from an environment variable, else "Generic", unlike Android, where it is the
        /// device's own build property.
        /// </summary>
        public static string Manufacturer => Environment.GetEnvironmentVariable("LANBEVIA_DEVICE_MANUFACTURER") ?? "Generic";
        public static string Model => Environment.GetEnvironmentVariable("LANBEVIA_DEVICE_MODEL") ?? "Phone";
    }
}

namespace Android.Content
{
    public class Context : Java.Lang.Object
    {
        private readonly List<(BroadcastReceiver Receiver, IntentFilter Filter)> _receivers = new List<(BroadcastReceiver, IntentFilter)>();

        public Intent RegisterReceiver(BroadcastReceiver receiver, IntentFilter filter)
        {
            lock (_receivers) _receivers.Add((receiver, filter));
            // Always returns null in this stub, unlike Android, which hands back the last sticky
            // broadcast that matches the filter.
            return null;
        }

        public void UnregisterReceiver(BroadcastReceiver receiver)
        {
            lock (_receivers)
            {
                if (_receivers.RemoveAll(r => r.Receiver == receiver) == 0)
                    throw new ArgumentException("Receiver not registered: " + receiver);
            }
        }

        /// <summary>Delivers the intent to each receiver registered on this context whose filter holds its action.</summary>
        public void SendBroadcast(Intent intent)
        {
            List<BroadcastReceiver> targets;
            // Delivers at once on the calling thread, and only to receivers of this same context,
            // unlike Android, which queues the broadcast and runs the receivers on the main
            // thread.
            lock (_receivers) targets = _receivers.FindAll(r => r.Filter.Actions.Contains(intent.Action)).ConvertAll(r => r.Receiver);
            foreach (var receiver in targets)
                receiver.OnReceive(this, intent);
        }
    }

    public abstract class BroadcastReceiver : Java.Lang.Object
    {
        public abstract void OnReceive(Context context, Intent intent);
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class BroadcastReceiverAttribute : Attribute
    {
        public bool Enabled { get; set; }
        public bool Exported { get; set; }
    }

    public class IntentFilter : Java.Lang.Object
    {
        public IntentFilter(string action) { Actions.Add(action); }
        public List<string> Actions { get; } = new List<string>();
    }

    public class Intent : Java.Lang.Object
    {
        private readonly Dictionary<string, object> _extras = new Dictionary<string, object>();

        public Intent(string action) { Action = action; }
        public string Action { get; }

        public Intent PutExtra(string name, string value) { _extras[name] = value; return this; }
        public Intent PutExtra(string name, int value) { _extras[name] = value; return this; }
        public string GetStringExtra(string name) => _extras.TryGetValue(name, out var v) ? v as string : null;
        public int GetIntExtra(string name, int defaultValue) => _extras.TryGetValue(name, out var v) && v is int i ? i : defaultValue;
    }
}

namespace Android.App
{
    public class Activity : Android.Content.Context
    {
        protected virtual void OnCreate(Android.OS.Bundle savedInstanceState) { }

        /// <summary>The phone starts the activity as Android would.</summary>
        public void Create(Android.OS.Bundle savedInstanceState)
        {
            Application.Context = this;
            OnCreate(savedInstanceState);
        }
    }

    public static class Application
    {
        public static Android.Content.Context Context { get; internal set; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ActivityAttribute : Attribute
    {
        public string Label { get; set; }
        public string Icon { get; set; }
        public string Theme { get; set; }
        public bool MainLauncher { get; set; }
    }
}
