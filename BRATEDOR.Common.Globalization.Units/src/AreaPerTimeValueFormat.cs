namespace BRATEDOR.Common.Globalization.Units
{
    /// <summary>
    /// Display formats of an area per hour held in square meters per hour.
    /// </summary>
    public enum AreaPerTimeValueFormat
    {
        Meter2PerHour,
        Foot2PerHour,
        Foot2ImperialFractionPerHour
    }
}
