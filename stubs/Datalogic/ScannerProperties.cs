// Stand-in for the Datalogic SDK's Com.Datalogic.Decode.Configuration ScannerProperties and KeyboardWedge.
using Com.Datalogic.Decode;
using Com.Datalogic.Device.Configuration;

namespace Com.Datalogic.Decode.Configuration
{
    /// <summary>
    /// A copy of the engine's settings to edit; nothing changes on the engine until Store.
    /// </summary>
    public class ScannerProperties
    {
        private ScannerProperties()
        {
            KeyboardWedge = new KeyboardWedge(BarcodeManager.KeyboardWedgeEnabled);
        }

        public KeyboardWedge KeyboardWedge { get; }

        public static ScannerProperties Edit(BarcodeManager manager)
        {
            return new ScannerProperties();
        }

        /// <summary>
        /// Writes the edited settings to the engine; returns 0 on success. The engine is this
        /// machine's memory, so <paramref name="save"/> changes nothing.
        /// </summary>
        public int Store(BarcodeManager manager, bool save)
        {
            BarcodeManager.KeyboardWedgeEnabled = KeyboardWedge.Enable.Get();
            return 0;
        }
    }

    public class KeyboardWedge
    {
        internal KeyboardWedge(bool enabled)
        {
            Enable = new BooleanProperty(enabled);
        }

        public BooleanProperty Enable { get; }
    }
}
