/*
 * Formats and parses lengths held in meters. Format takes a number from arg, picks decimal places
 * for the configured LengthValueFormat, and passes both to the static GetValueAsString.
 * GetValueAsString writes metric values directly and routes imperial ones through ImperialLength,
 * as decimal feet or inches, fractional inches, or rounded whole inches. TryParse runs
 * InnerTryParse, which tries a decimal grammar, a short-fraction grammar and a feet-and-inches
 * grammar in that order, then converts the first match to meters with GetValueInMeter. The
 * failures of all three attempts are kept so the error message can list ValidExamples.
 */
using System;
using System.Collections.Generic;

namespace BRATEDOR.Common.Globalization.Units
	{
	public class LengthValueFormatProvider : BaseFormatProvider
		{
		#region Public members

		/// <summary>
		/// Get decimal places of the value in meter and foot. Gets DecimalPlaces.F3 when not set.
		/// </summary>
		public DecimalPlaces MeterFootDecimalPlaces { get; } = DecimalPlaces.F3;

		/// <summary>
		/// Only the meter/foot precision is given here, as a count converted by GetDecimalPlaces.
		/// </summary>
		public LengthValueFormatProvider(LengthValueFormat lengthValueFormat, uint meterFootDecimalPlaces = 3)
			{
			LengthValueFormat = lengthValueFormat;
			MeterFootDecimalPlaces = meterFootDecimalPlaces.GetDecimalPlaces();
			}

		public LengthValueFormatProvider(LengthValueFormat lengthValueFormat,
			DecimalPlaces meterFootDecimalPlaces = DecimalPlaces.F3,
			DecimalPlaces mmInchDecimalPlaces = DecimalPlaces.F0)
			{
			LengthValueFormat = lengthValueFormat;
			MeterFootDecimalPlaces = meterFootDecimalPlaces;
			MmInchDecimalPlaces = mmInchDecimalPlaces;
			}

		public LengthValueFormat LengthValueFormat { get; }

		public DecimalPlaces MmInchDecimalPlaces { get; }

		public override string Format(string format, object arg, IFormatProvider formatProvider)
			{
			// Non-numeric input, signalled by NaN, is returned as its own string, and null becomes
			// an empty string.
			var value = GetFloatingPointValue(arg);
			if (double.IsNaN(value))
				return arg?.ToString() ?? "";

			// Superscript fractions are allowed here. The space separator only affects the formats
			// that append unit text after a number.
			return GetValueAsString(LengthValueFormat,
				value,
				GetDecimalPlaces(LengthValueFormat),
				true,
				SuperAndSubScriptFormat.Allowed,
				" ");
			}

		/// <summary>
		/// Meter and decimal foot share one precision, and millimeter and decimal inch share
		/// another. Fraction and no-fraction formats get DecimalPlaces.All, which GetValueAsString
		/// does not use for them.
		/// </summary>
		private DecimalPlaces GetDecimalPlaces(LengthValueFormat lengthValueFormat)
			{
			switch (lengthValueFormat)
				{
				case LengthValueFormat.Meter:
				case LengthValueFormat.ImperialDecimalFoot:
					return MeterFootDecimalPlaces;
				case LengthValueFormat.MilliMeter:
				case LengthValueFormat.ImperialDecimalInch:
					return MmInchDecimalPlaces;
				default:
					return DecimalPlaces.All;
				}
			}

		/// <summary>
		/// value is in meters. The metric and decimal imperial branches format the number with
		/// decimalPlaces and append the unit only when addUnit is set. The fraction and no-fraction
		/// branches build their own text with units included and do not use decimalPlaces, addUnit
		/// or stringBetweenValueUnit. The imperial branches rely on ImperialLength's default
		/// sixteenth-inch Denominator.
		/// </summary>
		public static string GetValueAsString(LengthValueFormat valueFormat,
			double value,
			DecimalPlaces decimalPlaces,
			bool addUnit,
			SuperAndSubScriptFormat superAndSubScriptFormat = SuperAndSubScriptFormat.Allowed,
			string stringBetweenValueUnit = "")
			{
			switch (valueFormat)
				{
				case LengthValueFormat.MilliMeter:
					// Millimeters are meters times 1000, so 2.34 gives 2340 before formatting.
					return (value * 1000).ToString(decimalPlaces.GetFormatString()) + stringBetweenValueUnit 
						+ (addUnit ? Unit.MilliMeter.GetShortText() : "");
				case LengthValueFormat.Meter:
					return value.ToString(decimalPlaces.GetFormatString()) + stringBetweenValueUnit 
						+ (addUnit ? Unit.Meter.GetShortText() : "");
				case LengthValueFormat.ImperialFraction:
					return ImperialLength.FromMeter(value)
						.ToFractionString(ImperialLength.TractionalUnitType.Short, true, superAndSubScriptFormat);
				case LengthValueFormat.ImperialFractionLong:
					return ImperialLength.FromMeter(value)
						.ToFractionString(ImperialLength.TractionalUnitType.ShortName, true, superAndSubScriptFormat);
				case LengthValueFormat.ImperialDecimalFoot:
					return ImperialLength.FromMeter(value).FeetDecimal.ToString(decimalPlaces.GetFormatString()) + stringBetweenValueUnit 
						+ (addUnit ? Unit.Foot.GetShortText() : "");
				case LengthValueFormat.ImperialDecimalInch:
					return ImperialLength.FromMeter(value).InchDecimal.ToString(decimalPlaces.GetFormatString()) + stringBetweenValueUnit
						+ (addUnit ? Unit.Inch.GetShortText() : "");
				case LengthValueFormat.ImperialNoFraction:
					// The no-fraction formats separate feet and inches with a space rather than a
					// hyphen.
					return ImperialLength.FromMeter(value)
						.ToNoFractionString(ImperialLength.TractionalUnitType.Short, false, superAndSubScriptFormat);
				case LengthValueFormat.ImperialNoFractionLong:
					return ImperialLength.FromMeter(value)
						.ToNoFractionString(ImperialLength.TractionalUnitType.ShortName, false, superAndSubScriptFormat);
				default:
					return value.ToString();
				}
			}
		#endregion
		#region Parse

		/// <summary>
		/// These are the units the decimal and short-fraction grammars accept. GetValueInMeter
		/// handles each of them and throws for anything else.
		/// </summary>
		public static readonly Unit[] ValidUnits = 
			{
			Unit.Meter,
			Unit.DeciMeter,
			Unit.CentiMeter,
			Unit.MilliMeter,
			Unit.Foot,
			Unit.FootShort,
			Unit.Inch,
			Unit.InchShort
			};

		/// <summary>
		/// The long-fraction grammar takes its first part in foot units and its second part in inch
		/// units.
		/// </summary>
		public static readonly Unit[] FractionUnits1 = {Unit.Foot, Unit.FootShort};
		public static readonly Unit[] FractionUnits2 = {Unit.Inch, Unit.InchShort};

		/// <summary>
		/// Computed at type initialisation, after ValidUnits, by the same formatting code used for
		/// output. Error messages therefore show examples in the current notation.
		/// </summary>
		public static readonly string[] ValidExamples =
			{
			GetValueAsString(LengthValueFormat.Meter, 2.34, DecimalPlaces.M3, true, SuperAndSubScriptFormat.Allowed),
			GetValueAsString(LengthValueFormat.MilliMeter, 2.34, DecimalPlaces.M3, true, SuperAndSubScriptFormat.Allowed),
			GetValueAsString(LengthValueFormat.ImperialFraction, 0.234, DecimalPlaces.M3, true, SuperAndSubScriptFormat.NotAllowed),
			GetValueAsString(LengthValueFormat.ImperialFraction, 2.34, DecimalPlaces.M3, true, SuperAndSubScriptFormat.NotAllowed),
			};

		public static bool TryParse(string s, out double resultInMeter, out string errorMessage)
			{
			var r = InnerTryParse(s, out resultInMeter);
			errorMessage = r.GetErrorMessage(ValidExamples);
			return r.IsOk;
			}

		public static bool TryParse(string s, out double resultInMeter)
			{
			return InnerTryParse(s, out resultInMeter).IsOk;
			}

		private static SumParseResult InnerTryParse(string s, out double resultInMeter)
			{
			var results = new List<ParseResult>();
			ParseResult r;
			r = TryParseDecimalValueWithUnit(
				s,
				ValidUnits,
				out var resultValue,
				out var resultUnit);
			if (r.IsOk)
				{
				// A number parsed without a unit is taken as meters.
				resultInMeter = GetValueInMeter(resultValue, resultUnit ?? Unit.Meter);
				return SumParseResult.Ok;
				}
			results.Add(r);

			r = TryParseShortFractionValueWithUnit(
				s,
				ValidUnits,
				out var resultFraction,
				out var resultUnit2);
			if (r.IsOk)
				{
				resultInMeter = GetValueInMeter(resultFraction.ToDouble(), resultUnit2);
				return SumParseResult.Ok;
				}
			results.Add(r);

			r = TryParseLongFractionValueWithUnit(
				s,
				FractionUnits1,
				FractionUnits2,
				out var resultWhole,
				out var resultNumerator,
				out var resultUnit3,
				out var resultUnit4);
			if (r.IsOk)
				{
				// The sign of the whole part applies to the sum, so -2 ft 3 in becomes -(2 ft + 3
				// in) and not -2 ft + 3 in. A missing inch part is null, and GetValueInMeter turns
				// it into 0.
				resultInMeter = System.Math.Abs(GetValueInMeter(resultWhole, resultUnit3))
					+ GetValueInMeter(resultNumerator?.ToDouble(), resultUnit4);
				if (resultWhole < 0)
					resultInMeter *= -1;

				return SumParseResult.Ok;
				}
			results.Add(r);

			// NaN marks failure, and SumParseResult carries all three failed attempts.
			resultInMeter = double.NaN;
			return new SumParseResult(results);
			}

		/// <summary>
		/// Null input yields 0, so an optional part of a parse adds nothing. Decimeters divide by
		/// 10, centimeters by 100 and millimeters by 1000. The short and long spellings of foot and
		/// inch convert the same way.
		/// </summary>
		private static double GetValueInMeter(double? valueInUnit, Unit unitResult)
			{
			if (valueInUnit == null)
				return 0;

			switch (unitResult)
				{
				case Unit.Meter:
					return valueInUnit.Value;
				case Unit.DeciMeter:
					return valueInUnit.Value / 10;
				case Unit.CentiMeter:
					return valueInUnit.Value / 100;
				case Unit.MilliMeter:
					return valueInUnit.Value / 1000;
				case Unit.Foot:
				case Unit.FootShort:
					return valueInUnit.Value.ConvertFootToMeter();
				case Unit.Inch:
				case Unit.InchShort:
					return valueInUnit.Value.ConvertInchToMeter();
				default:
					throw new ArgumentException($"UnitResult {unitResult} not implemented in {nameof(GetValueInMeter)}!");
				}
			}
		#endregion
		}
	}
