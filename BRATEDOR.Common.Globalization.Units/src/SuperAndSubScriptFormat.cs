namespace BRATEDOR.Common.Globalization.Units
{
    /// <summary>
    /// How raised and lowered digits (², ³ and fractions) are written.
    /// </summary>
    public enum SuperAndSubScriptFormat
    {
        Allowed,
        NotAllowed,
        Html
    }
}
