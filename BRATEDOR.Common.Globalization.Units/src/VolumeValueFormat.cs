namespace BRATEDOR.Common.Globalization.Units
{
    /// <summary>
    /// Display formats of a volume held in cubic meters.
    /// </summary>
    public enum VolumeValueFormat
    {
        Meter3,
        Liter,
        Foot3,
        Foot3ImperialFraction
    }
}
