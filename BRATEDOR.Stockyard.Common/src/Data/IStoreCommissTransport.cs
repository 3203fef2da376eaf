/*
 * Store commission bundled with a transport guarded by IsTransportValid, plus a reset for that
 * transport.
 */
namespace BRATEDOR.Stockyard.Common.Data
{
    public interface IStoreCommissTransport
    {
        IStoreCommiss StoreCommiss { get; }

        bool IsTransportValid { get; }
        ITransport Transport { get; }

        void ResetTransport();
    }
}
