/*
 * Negates bool values; null, non-bool input and every ConvertBack give null.
 */
namespace lanbeVia.Converter
{
    public class NegativeBoolValueConverter : GenericConverter<bool, bool>
    {
        public static readonly NegativeBoolValueConverter Default = new NegativeBoolValueConverter();

        public NegativeBoolValueConverter() : base(b => !b) { }
    }
}
