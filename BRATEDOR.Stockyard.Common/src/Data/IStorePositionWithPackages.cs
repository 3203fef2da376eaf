/*
 * Searchable store position that also carries its packages and a package count. It has a marked
 * flag set from an array of mark texts.
 */
using System.Collections.ObjectModel;

namespace BRATEDOR.Stockyard.Common.Data
{
    public interface IStorePositionWithPackages : IStorePosition, ISearchableItem
    {
        bool ExistPackage { get; }
        int PackageCount { get; }
        ReadOnlyObservableCollection<IPackage> Packages { get; }

        void SetMarked(string[] markByTextList);
        bool IsMarked { get; }
    }
}
