/*
 * Barcode scanner control with enabled and activated flags, activate and deactivate, start and
 * stop. Events report a read starting, a barcode read and a read canceled.
 */
using System;

namespace BRATEDOR.Stockyard.Common.Services
{
    public interface IBarcodeScannerService
    {
        bool IsScannerEnabled { get; }

        bool IsScannerActivated { get; }
        void ActivateScanner();
        void DeactivateScanner();

        void StartScanner();
        void StopScanner();

        event EventHandler ReadStarted;
        event EventHandler<BarcodeReadedEventArgs> BarcodeReaded;
        event EventHandler ReadCanceled;
    }
}
