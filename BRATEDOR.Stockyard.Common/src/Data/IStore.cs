/*
 * Store identified by integer id, with key and description.
 */
namespace BRATEDOR.Stockyard.Common.Data
{
    public interface IStore
    {
        int Id { get; }
        string Key { get; }
        string Description { get; }
    }
}
