/*
 * Formats and parses force values held in kilonewtons. Format, the ICustomFormatter entry point,
 * takes a number from arg, picks decimal places for the configured ForceValueFormat, and passes
 * both to the static GetValueAsString. GetValueAsString converts kilonewtons to newtons or kips
 * and appends the unit text. TryParse goes the other way through InnerTryParse, which tries a
 * decimal-with-unit grammar and then a short-fraction grammar against ValidUnits and converts the
 * match back to kilonewtons. Failed attempts are collected so the error message can quote
 * ValidExamples.
 */
using System;
using System.Collections.Generic;

namespace BRATEDOR.Common.Globalization.Units
	{
	public class ForceValueFormatProvider : BaseFormatProvider
		{
		#region Public members

		/// <summary>
		/// Get decimal places of the value in Kip and KNewton. Gets DecimalPlaces.F3 when not set.
		/// </summary>
		public DecimalPlaces KNewtonKipDecimalPlaces { get; } = DecimalPlaces.F3;

		/// <summary>
		/// Takes the kilonewton/kip precision as a count, which the GetDecimalPlaces extension
		/// converts to a DecimalPlaces value.
		/// </summary>
		public ForceValueFormatProvider(ForceValueFormat forceValueFormat, uint kNewtonKipDecimalPlaces = 3)
			{
			ForceValueFormat = forceValueFormat;
			KNewtonKipDecimalPlaces = kNewtonKipDecimalPlaces.GetDecimalPlaces();
			}

		public ForceValueFormatProvider(ForceValueFormat forceValueFormat,
			DecimalPlaces kNewtonKipDecimalPlaces = DecimalPlaces.F3,
			DecimalPlaces newtonDecimalPlaces = DecimalPlaces.F0)
			{
			ForceValueFormat = forceValueFormat;
			KNewtonKipDecimalPlaces = kNewtonKipDecimalPlaces;
			NewtonDecimalPlaces = newtonDecimalPlaces;
			}

		public ForceValueFormat ForceValueFormat { get; }

		public DecimalPlaces NewtonDecimalPlaces { get; }

		public override string Format(string format, object arg, IFormatProvider formatProvider)
			{
			// GetFloatingPointValue signals a non-numeric arg with NaN. Such input is returned as
			// its own string, and null becomes an empty string.
			var value = GetFloatingPointValue(arg);
			if (double.IsNaN(value))
				return arg?.ToString() ?? "";

			// Unit text is always appended, with a single space between the number and the unit.
			return GetValueAsString(ForceValueFormat,
				value,
				GetDecimalPlaces(ForceValueFormat),
				true,
				" ");
			}

		/// <summary>
		/// Newton has its own precision, while kilonewton and kip share one. Any other format falls
		/// back to DecimalPlaces.All.
		/// </summary>
		private DecimalPlaces GetDecimalPlaces(ForceValueFormat forceValueFormat)
			{
			switch (forceValueFormat)
				{
				case Units.ForceValueFormat.Newton:
					return NewtonDecimalPlaces;
				case Units.ForceValueFormat.KiloNewton:
				case Units.ForceValueFormat.Kip:
					return KNewtonKipDecimalPlaces;
				default:
					return DecimalPlaces.All;
				}
			}

		/// <summary>
		/// value is in kilonewtons. The Newton branch multiplies by 1000, so 2.34 kN gives 2340
		/// before formatting. The Kip branch converts with ConvertKiloNewtonToKip. An unknown
		/// format returns the value's default ToString, with neither separator nor unit.
		/// </summary>
		public static string GetValueAsString(ForceValueFormat valueFormat,
			double value,
			DecimalPlaces decimalPlaces,
			bool addUnit,
			string stringBetweenValueUnit = "")
			{
			switch (valueFormat)
				{
				case Units.ForceValueFormat.Newton:
					return (value*1000).ToString(decimalPlaces.GetFormatString()) + stringBetweenValueUnit 
						+ (addUnit ? Unit.Newton.GetShortText() : "");
				case Units.ForceValueFormat.KiloNewton:
					return value.ToString(decimalPlaces.GetFormatString()) + stringBetweenValueUnit 
						+ (addUnit ? Unit.KiloNewton.GetShortText() : "");
				case Units.ForceValueFormat.Kip:
					return value.ConvertKiloNewtonToKip().ToString(decimalPlaces.GetFormatString()) + stringBetweenValueUnit
						+ (addUnit ? Unit.Kip.GetShortText() : "");
				default:
					return value.ToString();
				}
			}
		#endregion
		#region Parse

		/// <summary>
		/// These are the units both parse grammars accept. GetValueInKiloNewton maps each of them
		/// back to kilonewtons and throws for any other unit.
		/// </summary>
		public static readonly Unit[] ValidUnits = 
			{
			Unit.Newton,
			Unit.KiloNewton,
			Unit.Kip,
			};

		/// <summary>
		/// Built once at type initialisation by GetValueAsString from 2.34 kN, so the examples in
		/// parse error messages use the same formatting as output.
		/// </summary>
		public static readonly string[] ValidExamples = 
			{
			GetValueAsString(ForceValueFormat.Newton, 2.34, DecimalPlaces.M3, true),
			GetValueAsString(ForceValueFormat.KiloNewton, 2.34, DecimalPlaces.M3, true),
			GetValueAsString(ForceValueFormat.Kip, 2.34, DecimalPlaces.M3, true),
			};

		public static bool TryParse(string s, out double resultInKiloNewton, out string errorMessage)
			{
			var r = InnerTryParse(s, out resultInKiloNewton);
			errorMessage = r.GetErrorMessage(ValidExamples);
			return r.IsOk;
			}

		public static bool TryParse(string s, out double resultInKiloNewton)
			{
			return InnerTryParse(s, out resultInKiloNewton).IsOk;
			}

		/// <summary>
		/// The grammars are tried in order and the first success wins. Each failure is kept so that
		/// SumParseResult can report why every attempt failed. On failure the out value is NaN.
		/// </summary>
		private static SumParseResult InnerTryParse(string s, out double resultInKiloNewton)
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
				// A number parsed without a unit is taken as kilonewtons.
				resultInKiloNewton = GetValueInKiloNewton(resultValue, resultUnit ?? Unit.KiloNewton);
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
				resultInKiloNewton = GetValueInKiloNewton(resultFraction.ToDouble(), resultUnit2);
				return SumParseResult.Ok;
				}
			results.Add(r);

			resultInKiloNewton = double.NaN;
			return new SumParseResult(results);
			}

		private static double GetValueInKiloNewton(double valueInUnit, Unit unitResult)
			{
			switch (unitResult)
				{
				case Unit.Newton:
					return valueInUnit / 1000;
				case Unit.KiloNewton:
					return valueInUnit;
				case Unit.Kip:
					return UnitsTool.ConvertKipToKiloNewton(valueInUnit);
				default:
					throw new ArgumentException($"UnitResult {unitResult} not implemented in {nameof(GetValueInKiloNewton)}!");
				}
			}
		#endregion
		}

	}
