namespace BRATEDOR.Common.Globalization.Units
{
    /// <summary>
    /// Display formats of an area held in square meters.
    /// </summary>
    public enum AreaValueFormat
    {
        Meter2,
        SquareFoot,
        Foot2,
        SquareFootImperialFraction,
        Foot2ImperialFraction
    }
}
