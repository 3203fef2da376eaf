using System;
using System.Threading.Tasks;

using BRATEDOR.Stockyard.Common.Data;
using BRATEDOR.Stockyard.Common.Enum;

using BRATEDOR.BELRAVEL.ServiceContract.Data;

using BRATEDOR.BELRAVEL.Common.Client.Enum;

namespace BRATEDOR.BELRAVEL.Common.Client.Data
{
    public class StoreCommiss : IStoreCommiss, IVersionedData
    {
        #region Constructor ---------------------------------------

        /// <summary>
        /// Maps a service store commission to a version 1 model. Source and planned destination
        /// are resolved through the callback while constructing, so the caller loads the store
        /// position cache first; an unknown position id gives null.
        /// </summary>
        public StoreCommiss(StoreCommissV1 source, Func<int, Task<IStorePosition>> getStorePositionCallback)
            : this(
                  1,
                  source.Id, source.StoreCommissId,
                  source.State.UnderlyingValue,
                  source.Priority,
                  getStorePositionCallback(source.SourcePosition_Id).GetAwaiter().GetResult(),
                  getStorePositionCallback(source.PlannedDestPosition_Id).GetAwaiter().GetResult())
        {
        }

        private StoreCommiss(int version, int id, uint storeCommissId, ushort state, ushort priority,
                             IStorePosition source, IStorePosition plannedDestination)
        {
            Version = version;
            Id = id;
            // The key is the commission number, for example 4711 gives "4711".
            Key = $"{storeCommissId}";
            State = new StoreCommissState(state, StoreCommissStateHandler.DefaultV1);
            Priority = priority;
            Source = source;
            PlannedDestination = plannedDestination;
        }

        #endregion ------------------------------------------------

        #region IStoreCommiss Members -----------------------------

        private int Version { get; }

        int IVersionedData.Version => Version;

        public int Id { get; }

        public string Key { get; }

        public StoreCommissState State { get; }

        public int Priority { get; }

        public IStorePosition Source { get; }

        public IStorePosition PlannedDestination { get; }

        #endregion ------------------------------------------------

        public override string ToString()
        {
            return $"#{Id}, {Key}";
        }
    }
}
