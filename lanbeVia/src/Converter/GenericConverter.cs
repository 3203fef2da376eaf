/*
 * Adapts plain callbacks to the binding value converter interface. Convert and ConvertBack hand a
 * value to their callback only when it has the expected type; any other value, or a missing
 * callback, yields null. The two-type form can also map a null input through its own callback. The
 * three-type form passes the binding parameter, or the parameter type's default when the parameter
 * has another type.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace lanbeVia.Converter
{
    public class GenericConverter<TSource, TTarget> : IValueConverter
    {
        private readonly Func<TSource, TTarget> _convertCallback;
        private readonly Func<TTarget> _convertNullValueCallback;
        private readonly Func<TTarget, TSource> _convertBackCallback;

        public GenericConverter(Func<TSource, TTarget> convertCallback, Func<TTarget> convertNullValueCallback = null, Func<TTarget, TSource> convertBackCallback = null)
        {
            _convertCallback = convertCallback;
            _convertNullValueCallback = convertNullValueCallback;
            _convertBackCallback = convertBackCallback;
        }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // A null value never matches this type test, even for a nullable or reference TSource,
            // so nulls always reach the branch below.
            if (value is TSource source)
            {
                if (_convertCallback != null)
                {
                    return _convertCallback.Invoke(source);
                }
            }
            else if (value == null && _convertNullValueCallback != null)
            {
                return _convertNullValueCallback.Invoke();
            }
            // Reached for values of another type, for nulls when there is no null callback, and
            // for a matching value when there is no convert callback.
            return null;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // With no back callback, as when only a convert callback is given, every ConvertBack
            // returns null.
            if (value is TTarget target)
            {
                if (_convertBackCallback != null)
                {
                    return _convertBackCallback.Invoke(target);
                }
            }
            return null;
        }
    }

    public class GenericConverter<TSource, TTarget, TParameter> : IValueConverter
    {
        private readonly Func<TSource, TParameter, TTarget> _convertCallback;
        private readonly Func<TTarget, TParameter, TSource> _convertBackCallback;

        public GenericConverter(Func<TSource, TParameter, TTarget> convertCallback, Func<TTarget, TParameter, TSource> convertBackCallback = null)
        {
            _convertCallback = convertCallback;
            _convertBackCallback = convertBackCallback;
        }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is TSource source)
            {
                if (_convertCallback != null)
                {
                    // Example: with TParameter int, a XAML parameter given as the string "2" is
                    // not an int, so the callback gets 0.
                    return _convertCallback.Invoke(source, parameter is TParameter param ? param : default(TParameter));
                }
            }
            return null;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is TTarget target)
            {
                if (_convertBackCallback != null)
                {
                    return _convertBackCallback.Invoke(target, parameter is TParameter param ? param : default(TParameter));
                }
            }
            return null;
        }
    }
}
