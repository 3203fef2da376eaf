/*
 * Maps each force display format to text for its unit. GetUnitShortText gives the short symbol and
 * GetUnitShortName gives the capitalised long name. Unlike the area formats, no decimal or
 * fraction suffix is added, since each format has only one unit. Unlisted values return "?".
 */
namespace BRATEDOR.Common.Globalization.Units
{
    public static class ForceValueFormatExtension
    {
        public static string GetUnitShortText(this ForceValueFormat forceValueFormat)
        {
            switch (forceValueFormat)
            {
                case ForceValueFormat.Newton:
                    return Unit.Newton.GetShortText();

                case ForceValueFormat.KiloNewton:
                    return Unit.KiloNewton.GetShortText();

                case ForceValueFormat.Kip:
                    return Unit.Kip.GetShortText();
            }
            // "?" is returned in place of an exception, so labels still render for unmapped
            // formats.
            return "?";
        }

        public static string GetUnitShortName(this ForceValueFormat forceValueFormat)
        {
            switch (forceValueFormat)
            {
                case ForceValueFormat.Newton:
                    return Unit.Newton.GetCapLongText();

                case ForceValueFormat.KiloNewton:
                    return Unit.KiloNewton.GetCapLongText();

                case ForceValueFormat.Kip:
                    return Unit.Kip.GetCapLongText();
            }
            return "?";
        }
    }
}
