namespace BRATEDOR.Common.Globalization.Units
{
    /// <summary>
    /// The units values are shown and typed in. _Undefined is the default, which the parsers read as
    /// "no unit matched".
    /// </summary>
    public enum Unit
    {
        _Undefined,
        Meter,
        DeciMeter,
        CentiMeter,
        MilliMeter,
        Foot,
        FootShort,
        Inch,
        InchShort,
        Meter2,
        SquareFoot,
        Foot2,
        Meter2PerHour,
        Foot2PerHour,
        HoursPerMeter2,
        HoursPerFoot2,
        Meter3,
        Liter,
        Foot3,
        Gram,
        Kilogram,
        Tonne,
        Pound,
        KilogramPerMeter2,
        PoundPerFoot2,
        Newton,
        KiloNewton,
        Kip
    }
}
