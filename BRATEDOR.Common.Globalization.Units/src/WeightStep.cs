namespace BRATEDOR.Common.Globalization.Units
{
    /// <summary>
    /// Rounding steps of a weight.
    /// </summary>
    public enum WeightStep
    {
        Ton,
        Kilogram,
        Gram
    }
}
