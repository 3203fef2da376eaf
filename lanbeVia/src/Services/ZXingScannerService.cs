/*
 * Camera scanner built on ZXing's MobileBarcodeScanner. Activation only toggles a flag.
 * StartScanner raises ReadStarted, waits for a scan, and then raises BarcodeReaded with the
 * decoded text or ReadCanceled. StopScanner does nothing, so a running scan cannot be ended
 * through this class.
 */
using System;
using BRATEDOR.Stockyard.Common.Services;
using Xamarin.Forms;
using ZXing;
using ZXing.Mobile;

namespace lanbeVia.Services;

public class ZXingScannerService : IBarcodeScannerService
{
    #region IBarcodeScannerService

    /// <summary>
    /// Fixed at true; this scanner never reports itself as disabled.
    /// </summary>
    public bool IsScannerEnabled { get; } = true;
    public bool IsScannerActivated { get; private set; }

    public void ActivateScanner()
    {
        IsScannerActivated = true;
    }

    public void DeactivateScanner()
    {
        IsScannerActivated = false;
    }

    /// <summary>
    /// The method is async void, so callers regain control as soon as the scan starts awaiting and
    /// learn the outcome only through the events. Any exception is caught here because none can be
    /// observed by the caller.
    /// </summary>
    public virtual async void StartScanner()
    {
        try
        {
            MobileBarcodeScanner scanner = new MobileBarcodeScanner();

            OnReadStarted(EventArgs.Empty);

            Result result = await scanner.Scan(new MobileBarcodeScanningOptions 
            {
                AutoRotate = true,
            });

            // A null result is treated the same as a cancel.
            if (result != null)
                OnBarcodeReaded(new BarcodeReadedEventArgs(result.Text));
            else
                OnReadCanceled(EventArgs.Empty);
        }
        catch (Exception)
        {
            // A failure raises ReadCanceled, so each ReadStarted raised here is followed by
            // BarcodeReaded or ReadCanceled.
            OnReadCanceled(EventArgs.Empty);
        }
    }

    public void StopScanner()
    {
    }

    public event EventHandler ReadStarted;
    protected virtual void OnReadStarted(EventArgs e)
    {
        ReadStarted?.Invoke(this, e);
    }

    public event EventHandler<BarcodeReadedEventArgs> BarcodeReaded;
    protected virtual void OnBarcodeReaded(BarcodeReadedEventArgs e)
    {
        BarcodeReaded?.Invoke(this, e);
    }

    public event EventHandler ReadCanceled;
    protected virtual void OnReadCanceled(EventArgs e)
    {
        ReadCanceled?.Invoke(this, e);
    }

    #endregion
}
