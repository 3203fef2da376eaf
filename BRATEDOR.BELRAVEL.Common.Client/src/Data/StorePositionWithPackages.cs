/*
 * Concrete StorePositionWithPackagesBase that passes its position and packages straight to the
 * base and makes SetMarked do nothing.
 */
using BRATEDOR.Stockyard.Common.Data;

namespace BRATEDOR.BELRAVEL.Common.Client.Data
{
    public class StorePositionWithPackages : StorePositionWithPackagesBase
    {
        public StorePositionWithPackages(IStorePosition parent, System.Collections.Generic.IEnumerable<IPackage> packages)
            : base(parent, packages)
        {
        }

        public override void SetMarked(string[] markByTextList)
        {
        }
    }
}
