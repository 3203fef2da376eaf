/*
 * Formats double or float lengths as text through LengthValueFormatProvider, using the format,
 * decimal places and unit flag set on the converter. Only the format is a bindable property, so it
 * alone can follow a binding; DecimalPlaces and AddUnit are plain values.
 */
using System;
using System.Globalization;
using BRATEDOR.Common.Globalization.Units;
using Xamarin.Forms;

namespace lanbeVia.Converter
{
    public class LengthValueToStringConverter : BindableObject, IValueConverter
    {
        public static readonly BindableProperty LengthValueFormatProperty = BindableProperty.Create(nameof(LengthValueFormat), typeof(LengthValueFormat), typeof(LengthValueToStringConverter), LengthValueFormat.CurrentUnitIs);

        public LengthValueFormat LengthValueFormat
        {
            get => (LengthValueFormat)GetValue(LengthValueFormatProperty);
            set => SetValue(LengthValueFormatProperty, value);
        }

        public DecimalPlaces DecimalPlaces { get; set; } = DecimalPlaces.ThreeDecimals;

        public bool AddUnit { get; set; }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is double doubleValue)
            {
                return LengthValueFormatProvider.GetValueAsString(LengthValueFormat, doubleValue, DecimalPlaces, AddUnit);
            }
            if (value is float floatValue)
            {
                return LengthValueFormatProvider.GetValueAsString(LengthValueFormat, floatValue, DecimalPlaces, AddUnit);
            }
            // Any other type, including boxed integers and null, gives null instead of text, and
            // ConvertBack always returns null.
            return null;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return null;
        }
    }
}
