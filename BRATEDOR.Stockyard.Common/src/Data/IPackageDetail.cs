/*
 * Package details adding a read-only observable list of article assignments.
 */
using System.Collections.ObjectModel;

namespace BRATEDOR.Stockyard.Common.Data
{
    public interface IPackageDetail : IPackage
    {
        ReadOnlyObservableCollection<IPackageAssign> Articles { get; }
    }
}
