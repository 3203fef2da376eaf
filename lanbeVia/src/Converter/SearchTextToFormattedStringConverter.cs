/*
 * Highlights the search text inside a single description string. It gives an empty string for null
 * or empty input, and the unchanged text when there is no search parent or no active search.
 */
using Xamarin.Forms;

namespace lanbeVia.Converter
{
    public class SearchTextToFormattedStringConverter : SearchResultToFormattedStringConverter<string>
    {
        protected override FormattedString GetFormattedString(string description, Common.ISearchParent searchParent)
        {
            if (string.IsNullOrEmpty(description))
            {
                return "";
            }

            if (searchParent == null || !searchParent.IsSearchActive)
            {
                return description;
            }

            return GetFormattedStringFromText(description, searchParent);
        }
    }
}
