/*
 * Maps each area-per-time display format to text for its unit. GetUnitShortText gives the short
 * symbol, and GetUnitShortName gives the capitalised long name. For the foot formats,
 * GetUnitShortName also appends a decimal or fraction label from the resources. Any value not
 * listed falls through to "?".
 */
namespace BRATEDOR.Common.Globalization.Units
{
    public static class AreaPerTimeValueFormatExtension
    {
        public static string GetUnitShortText(this AreaPerTimeValueFormat areaPerTimeFormat)
        {
            switch (areaPerTimeFormat)
            {
                case AreaPerTimeValueFormat.Meter2PerHour:
                    return Unit.Meter2PerHour.GetShortText();
                case AreaPerTimeValueFormat.Foot2PerHour:
                // The decimal and fraction foot formats share one symbol, so only GetUnitShortName
                // tells them apart in the text.
                case AreaPerTimeValueFormat.Foot2ImperialFractionPerHour:
                    return Unit.Foot2PerHour.GetShortText();
            }
            return "?";
        }

        public static string GetUnitShortName(this AreaPerTimeValueFormat areaPerTimeFormat)
        {
            switch (areaPerTimeFormat)
            {
                case AreaPerTimeValueFormat.Meter2PerHour:
                    return Unit.Meter2PerHour.GetCapLongText();
                case AreaPerTimeValueFormat.Foot2PerHour:
                    return Unit.Foot2PerHour.GetCapLongText() + " - " + Properties.Resources.StrDecimalUnit;
                case AreaPerTimeValueFormat.Foot2ImperialFractionPerHour:
                    return Unit.Foot2PerHour.GetCapLongText() + " - " + Properties.Resources.StrFractionUnit;
            }
            return "?";
        }
    }
}
