/*
 * Store commission with a state, a priority, a source position and a planned destination position.
 */
using BRATEDOR.Stockyard.Common.Enum;

namespace BRATEDOR.Stockyard.Common.Data
{
    public interface IStoreCommiss
    {
        int Id { get; }
        string Key { get; }

        StoreCommissState State { get; }

        int Priority { get; }

        IStorePosition Source { get; }
        IStorePosition PlannedDestination { get; } 
    }
}
