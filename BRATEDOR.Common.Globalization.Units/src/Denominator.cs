namespace BRATEDOR.Common.Globalization.Units
{
    /// <summary>
    /// The denominator fractions are rounded to; the value is the denominator itself.
    /// </summary>
    public enum Denominator
    {
        D16 = 16
    }
}
