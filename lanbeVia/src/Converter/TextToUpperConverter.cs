namespace lanbeVia.Converter
{
    /// <summary>
    /// Upper-cases a text one way only; null or non-string input gives null.
    /// </summary>
    public class TextToUpperConverter : GenericConverter<string, string>
    {
        public TextToUpperConverter() : base(s => s.ToUpper()) { }
    }
}
