namespace BRATEDOR.Common.Globalization.Units
{
    /// <summary>
    /// Display formats of a weight per area held in kilograms per square meter.
    /// </summary>
    public enum WeightPerAreaValueFormat
    {
        KilogramPerMeter2,
        PoundPerFoot2
    }
}
