// Stand-in for the Datalogic SDK's Com.Datalogic.Decode.BarcodeManager: the device's one scan engine and its listeners.
using System;
using System.Collections.Generic;

namespace Com.Datalogic.Decode
{
    /// <summary>
    /// Every BarcodeManager fronts the same scan engine, so listeners added through any of them hear
    /// it. The phone stand-in says whether the device has the engine (<see cref="ScannerPresent"/>)
    /// and presses its scanner key (<see cref="PressTrigger"/>).
    /// </summary>
    public class BarcodeManager
    {
        private static readonly object _sync = new object();
        private static readonly List<IStartListener> _startListeners = new List<IStartListener>();
        private static readonly List<IStopListener> _stopListeners = new List<IStopListener>();
        private static readonly List<IReadListener> _readListeners = new List<IReadListener>();
        private static bool _decoding;

        /// <summary>
        /// Whether this device is a Datalogic one. On any other device the manager cannot be made.
        /// </summary>
        public static bool ScannerPresent { get; set; }

        /// <summary>
        /// Stored keyboard wedge setting: on, as on a new device, until a ScannerProperties.Store.
        /// </summary>
        internal static bool KeyboardWedgeEnabled { get; set; } = true;

        public BarcodeManager()
        {
            if (!ScannerPresent)
                throw new DecodeException("No Datalogic scan engine on this device.");
        }

        public int AddStartListener(IStartListener listener) => Add(_startListeners, listener);

        public int RemoveStartListener(IStartListener listener) => Remove(_startListeners, listener);

        public int AddStopListener(IStopListener listener) => Add(_stopListeners, listener);

        public int RemoveStopListener(IStopListener listener) => Remove(_stopListeners, listener);

        public int AddReadListener(IReadListener listener) => Add(_readListeners, listener);

        public int RemoveReadListener(IReadListener listener) => Remove(_readListeners, listener);

        /// <summary>
        /// Switches the engine on; the start listeners hear of it unless it was already on.
        /// </summary>
        public int StartDecode()
        {
            IStartListener[] listeners;
            lock (_sync)
            {
                if (_decoding)
                    return 0;
                _decoding = true;
                listeners = _startListeners.ToArray();
            }
            foreach (IStartListener listener in listeners)
                listener.OnScanStarted();
            return 0;
        }

        /// <summary>
        /// Switches the engine off; the stop listeners hear of it unless it was already off.
        /// </summary>
        public int StopDecode()
        {
            IStopListener[] listeners;
            lock (_sync)
            {
                if (!_decoding)
                    return 0;
                _decoding = false;
                listeners = _stopListeners.ToArray();
            }
            foreach (IStopListener listener in listeners)
                listener.OnScanStopped();
            return 0;
        }

        /// <summary>
        /// The scanner key: the engine starts, reads <paramref name="code"/> when one is in view (not
        /// null) and hands it to the read listeners, then stops. Nothing in view ends in a stop
        /// without a read.
        /// </summary>
        public static void PressTrigger(string code)
        {
            BarcodeManager engine = new BarcodeManager();
            engine.StartDecode();
            if (code != null)
            {
                IReadListener[] listeners;
                lock (_sync)
                {
                    listeners = _readListeners.ToArray();
                }
                IDecodeResult result = new DecodeResult(code);
                foreach (IReadListener listener in listeners)
                    listener.OnRead(result);
            }
            engine.StopDecode();
        }

        private static int Add<T>(List<T> listeners, T listener)
        {
            lock (_sync)
            {
                if (!listeners.Contains(listener))
                    listeners.Add(listener);
            }
            return 0;
        }

        private static int Remove<T>(List<T> listeners, T listener)
        {
            lock (_sync)
            {
                listeners.Remove(listener);
            }
            return 0;
        }

        private sealed class DecodeResult : IDecodeResult
        {
            public DecodeResult(string text)
            {
                Text = text;
            }

            public string Text { get; }
        }
    }
}
