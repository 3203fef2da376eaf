using System;
using System.Threading.Tasks;

using BRATEDOR.Stockyard.Common.Data;
using BRATEDOR.Stockyard.Common.Enum;

using BRATEDOR.BELRAVEL.ServiceContract.Data;

using BRATEDOR.BELRAVEL.Common.Client.Enum;

namespace BRATEDOR.BELRAVEL.Common.Client.Data
{
    public class Transport : ITransport, IVersionedData
    {
        #region Constructor ---------------------------------------

        /// <summary>
        /// Maps a service transport to a version 1 model. Source and destination are resolved
        /// through the callback while constructing, so the caller loads the store position cache
        /// first; an unknown position id gives null.
        /// </summary>
        public Transport(TransportV1 source, Func<int, Task<IStorePosition>> getStorePositionCallback)
            : this(
                  1,
                  source.Id, source.TransportId,
                  source.State.UnderlyingValue,
                  getStorePositionCallback(source.SourcePosition_Id).GetAwaiter().GetResult(),
                  getStorePositionCallback(source.DestinationPosition_Id).GetAwaiter().GetResult())
        {
        }

        private Transport(int version, int id, uint transportId, ushort state,
                          IStorePosition source, IStorePosition destination)
        {
            Version = version;
            Id = id;
            // The key is the transport number, for example 815 gives "815".
            Key = $"{transportId}";
            State = new TransportState(state, TransportStateHandler.DefaultV1);
            Source = source;
            Destination = destination;
        }

        #endregion ------------------------------------------------

        #region ITransport Members --------------------------------

        private int Version { get; }

        int IVersionedData.Version => Version;

        public int Id { get; }

        public string Key { get; }

        public TransportState State { get; }

        public IStorePosition Source { get; }

        public IStorePosition Destination { get; }

        #endregion ------------------------------------------------

        public override string ToString()
        {
            return $"#{Id}, {Key}";
        }
    }
}
