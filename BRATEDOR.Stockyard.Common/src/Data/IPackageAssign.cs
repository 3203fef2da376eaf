/*
 * One article inside a package, with its amount and unit text.
 */
namespace BRATEDOR.Stockyard.Common.Data
{
    public interface IPackageAssign
    {
        IArticleInfo Article { get; }

        double Amount { get; }

        string AmountUnit { get; }
    }
}
