/*
 * Converts a StorePositionV1 record into an immutable IStorePosition with version 1. The private
 * constructor keeps the signed id as given and casts the store id and the X and Y matrix positions
 * from uint to int. It builds Key from the zero-padded store and position numbers and sets
 * IsBoltHeightValid to true for every position created here. ToString joins id, key and
 * description.
 */
using BRATEDOR.Stockyard.Common.Data;

using BRATEDOR.BELRAVEL.ServiceContract.Data;

namespace BRATEDOR.BELRAVEL.Common.Client.Data
{
    public class StorePosition : IStorePosition, IVersionedData
    {
        #region Constructor -----------------------------------

        public StorePosition(StorePositionV1 source) 
            : this(1, 
                  source.Id, source.StoreId, source.PosId,
                  source.Description, 
                  source.XDescription, source.YDescription, source.ZDescription, 
                  source.State.UnderlyingValue, 
                  source.PosTyp.UnderlyingValue,source.ObjectType,
                  source.BoltHeight,
                  source.XMatrixPosition,source.YMatrixPosition,source.ZMatrixPosition,
                  source.ElectronicId)
        {
        }

        private StorePosition(int version, int id,
                             uint storeId, uint posId,
                             string description, string xDescription, string yDescription, string zDescription, 
                             ushort state, ushort posTyp,uint objectType, 
                             double boltHeight,
                             uint xMatrixPosition, uint yMatrixPosition, uint zMatrixPosition,
                             string electronicId)
        {
            Version = version;
            Id = id;
            // Store id 3 and position 17 give "03/017". Wider numbers are not cut: 123 and 4567
            // give "123/4567".
            Key = $"{storeId:00}/{posId:000}";
            Description = description;
            StoreId = (int)storeId;

            // These casts are unchecked, so values above int.MaxValue become negative.
            XMatrixPosition = (int)xMatrixPosition;
            YMatrixPosition = (int)yMatrixPosition;
            // Set to true whatever boltHeight holds, so a bolt height of 0 still counts as valid.
            IsBoltHeightValid = true;
            BoltHeight = boltHeight;
        }
        #endregion -------------------------------------------

        #region IStorePosition Members -----------------------

        private int Version { get; }

        int IVersionedData.Version => Version;

        public int Id { get; }

        public string Key { get; }

        public int StoreId { get; }

        public string Description { get; }

        public int XMatrixPosition { get; }

        public int YMatrixPosition { get; }

        public bool IsBoltHeightValid { get; }

        public double BoltHeight { get; }
        #endregion -------------------------------------------

        public override string ToString()
        {
            // For example, Id 15, Key "03/017" and description "A" give "#15, 03/017: A".
            return $"#{Id}, {Key}: {Description}";
        }
    }
}
