namespace BRATEDOR.Common.Globalization.Units
{
    /// <summary>
    /// Rounding steps of an area.
    /// </summary>
    public enum AreaStep
    {
        Meter2,
        DeciMeter2
    }
}
