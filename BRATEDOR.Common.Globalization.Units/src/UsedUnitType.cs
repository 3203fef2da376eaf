namespace BRATEDOR.Common.Globalization.Units
{
    /// <summary>
    /// The unit policy: Only* allows one system's formats, Default* allows all and prefers one system;
    /// Default resolves to OnlySI.
    /// </summary>
    public enum UsedUnitType
    {
        Default,
        OnlySI,
        OnlyIU,
        DefaultSI,
        DefaultIU
    }
}
