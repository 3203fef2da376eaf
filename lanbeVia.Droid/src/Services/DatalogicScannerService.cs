/*
 * Wraps the Datalogic BarcodeManager as the app's scanner service, turning its start, read and
 * stop callbacks into the ReadStarted, BarcodeReaded and ReadCanceled events. ActivateScanner
 * registers this object as a listener, and StartScanner then triggers a decode. A scan that stops
 * without a read in between is reported as canceled. DecodeExceptions are swallowed, so a failed
 * activation or deactivation leaves IsScannerActivated unchanged.
 */
using System;
using Com.Datalogic.Decode;
using Com.Datalogic.Device.Configuration;
using Com.Datalogic.Decode.Configuration;
using BRATEDOR.Stockyard.Common.Services;

namespace lanbeVia.Droid.Services
{
    public class DatalogicScannerService : Java.Lang.Object,
        IBarcodeScannerService,
        IReadListener,
        IStartListener,
        IStopListener
    {
        private readonly BarcodeManager _decoder;

        /// <summary>
        /// Set by OnRead and cleared by OnScanStarted, so OnScanStopped can tell a stop after a
        /// successful read from a canceled scan.
        /// </summary>
        private bool _isValidRead;

        public DatalogicScannerService() : this(new BarcodeManager())
        {
        }

        public DatalogicScannerService(BarcodeManager decoder)
        {
            _decoder = decoder;

            ScannerProperties scannerProps = ScannerProperties.Edit(_decoder);
            // Turning off keyboard wedge keeps decoded text from being typed as keystrokes, so it
            // reaches this class through OnRead instead.
            scannerProps.KeyboardWedge.Enable.Set(false);
            int result = scannerProps.Store(_decoder, true);       // Store() returns an integer, 0 on success
        }

        public bool IsScannerEnabled => _decoder != null;

        public bool IsScannerActivated { get; private set; }

        public void ActivateScanner()
        {
            try
            {
                // This guard makes repeated calls a no-op, so the listeners are added only once
                // per activation.
                if (IsScannerActivated)
                    return;

                _decoder.AddStartListener(this);
                _decoder.AddStopListener(this);
                _decoder.AddReadListener(this);

                IsScannerActivated = true;
            }
            catch (DecodeException)
            {
            }
        }

        public void DeactivateScanner()
        {
            try
            {
                if (!IsScannerActivated)
                    return;

                _decoder.RemoveStartListener(this);
                _decoder.RemoveStopListener(this);
                _decoder.RemoveReadListener(this);

                IsScannerActivated = false;
            }
            catch (DecodeException)
            {
            }
        }

        public void StartScanner()
        {
            try
            {
                int result = _decoder.StartDecode();
            }
            catch (DecodeException)
            {
            }
        }

        public void StopScanner()
        {
        }

        public event EventHandler ReadStarted;

        public event EventHandler<BarcodeReadedEventArgs> BarcodeReaded;

        public event EventHandler ReadCanceled;

        public void OnRead(IDecodeResult result)
        {
            _isValidRead = true;
            // The flag is set before decoding is stopped, so an OnScanStopped that follows this
            // read does not raise ReadCanceled.
            _decoder.StopDecode();

            BarcodeReaded?.Invoke(this, new BarcodeReadedEventArgs(result.Text));
        }

        public void OnScanStarted()
        {
            _isValidRead = false;
            ReadStarted?.Invoke(this, EventArgs.Empty);
        }

        public void OnScanStopped()
        {
            if (!_isValidRead)
                ReadCanceled?.Invoke(this, EventArgs.Empty);
        }
    }
}
