/*
 * Turns a StoreV1 record into an immutable IStore with version 1, holding an int id, a text Key
 * and a Description; ToString joins all three.
 */
using BRATEDOR.Stockyard.Common.Data;

using BRATEDOR.BELRAVEL.ServiceContract.Data;

namespace BRATEDOR.BELRAVEL.Common.Client.Data
{
    public class Store : IStore, IVersionedData
    {
        #region Constructor ---------------------------------------

        public Store(StoreV1 source)
            : this(1, source.StoreId, source.Description)
        { }

        private Store(int version, uint storeId, string description)
        {
            Version = version;

            // The cast is unchecked, so store ids above int.MaxValue become negative.
            this.Id = (int)storeId;
            // Key is the bare id text: id 7 gives "7", while Package would give "#7".
            this.Key = $"{storeId}";
            this.Description = description;
        }
        #endregion ------------------------------------------------

        #region IStore Members ------------------------------------

        private int Version { get; }

        int IVersionedData.Version => Version;

        public int Id { get; }

        public string Key { get; }

        public string Description { get; }
        #endregion ------------------------------------------------

        public override string ToString()
        {
            // For example, id 7 with description "Main" gives "#7, 7: Main".
            return $"#{Id}, {Key}: {Description}";
        }
    }
}
