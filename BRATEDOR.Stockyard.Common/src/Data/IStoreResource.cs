/*
 * Store resource with key, description and an identification number.
 */
namespace BRATEDOR.Stockyard.Common.Data
{
    public interface IStoreResource
    {
        int Id { get; }
        string Key { get; }
        string Description { get; }

        string IdentificationNumber { get; }
    }
}
