namespace BRATEDOR.Common.Globalization.Units
{
    /// <summary>
    /// Rounding steps of a force.
    /// </summary>
    public enum ForceStep
    {
        Newton,
        KiloNewton
    }
}
