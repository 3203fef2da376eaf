/*
 * Adapts two typed delegates to the Xamarin.Forms IValueConverter interface, so bindings can
 * convert in both directions without a dedicated converter class. Each direction calls its
 * delegate only when the value has the expected type and the delegate exists. Otherwise it returns
 * null. A parameter of another type is replaced by default(TParameter).
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace BRATEDOR.BELRAVEL.Common.Client.Converter
{
    public class GenericConverter<TSource, TTarget, TParameter> : IValueConverter
    {
        private readonly Func<TSource, TParameter, TTarget> _convertCallback;
        private readonly Func<TTarget, TParameter, TSource> _convertBackCallback;

        public GenericConverter(Func<TSource, TParameter, TTarget> convertCallback,
                                Func<TTarget, TParameter, TSource> convertBackCallback = null)
        {
            _convertCallback = convertCallback;
            _convertBackCallback = convertBackCallback;
        }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Example with TSource int: Convert(5, …) invokes the callback, while Convert("5", …)
            // or Convert(null, …) returns null, because `is` fails for null.
            return value is TSource && _convertCallback != null
                ? (object)_convertCallback.Invoke((TSource)value, parameter is TParameter ? (TParameter)parameter : default(TParameter))
                : null;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Without a convert-back callback, ConvertBack always returns null.
            return value is TTarget && _convertBackCallback != null
                ? (object)_convertBackCallback.Invoke((TTarget)value, parameter is TParameter ? (TParameter)parameter : default(TParameter))
                : null;
        }
    }
}
