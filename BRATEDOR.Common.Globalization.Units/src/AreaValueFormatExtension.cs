/*
 * Maps each area display format to text for its unit. SquareFoot and Foot2 are separate symbols,
 * and each has a decimal and an imperial-fraction variant. GetUnitShortText gives just the symbol,
 * and GetUnitShortName gives the capitalised long name. For every foot variant, GetUnitShortName
 * also appends a decimal or fraction label. Unlisted values return "?".
 */
namespace BRATEDOR.Common.Globalization.Units
{
    public static class AreaValueFormatExtension
    {
        public static string GetUnitShortText(this AreaValueFormat areaValueFormat)
        {
            switch (areaValueFormat)
            {
                case AreaValueFormat.Meter2:
                    return Unit.Meter2.GetShortText();
                // Both SquareFoot formats share one symbol, and so do both Foot2 formats. The
                // decimal or fraction choice only shows up in GetUnitShortName.
                case AreaValueFormat.SquareFoot:
                case AreaValueFormat.SquareFootImperialFraction:
                    return Unit.SquareFoot.GetShortText();
                case AreaValueFormat.Foot2:
                case AreaValueFormat.Foot2ImperialFraction:
                    return Unit.Foot2.GetShortText();
            }
            return "?";
        }

        public static string GetUnitShortName(this AreaValueFormat areaValueFormat)
        {
            switch (areaValueFormat)
            {
                case AreaValueFormat.Meter2:
                    return Unit.Meter2.GetCapLongText();
                // Meter2 has no suffix because it has only a decimal variant; every foot format
                // names its number style.
                case AreaValueFormat.SquareFoot:
                    return Unit.SquareFoot.GetCapLongText() + " - " + Properties.Resources.StrDecimalUnit;
                case AreaValueFormat.Foot2:
                    return Unit.Foot2.GetCapLongText() + " - " + Properties.Resources.StrDecimalUnit;
                case AreaValueFormat.SquareFootImperialFraction:
                    return Unit.SquareFoot.GetCapLongText() + " - " + Properties.Resources.StrFractionUnit;
                case AreaValueFormat.Foot2ImperialFraction:
                    return Unit.Foot2.GetCapLongText() + " - " + Properties.Resources.StrFractionUnit;
            }
            return "?";
        }
    }
}
