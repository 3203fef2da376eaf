/*
 * Maps each LengthValueFormat to unit text for labels. GetUnitShortText gives the short unit, and
 * GetUnitShortName gives a capitalised long unit name followed by a localised suffix for the
 * decimal, fraction or no-fraction variant, plus a long marker where it applies. Any value not
 * handled yields "?" from both methods.
 */
namespace BRATEDOR.Common.Globalization.Units
	{
	public static class LengthValueFormatExtension
		{
		public static string GetUnitShortText(this LengthValueFormat lengthValueFormat)
			{
			switch (lengthValueFormat)
				{
				case LengthValueFormat.MilliMeter:
					return Unit.MilliMeter.GetShortText();
				case LengthValueFormat.Meter:
					return Unit.Meter.GetShortText();
				case LengthValueFormat.ImperialDecimalFoot:
					return Unit.Foot.GetShortText();
				case LengthValueFormat.ImperialFraction:
				case LengthValueFormat.ImperialFractionLong:
				case LengthValueFormat.ImperialDecimalInch:
				case LengthValueFormat.ImperialNoFraction:
				case LengthValueFormat.ImperialNoFractionLong:
					// All inch-based imperial formats share the inch symbol, including the
					// feet-and-inch fraction and no-fraction ones. Only the decimal-foot format
					// reports feet.
					return Unit.Inch.GetShortText();
				default:
					return "?";
				}
			}

		public static string GetUnitShortName(this LengthValueFormat lengthValueFormat)
			{
			switch (lengthValueFormat)
				{
				case LengthValueFormat.MilliMeter:
					return Unit.MilliMeter.GetCapLongText();
				case LengthValueFormat.Meter:
					return Unit.Meter.GetCapLongText();
				case LengthValueFormat.ImperialDecimalFoot:
					return Unit.Foot.GetCapLongText() + " - " + Properties.Resources.StrDecimalUnit;
				case LengthValueFormat.ImperialFraction:
					return Unit.Inch.GetCapLongText() + " - " + Properties.Resources.StrFractionUnit;
				case LengthValueFormat.ImperialFractionLong:
					// Long variants add the long-unit resource text in parentheses after the
					// fraction suffix.
					return Unit.Inch.GetCapLongText() + " - " + Properties.Resources.StrFractionUnit + " (" + Properties.Resources.StrLongUnit + ")";
				case LengthValueFormat.ImperialDecimalInch:
					return Unit.Inch.GetCapLongText() + " - " + Properties.Resources.StrDecimalUnit;
				case LengthValueFormat.ImperialNoFraction:
					return Unit.Inch.GetCapLongText() + " - " + Properties.Resources.StrNoFractionUnit;
				case LengthValueFormat.ImperialNoFractionLong:
					return Unit.Inch.GetCapLongText() + " - " + Properties.Resources.StrNoFractionUnit + " (" + Properties.Resources.StrLongUnit + ")";
				default:
					return "?";
				}
			}
		}
	}
