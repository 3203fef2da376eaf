/*
 * Wraps whichever barcode scanner the platform supplies. At construction it asks the Xamarin.Forms
 * DependencyService for an IBarcodeScannerDependencyService. It falls back to a
 * ZXingScannerService when none is registered or it returns no scanner. Every property, method and
 * event then forwards to that inner scanner.
 */
using System;
using BRATEDOR.Stockyard.Common.Services;
using Xamarin.Forms;

namespace lanbeVia.Services;

public class BarcodeScannerService : IBarcodeScannerService
{
    public BarcodeScannerService()
    {
        // The null-conditional call covers a missing registration. The check below covers a
        // registered dependency that hands back null.
        Service = DependencyService.Get<IBarcodeScannerDependencyService>()?.GetBarcodeScannerService();

        if (Service == null)
            Service = new ZXingScannerService();
    }

    private IBarcodeScannerService Service { get; }

    #region IBarcodeScannerService

    public bool IsScannerEnabled
    {
        get { return Service.IsScannerEnabled; }
    }

    public bool IsScannerActivated
    {
        get { return Service.IsScannerActivated; }
    }

    public void ActivateScanner()
    {
        Service.ActivateScanner();
    }

    public void DeactivateScanner()
    {
        Service.DeactivateScanner();
    }

    public void StartScanner()
    {
        Service.StartScanner();
    }

    public void StopScanner()
    {
        Service.StopScanner();
    }

    /// <summary>
    /// Handlers are attached to the inner scanner itself, so the sender they receive is whatever
    /// object that scanner passes when raising the event.
    /// </summary>
    public event EventHandler ReadStarted
    {
        add { Service.ReadStarted += value; }
        remove { Service.ReadStarted -= value; }
    }

    public event EventHandler<BarcodeReadedEventArgs> BarcodeReaded
    {
        add { Service.BarcodeReaded += value; }
        remove { Service.BarcodeReaded -= value; }
    }

    public event EventHandler ReadCanceled
    {
        add { Service.ReadCanceled += value; }
        remove { Service.ReadCanceled -= value; }
    }

    #endregion
}
