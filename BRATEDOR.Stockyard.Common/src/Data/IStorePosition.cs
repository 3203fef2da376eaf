/*
 * Store position inside a store, with integer matrix coordinates and a bolt height guarded by
 * IsBoltHeightValid.
 */
namespace BRATEDOR.Stockyard.Common.Data
{
    public interface IStorePosition
    {
        int Id { get; }
        string Key { get; }

        int StoreId { get; }
        string Description { get; }

        int XMatrixPosition { get; }
        int YMatrixPosition { get; }

        bool IsBoltHeightValid { get; }
        double BoltHeight { get; }
    }
}
