/*
 * Turns one of five versions of a store group record into a client store with an id, a display
 * text and its source version. Every version supplies only an id and a name, and the name serves
 * as both Key and Description.
 */
using BRATEDOR.Stockyard.Common.Data;
using StoreV1 = BRATEDOR.PPS.ServiceContract.Data.LagerplatzGruppeV1;
using StoreV2 = BRATEDOR.PPS.ServiceContract.Data.LagerplatzGruppeV2;

namespace BRATEDOR.PPS.Common.Client.Data
{
    public class Store : IStore, IVersionedData
    {
        #region Constructor

        public Store(StoreV1 entity)
            : this(1, entity.ID, entity.Name, entity.Name)
        {
        }

        public Store(StoreV2 entity)
            :this(2, entity.ID, entity.Name, entity.Name)
        {
        }

        public Store(BRATEDOR.PPS.ServiceContract.Data.LagerplatzGruppeV3 entity)
            : this(3, entity.Id, entity.Name, entity.Name)
        {
        }

        public Store(BRATEDOR.PPS.ServiceContract.Data.LagerplatzGruppeV4 entity)
            : this(4, entity.Id, entity.Name, entity.Name)
        {
        }

        public Store(BRATEDOR.PPS.ServiceContract.Data.LagerplatzGruppeV5 entity)
            : this(5, entity.Id, entity.Name, entity.Name)
        {
        }

        private Store(int version, int id, string key, string description)
        {
            this.Id = id;
            this.Key = key;
            this.Description = description;
            this.Version = version;
        }

        #endregion constructor

        #region IVersionedData

        private int Version { get; }

        int IVersionedData.Version => this.Version;

        #endregion

        #region Properties

        public int Id { get; }

        public string Key { get; }

        public string Description { get; }

        #endregion

        #region Public Methods

        /// <summary>
        /// Returns the store's name, the same text as Key.
        /// </summary>
        public override string ToString()
        {
            return this.Description;
        }

        #endregion
    }
}
