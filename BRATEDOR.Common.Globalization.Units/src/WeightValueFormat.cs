namespace BRATEDOR.Common.Globalization.Units
{
    /// <summary>
    /// Display formats of a weight held in kilograms.
    /// </summary>
    public enum WeightValueFormat
    {
        Kilogram,
        Tonne,
        KilogramOrTonne,
        Pound,
        PoundImperialFraction
    }
}
