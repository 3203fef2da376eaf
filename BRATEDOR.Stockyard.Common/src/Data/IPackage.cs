/*
 * Package with integer id, key and description, three dimensions and a weight.
 */
namespace BRATEDOR.Stockyard.Common.Data
{
    public interface IPackage
    {
        int Id { get; }

        string Key { get; }

        string Description { get; }

        double Length { get; }

        double Width { get; }

        double Height { get; }

        double Weight { get; }
    }
}
