/*
 * Maps time-per-area value formats to unit display texts, sharing the hours-per-square-foot unit
 * between the decimal and fraction formats.
 */
namespace BRATEDOR.Common.Globalization.Units
{
	public static class TimePerAreaValueFormatExtension
	{
		public static string GetUnitShortText(this TimePerAreaValueFormat timePerAreaFormat)
		{
			switch (timePerAreaFormat)
			{
			case TimePerAreaValueFormat.HoursPerMeter2:
				return Unit.HoursPerMeter2.GetShortText();
			case TimePerAreaValueFormat.HoursPerFoot2:
			case TimePerAreaValueFormat.HoursPerFoot2ImperialFraction:
				return Unit.HoursPerFoot2.GetShortText();
			// Unknown formats yield "?" rather than throwing, unlike the Unit lookups.
			default:
				return "?";
			}
		}

		public static string GetUnitShortName(this TimePerAreaValueFormat timePerAreaFormat)
		{
			switch (timePerAreaFormat)
			{
			case TimePerAreaValueFormat.HoursPerMeter2:
				return Unit.HoursPerMeter2.GetCapLongText();
			case TimePerAreaValueFormat.HoursPerFoot2:
				// Decimal and fraction formats share one unit name, so a resource suffix tells
				// them apart.
				return Unit.HoursPerFoot2.GetCapLongText() + " - " + Properties.Resources.StrDecimalUnit;
			case TimePerAreaValueFormat.HoursPerFoot2ImperialFraction:
				return Unit.HoursPerFoot2.GetCapLongText() + " - " + Properties.Resources.StrFractionUnit;
			default:
				return "?";
			}
		}
	}
}
