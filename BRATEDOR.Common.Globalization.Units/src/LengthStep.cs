namespace BRATEDOR.Common.Globalization.Units
{
    /// <summary>
    /// Rounding steps of a length.
    /// </summary>
    public enum LengthStep
    {
        Meter,
        DeciMeter,
        CentiMeter,
        MilliMeter
    }
}
