/*
 * Transport with a state and with source and destination store positions.
 */
using BRATEDOR.Stockyard.Common.Enum;

namespace BRATEDOR.Stockyard.Common.Data
{
    public interface ITransport
    {
        int Id { get; }
        string Key { get; }

        TransportState State { get; }

        IStorePosition Source { get; }
        IStorePosition Destination { get; }
    }
}
