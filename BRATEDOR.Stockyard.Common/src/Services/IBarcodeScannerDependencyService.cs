/*
 * Gives access to the barcode scanner service.
 */
namespace BRATEDOR.Stockyard.Common.Services
{
    public interface IBarcodeScannerDependencyService
    {
        IBarcodeScannerService GetBarcodeScannerService();
    }
}
