namespace BRATEDOR.Common.Globalization.Units
{
    /// <summary>
    /// Display formats of hours per area held in hours per square meter.
    /// </summary>
    public enum TimePerAreaValueFormat
    {
        HoursPerMeter2,
        HoursPerFoot2,
        HoursPerFoot2ImperialFraction
    }
}
