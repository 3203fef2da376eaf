namespace BRATEDOR.Common.Globalization.Units
{
    /// <summary>
    /// Rounding steps of a volume.
    /// </summary>
    public enum VolumeStep
    {
        Meter3,
        Liter
    }
}
