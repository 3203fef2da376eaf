namespace BRATEDOR.Common.Globalization.Units
{
    /// <summary>
    /// Decimal places of a formatted value: F0 to F4 fixed (values 0 to 4, cast from a count), M1 to M4
    /// at most that many, All as many as needed. ThreeDecimals is F3.
    /// </summary>
    public enum DecimalPlaces
    {
        F0 = 0,
        F1 = 1,
        F2 = 2,
        F3 = 3,
        F4 = 4,
        M1,
        M2,
        M3,
        M4,
        All,
        ThreeDecimals = F3
    }
}
