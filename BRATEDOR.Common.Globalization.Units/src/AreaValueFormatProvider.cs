/*
 * Formats and parses area values that are held in square meters. Format is reached through the
 * ICustomFormatter contract of BaseFormatProvider. It turns the argument into a double and renders
 * it in the format and decimal places fixed at construction. GetValueAsString converts to square
 * feet for the foot formats and can append the unit symbol. Parsing tries a decimal value with a
 * unit first, then a whole-or-fraction value with a unit, and converts whichever matches back to
 * square meters. If both fail, the two failures are combined into a SumParseResult, whose message
 * can quote ValidExamples.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using static BRATEDOR.Common.Globalization.Units.BaseFormatProvider;

namespace BRATEDOR.Common.Globalization.Units
{
    public class AreaValueFormatProvider : BaseFormatProvider
    {
        public AreaValueFormatProvider(AreaValueFormat areaValueFormat, uint meterFootDecimalPlaces = 3)
        {
            AreaValueFormat = areaValueFormat;
            // The uint goes through GetDecimalPlaces, so 5 or more becomes DecimalPlaces.All, and
            // 0 to 4 are cast to the enum by number.
            MeterFootDecimalPlaces = DecimalPlacesExtension.GetDecimalPlaces(meterFootDecimalPlaces);
        }

        public AreaValueFormatProvider(AreaValueFormat areaValueFormat, DecimalPlaces meterFootDecimalPlaces = DecimalPlaces.F3)
        {
            AreaValueFormat = areaValueFormat;
            MeterFootDecimalPlaces = meterFootDecimalPlaces;
        }

        /// <summary>
        /// Both constructors assign this property, so the initializer value is always replaced.
        /// </summary>
        public DecimalPlaces MeterFootDecimalPlaces { get; } = DecimalPlaces.F3;

        public AreaValueFormat AreaValueFormat { get; }

        public override string Format(string format, object arg, IFormatProvider formatProvider)
        {
            // if we are not dealing with a floating point number
            var fp = GetFloatingPointValue(arg);
            // GetFloatingPointValue returns NaN for unsupported types and unparsable strings, and
            // such arguments print through their own ToString, or as empty text for null. A double
            // that is itself NaN also takes this path.
            if (double.IsNaN(fp))
            {
                return arg?.ToString() ?? "";
            }

            // The format string and formatProvider arguments are not used: output always carries
            // the unit, separated by one space.
            return GetValueAsString(AreaValueFormat, fp, MeterFootDecimalPlaces, true, " ", SuperAndSubScriptFormat.Allowed);
        }

        /// <summary>
        /// value is in square meters. For example, Meter2 with M3, 2.34, addUnit true and " " gives
        /// "2.34 " plus the Meter2 symbol. The foot cases convert the value before formatting it.
        /// </summary>
        public static string GetValueAsString(AreaValueFormat valueFormat, double value, DecimalPlaces decimalPlaces, bool addUnit, string stringBetweenValueUnit = "", SuperAndSubScriptFormat superAndSubScriptFormat = SuperAndSubScriptFormat.Allowed)
        {
            switch (valueFormat)
            {
                case AreaValueFormat.Meter2:
                    return value.ToString(decimalPlaces.GetFormatString()) + stringBetweenValueUnit + (addUnit ? Unit.Meter2.GetShortText(superAndSubScriptFormat) : "");
                case AreaValueFormat.SquareFoot:
                case AreaValueFormat.Foot2:
                    // SquareFoot and Foot2 give the same converted number and differ only in the
                    // symbol appended.
                    return UnitsTool.ConvertMeter2ToFoot2(value).ToString(decimalPlaces.GetFormatString()) + stringBetweenValueUnit + (addUnit ? (valueFormat == AreaValueFormat.SquareFoot ? Unit.SquareFoot.GetShortText(superAndSubScriptFormat) : Unit.Foot2.GetShortText(superAndSubScriptFormat)) : "");
                case AreaValueFormat.SquareFootImperialFraction:
                case AreaValueFormat.Foot2ImperialFraction:
                    // The fraction formats express the converted value as a MixedFraction with
                    // denominator D16. decimalPlaces is not used on this path.
                    return MixedFraction.FromDouble(UnitsTool.ConvertMeter2ToFoot2(value), Denominator.D16).ToFractionString(superAndSubScriptFormat) + stringBetweenValueUnit + (addUnit ? (valueFormat == AreaValueFormat.SquareFootImperialFraction ? Unit.SquareFoot.GetShortText(superAndSubScriptFormat) : Unit.Foot2.GetShortText(superAndSubScriptFormat)) : "");
                default:
                    // An unlisted format prints the raw square-meter value with the default
                    // ToString, with no conversion and no unit.
                    return value.ToString();
            }
        }

        // Allowed units for parsing
        public static readonly Unit[] ValidUnits = new[] { Unit.Meter2, Unit.SquareFoot, Unit.Foot2 };

        /// <summary>
        /// These are built by formatting 2.34 m² once, when the type initializes, so they use the
        /// decimal separator of the culture current at that moment. They show the bare-number,
        /// decimal-with-unit and fraction forms that InnerTryParse accepts.
        /// </summary>
        public static readonly string[] ValidExamples = new[] {
                            // Meter2 Decimal, valid to parse
                            GetValueAsString(AreaValueFormat.Meter2, 2.34, DecimalPlaces.M3, false, "", SuperAndSubScriptFormat.Allowed),
                            GetValueAsString(AreaValueFormat.Meter2, 2.34, DecimalPlaces.M3, true, "", SuperAndSubScriptFormat.NotAllowed),
                            // SquareFoot Decimal, valid to parse
                            GetValueAsString(AreaValueFormat.Foot2, 2.34, DecimalPlaces.M3, true, "", SuperAndSubScriptFormat.NotAllowed),
                            // SquareFoot in fraction format
                            GetValueAsString(AreaValueFormat.SquareFootImperialFraction, 2.34, DecimalPlaces.All, true, "", SuperAndSubScriptFormat.NotAllowed)
                        };

        // Parsing
        // ------------------
        public static bool TryParse(string s, out double resultInMeter2, out string errorMessage)
        {
            // The examples feed only the generic wrong-format message. Empty text and unknown-unit
            // failures use their own messages.
            var r = InnerTryParse(s, out resultInMeter2);
            errorMessage = r.GetErrorMessage(ValidExamples);
            return r.IsOk;
        }

        public static bool TryParse(string s, out double resultInMeter2)
        {
            return InnerTryParse(s, out resultInMeter2).IsOk;
        }

        /// <summary>
        /// The order matters. The decimal pattern also accepts plain integers, so the fraction
        /// attempt only runs for text like "1 1/2 ft²" that the decimal regex rejects. Each failed
        /// attempt is kept so that GetErrorMessage can give TextEmpty or UnknownUnit priority over
        /// the generic message.
        /// </summary>
        private static SumParseResult InnerTryParse(string s, out double resultInMeter2)
        {
            var results = new List<ParseResult>();

            // Decimal Value with Unit
            var r = TryParseDecimalValueWithUnit(s, ValidUnits, out var valueInUnit, out var unit);
            if (r.IsOk)
            {
                // The unit is null when the text had no unit, so a bare number such as "2.5" is
                // read as square meters.
                resultInMeter2 = GetValueInMeter2(valueInUnit, unit ?? Unit.Meter2);
                return SumParseResult.Ok;
            }
            results.Add(r);

            // whole number Fraction value with Unit
            r = TryParseShortFractionValueWithUnit(s, ValidUnits, out var mixedFraction, out var unitFraction);
            if (r.IsOk)
            {
                // A successful fraction parse always sets unitFraction, so no default is needed
                // here.
                resultInMeter2 = GetValueInMeter2(mixedFraction.ToDouble(), unitFraction);
                return SumParseResult.Ok;
            }
            results.Add(r);

            // NaN marks failure. Callers are expected to check the returned result, not the value.
            resultInMeter2 = double.NaN;
            return new SumParseResult(results);
        }


        /// <summary>
        /// Square feet and Foot2 convert with the same factor. Any unit outside ValidUnits throws
        /// rather than returning a wrong number.
        /// </summary>
        private static double GetValueInMeter2(double valueInUnit, Unit unitResult)
        {
            switch (unitResult)
            {
                case Unit.Meter2:
                    return valueInUnit;

                case Unit.SquareFoot:
                case Unit.Foot2:
                    return UnitsTool.ConvertFoot2ToMeter2(valueInUnit);
            }
            throw new ArgumentException($"UnitResult {unitResult} not implemented in {nameof(GetValueInMeter2)}!");
        }
    }
}
