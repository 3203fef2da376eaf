/*
 * Joins package descriptions with commas for display. It returns an empty string when there are no
 * packages and plain text when no search is active. During a search, the packages matching the
 * search text are moved to the front and every occurrence of the text is styled.
 */
using System.Collections.Generic;
using System.Linq;
using lanbeVia.Common;
using lanbeVia.StorePosition;
using BRATEDOR.Stockyard.Common.Data;
using Xamarin.Forms;

namespace lanbeVia.Converter
{
    public class SearchPackagesToFormattedStringConverter : SearchResultToFormattedStringConverter<IEnumerable<IPackage>>
    {
        protected override FormattedString GetFormattedString(IEnumerable<IPackage> packages, ISearchParent searchParent)
        {
            if (packages == null || !packages.Any())
            {
                return "";
            }
            
            if (searchParent == null || !searchParent.IsSearchActive)
            {
                return string.Join(", ", packages.Select(p => p.Description));
            }

            // Sorting descending on a false-before-true comparison puts found packages first.
            // OrderByDescending is stable, so each group keeps its original order.
            packages = packages.OrderByDescending(p => p, new FoundComparer(searchParent.SearchText)).ToList();
            return GetFormattedStringFromText(string.Join(", ", packages.Select(p => p.Description)), searchParent);
        }

        private class FoundComparer : IComparer<IPackage>
        {
            public FoundComparer(string searchText)
            {
                SearchText = searchText;
            }

            private string SearchText { get; }

            public int Compare(IPackage x, IPackage y)
            {
                return StorePosListViewModel.IsFoundInStorePosList(x, SearchText).CompareTo(StorePosListViewModel.IsFoundInStorePosList(y, SearchText));
            }
        }
    }
}
