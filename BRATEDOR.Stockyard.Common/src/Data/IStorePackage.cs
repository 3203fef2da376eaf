/*
 * Detailed package together with its store position.
 */
namespace BRATEDOR.Stockyard.Common.Data
{
    public interface IStorePackage
    {
        IStorePosition Position { get; }
        IPackageDetail Package { get; }
    }
}
