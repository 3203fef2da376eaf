/*
 * Base for converters that render a search result as a FormattedString with the search text
 * highlighted. The search state comes from the binding context of the object passed as converter
 * parameter. Subclasses build the text and call the span splitter when a search is active.
 */
using System;
using System.Globalization;
using BRATEDOR.Stockyard.Common.Data;
using Xamarin.Forms;

namespace lanbeVia.Converter
{
    public abstract class SearchResultToFormattedStringConverter<TSource> : IValueConverter
    {
        public Style FoundTextStyle { get; set; }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Null is passed through to the subclass, which handles it; values of another type
            // give an empty string.
            if (value == null || value is TSource)
            {
                return GetFormattedString((TSource)value, (parameter as BindableObject)?.BindingContext as Common.ISearchParent);
            }

            return "";
        }
        protected abstract FormattedString GetFormattedString(TSource source, Common.ISearchParent searchParent);

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return null;
        }

        protected FormattedString GetFormattedStringFromText(string sourceText, Common.ISearchParent searchParent)
        {
            FormattedString formattedString = new FormattedString();

            int searchTextLength = searchParent.SearchText.Length;
            int parsedLength = 0;
            // Example: "Steel, steel bar" with the search "steel" gives styled "Steel", plain ",
            // ", styled "steel" and plain " bar". Matches ignore case, but each span keeps the
            // casing of the source text.
            while (parsedLength < sourceText.Length)
            {
                var currentIndex = sourceText.IndexOf(searchParent.SearchText, parsedLength, StringComparison.CurrentCultureIgnoreCase);
                var notFoundLength = (currentIndex >= 0 ? currentIndex : sourceText.Length) - parsedLength;
                if (notFoundLength > 0)
                {
                    formattedString.Spans.Add(new Span { Text = sourceText.Substring(parsedLength, notFoundLength) });
                }

                if (currentIndex < 0)
                {
                    break;
                }
                formattedString.Spans.Add(new Span { Text = sourceText.Substring(currentIndex, searchTextLength), Style = FoundTextStyle });
                parsedLength = currentIndex + searchTextLength;
            }

            return formattedString;
        }
    }
}
