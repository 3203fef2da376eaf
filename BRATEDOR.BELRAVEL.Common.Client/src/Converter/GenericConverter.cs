/*
 * Adapts typed delegates to the Xamarin.Forms IValueConverter interface so a binding can convert
 * between TSource and TTarget. Convert calls the forward delegate for a TSource value and the
 * null-value delegate for null. ConvertBack calls the back delegate only for a TTarget value. Any
 * other input, or a case whose delegate is missing, yields null. targetType, parameter and culture
 * are never consulted.
 */
using System;
using System.Globalization;

using Xamarin.Forms;

namespace BRATEDOR.BELRAVEL.Common.Client.Converter
{
    public class GenericConverter<TSource, TTarget> : IValueConverter
    {
        private readonly Func<TSource, TTarget> _convertCallback;
        private readonly Func<TTarget, TSource> _convertBackCallback;
        private readonly Func<TTarget> _convertNullValueCallback;

        /// <summary>
        /// Only the forward delegate is positional. Leaving either optional delegate null makes the
        /// matching branch of Convert or ConvertBack fall through to null.
        /// </summary>
        public GenericConverter(Func<TSource, TTarget> convertCallback,
                                Func<TTarget> convertNullValueCallback = null, 
                                Func<TTarget, TSource> convertBackCallback = null)
        {
            _convertCallback = convertCallback;
            _convertNullValueCallback = convertNullValueCallback;
            _convertBackCallback = convertBackCallback;
        }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // A type pattern never matches null, so a null value always reaches the else-if
            // branch, even when TSource is a reference or nullable type.
            if (value is TSource sourceValue)
            {
                if (_convertCallback != null)
                {
                    return _convertCallback(sourceValue);
                }
            }
            else if (value == null)
            {
                if (_convertNullValueCallback != null)
                {
                    return _convertNullValueCallback();
                }
            }

            // Reached for a value of an unrelated type, or when the delegate for the matched case
            // was not supplied.
            return null;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // As in Convert, null never matches, and a null value always returns null here.
            if (value is TTarget targetValue)
            {
                if (_convertBackCallback != null)
                {
                    return _convertBackCallback(targetValue);
                }
            }

            return null;
        }
    }
}
