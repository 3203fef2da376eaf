/*
 * Exposes an integer version number for data objects that carry one.
 */
namespace BRATEDOR.BELRAVEL.Common.Client.Data
{
    public interface IVersionedData
    {
        int Version { get; }
    }
}
