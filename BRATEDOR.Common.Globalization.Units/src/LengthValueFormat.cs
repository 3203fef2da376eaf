namespace BRATEDOR.Common.Globalization.Units
{
    /// <summary>
    /// Display formats of a length held in meters. CurrentUnitIs has no format of its own and shows the
    /// plain value; the stored setting defaults to (LengthValueFormat)2, Meter.
    /// </summary>
    public enum LengthValueFormat
    {
        CurrentUnitIs,
        MilliMeter,
        Meter,
        ImperialFraction,
        ImperialFractionLong,
        ImperialDecimalFoot,
        ImperialDecimalInch,
        ImperialNoFraction,
        ImperialNoFractionLong
    }
}
