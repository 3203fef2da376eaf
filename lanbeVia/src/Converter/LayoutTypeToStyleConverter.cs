/*
 * Picks one of four settable styles by LayoutType, falling back to Default when the matching style
 * is unset. A value that is not a LayoutType, or a layout value outside the four cases, gives null
 * rather than Default. Converting back always gives null.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace lanbeVia.Converter
{
    public class LayoutTypeToStyleConverter : IValueConverter
    {
        public Style PhoneLandscape { get; set; }
        public Style PhonePortrait { get; set; }
        public Style TabletLandscape { get; set; }
        public Style TabletPortrait { get; set; }
        public Style Default { get; set; }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is Common.LayoutType layoutType)
            {
                switch (layoutType)
                {
                    case Common.LayoutType.PhoneLandscape:
                        return PhoneLandscape ?? Default;
                    case Common.LayoutType.PhonePortrait:
                        return PhonePortrait ?? Default;
                    case Common.LayoutType.TabletLandscape:
                        return TabletLandscape ?? Default;
                    case Common.LayoutType.TabletPortrait:
                        return TabletPortrait ?? Default;
                }
            }
            // Default is not used on this path, so bindings with such values get no style from
            // this converter.
            return null;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return null;
        }
    }
}
