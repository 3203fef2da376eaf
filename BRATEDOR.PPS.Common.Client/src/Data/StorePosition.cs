/*
 * Converts one of five versions of a store position record into a client store position with its
 * store id, description and matrix coordinates. Versions 1 and 2 read ID and Bezeichnung, later
 * ones Id and Description. Every version builds the key as "#" plus the id. No version supplies a
 * bolt height: IsBoltHeightValid is constant false and BoltHeight keeps 0.
 */
using BRATEDOR.PPS.ServiceContract.Data;
using BRATEDOR.Stockyard.Common.Data;
using StorePositionV1 = BRATEDOR.PPS.ServiceContract.Data.LagerplatzV1;
using StorePositionV2 = BRATEDOR.PPS.ServiceContract.Data.LagerplatzV2;
using StorePositionV3 = BRATEDOR.PPS.ServiceContract.Data.LagerplatzV3;
using StorePositionV4 = BRATEDOR.PPS.ServiceContract.Data.LagerplatzV4;
using StorePositionV5 = BRATEDOR.PPS.ServiceContract.Data.LagerplatzV5;

namespace BRATEDOR.PPS.Common.Client.Data
{
    public class StorePosition : IStorePosition, IVersionedData
    {
        #region Constructor

        public StorePosition(StorePositionV1 source)
            : this(1, source.ID, $"#{source.ID}", source.StoreId, source.Bezeichnung, source.X, source.Y)
        {
        }

        public StorePosition(StorePositionV2 source)
            : this(2, source.ID, $"#{source.ID}", source.StoreId, source.Bezeichnung, source.X, source.Y)
        {
        }

        public StorePosition(StorePositionV3 source)
            : this(3, source.Id, $"#{source.Id}", source.StoreId, source.Description, source.X, source.Y)
        {
        }

        public StorePosition(StorePositionV4 source)
            : this(4, source.Id, $"#{source.Id}", source.StoreId, source.Description, source.X, source.Y)
        {
        }

        public StorePosition(StorePositionV5 source)
            : this(5, source.Id, $"#{source.Id}", source.StoreId, source.Description, source.X, source.Y)
        {
        }

        private StorePosition(int version, int id, string key, int storeId, string description, int xMatrixPosition, int yMatrixPosition)
        {
            this.Version = version;
            this.Id = id;
            this.Key = key;
            this.StoreId = storeId;
            this.Description = description;
            this.XMatrixPosition = xMatrixPosition;
            this.YMatrixPosition = yMatrixPosition;
        }

        #endregion constructor

        #region IVersionedData
        private int Version { get; }
        int IVersionedData.Version => this.Version;
        #endregion

        #region Properties

        public int Id { get; }
        public string Key { get; }
        public int StoreId { get; }
        public string Description { get; }
        public int XMatrixPosition { get; }
        public int YMatrixPosition { get; }
        public bool IsBoltHeightValid { get { return false; } }
        public double BoltHeight { get; }
        #endregion

        #region Public Methods

        /// <summary>
        /// Because Key is "#" plus Id, the id appears twice; id 12 and description "Row A" give
        /// "#12, #12: Row A".
        /// </summary>
        public override string ToString()
        {
            return $"#{this.Id}, {this.Key}: {this.Description}";
        }

        #endregion
    }
}
