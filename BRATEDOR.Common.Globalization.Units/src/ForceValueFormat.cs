namespace BRATEDOR.Common.Globalization.Units
{
    /// <summary>
    /// Display formats of a force held in kilonewtons.
    /// </summary>
    public enum ForceValueFormat
    {
        Newton,
        KiloNewton,
        Kip
    }
}
