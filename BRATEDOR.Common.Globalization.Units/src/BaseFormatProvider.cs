/*
 * Base for unit-aware formatters and parsers. On the formatting side, an instance passed to
 * string.Format supplies itself as the ICustomFormatter, and the subclass's Format then renders
 * each argument. GetFloatingPointValue normalizes arguments to double and uses NaN to mean "not
 * numeric". On the parsing side, regex helpers read decimal, integer, short-fraction and
 * long-fraction text with optional unit words. Each helper returns a ParseResult carrying a
 * reason, and subclasses run several of them and combine the failures in a SumParseResult to get
 * one message for the user. Unit words are checked against a list of valid units that the caller
 * supplies.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

namespace BRATEDOR.Common.Globalization.Units
{
    public abstract class BaseFormatProvider : IFormatProvider, ICustomFormatter
    {
        #region Formatting

        public abstract string Format(string format, object arg, IFormatProvider formatProvider);

        /// <summary>
        /// The explicit interface member forwards to the protected method so subclasses can call
        /// GetFormat too.
        /// </summary>
        object IFormatProvider.GetFormat(Type formatType)
        {
            return this.GetFormat(formatType);
        }

        protected object GetFormat(Type formatType)
        {
            // The provider returns itself only when asked for ICustomFormatter, so string.Format
            // routes each argument to Format. Any other request gets null, and the framework falls
            // back to its defaults.
            return formatType == typeof(ICustomFormatter) ? this : null;
        }


        public static bool IsFloatingPointValue(object value)
        {
            // Only double and float count here, while GetFloatingPointValue also accepts int, uint
            // and numeric strings.
            return value is double || value is float;
        }

        public static double GetFloatingPointValue(object value)
        {
            switch (value)
            {
                case double d:
                    return d;
                case float f:
                    return f;
                case int i:
                    return i;
                case uint ui:
                    return ui;
                // Strings are read with double.TryParse's default style and the current culture.
                // Other types, such as long or decimal, fall to NaN.
                case string s when double.TryParse(s, out var result):
                    return result;
                default:
                    return double.NaN;
            }
        }
        #endregion


        #region Parsing
        /// <summary>
        /// The unit text can start with an optional quote or apostrophe; '|' is also listed inside
        /// the brackets. Next comes an optional word of letters with an optional 2, 3, ² or ³
        /// suffix, then an optional second letter word after whitespace. Every part is optional, so
        /// the pattern can match empty text.
        /// </summary>
        private const string UnitRegexPattern = @"[""|']?([\p{Ll}\p{Lu}\p{Lt}\p{Lo}]+[2|3|²|³]?)?(\s+[\p{Ll}\p{Lu}\p{Lt}\p{Lo}]+)?";
        /// <summary>
        /// SumParseResult.GetErrorMessage checks TextEmpty first, then UnknownUnit. Every other
        /// failure reason gets the generic wrong-format message.
        /// </summary>
        protected enum ParseResultReason
        {
            // everything ok
            Ok,
            TextEmpty,
            WrongFormat,
            WrongFormatWholePart,
            WrongFormatFractionPart,
            UnknownUnit,
            SignNotAllowed
        }
        /// <summary>
        /// Holds the rejected unit text and the units that would have been accepted, so that an
        /// UnknownUnit failure can name both.
        /// </summary>
        protected class ParseResultAddInfo
        {
            public ParseResultAddInfo(string unitText, IEnumerable<Unit> validUnits)
            {
                UnitText = unitText;
                ValidUnits = validUnits;
            }

            public string UnitText { get; }
            public IEnumerable<Unit> ValidUnits { get; }

            public string GetErrorMessage()
            {
                var s = new StringBuilder();
                s.AppendFormat(Properties.Resources.ParseValueWrongUnit, UnitText);
                s.AppendLine();
                // Lists every parse text of each valid unit. Duplicates are removed within one
                // unit but not across units.
                s.Append("(" + Properties.Resources.ParseValueValidUnits + " " + string.Join(", ", ValidUnits.SelectMany(u => u.GetValidParseUnitTexts().Distinct())) + ")");
                return s.ToString();
            }
        }

        #region ParseResult
        protected class ParseResult
        {
            /// <summary>
            /// A shared success instance. It carries no extra data, so one instance can be reused.
            /// </summary>
            public static readonly ParseResult Ok = new ParseResult(ParseResultReason.Ok);

            public ParseResult(ParseResultReason reason, ParseResultAddInfo additionalInfo = null)
            {
                IsOk = reason == ParseResultReason.Ok;
                Reason = reason;
                AdditionalInfo = additionalInfo;
            }

            public bool IsOk { get; }
            public ParseResultReason Reason { get; }
            public ParseResultAddInfo AdditionalInfo { get; }

            public override string ToString()
            {
                // When AdditionalInfo is null, nothing follows the colon.
                return $"{Reason}: {AdditionalInfo?.GetErrorMessage()}";
            }
        }

        /// <summary>
        /// Aggregates the failures of several parse attempts. With no results it is Ok, because All
        /// on an empty sequence is true. A failing instance must therefore contain at least one
        /// failed result.
        /// </summary>
        protected class SumParseResult
        {
            public static readonly SumParseResult Ok = new SumParseResult();

            public SumParseResult(IEnumerable<ParseResult> results = null)
            {
                Results = results ?? Enumerable.Empty<ParseResult>();
                IsOk = Results.All(r => r.IsOk);
            }

            public bool IsOk { get; }
            public IEnumerable<ParseResult> Results { get; }

            public string GetErrorMessage (string[] exampleStrings = null)
            {
                if (IsOk)
                    return string.Empty;

                // Empty text takes precedence, since every attempt fails on it in the same way.
                if (Results.FirstOrDefault(r => r.Reason == ParseResultReason.TextEmpty) != null)
                    return Properties.Resources.ParseValueTextEmpty;

                var unitError = Results.FirstOrDefault(r => r.Reason == ParseResultReason.UnknownUnit);
                if (unitError != null)
                    return unitError.AdditionalInfo.GetErrorMessage();

                // General Error
                var s = new StringBuilder(Properties.Resources.ParseValueWrongFormat);
                // Examples go on a new line, joined by "; ".
                if (exampleStrings != null)
                {
                    s.AppendLine();
                    s.Append(Properties.Resources.StrValidExamples + " " + string.Join("; ", exampleStrings));
                }
                return s.ToString();
            }
        }
        #endregion

        #endregion

        protected static ParseResult TryParseDecimalValueWithUnit(string s, Unit[] validUnits, out double value, out Unit? unit)
        {
            // A null number format means the current culture is used in the overload below.
            return TryParseDecimalValueWithUnit(s, validUnits, null, out value, out unit);
        }

        protected static ParseResult TryParseDecimalValueWithUnit(string s, Unit[] validUnits, NumberFormatInfo numberFormat, out double value, out Unit? unit)
        {
            // The outputs are set first so that every early return leaves value as NaN and unit as
            // null.
            value = double.NaN;
            unit = default(Unit?);

            // value only check
            if (string.IsNullOrWhiteSpace(s))
                return new ParseResult(ParseResultReason.TextEmpty);

            var nfi = numberFormat ?? CultureInfo.CurrentCulture.NumberFormat;

            // decimal value + optional unit
            var regexPattern = @"^\s*(?<value>[-+]?([0-9]*(" + Regex.Escape(nfi.NumberDecimalSeparator) + @"[0-9]*)?)([eE][-+]?[0-9]+)?)" +
                @"\s*(?<unit>" + UnitRegexPattern + ")?" + @"\s*$";
            // The pattern is an optional sign, digits, an optional culture decimal separator with
            // digits, an optional exponent, then optional unit text. With a comma separator, "2,5
            // m²" splits into the value "2,5" and the unit "m²". The value group may be empty:
            // "abc" matches with value "" and unit "abc", and double.TryParse then rejects it as
            // WrongFormat.
            var m = Regex.Match(s, regexPattern, RegexOptions.IgnorePatternWhitespace);

            if (!m.Success)
                return new ParseResult(ParseResultReason.WrongFormat);

            // Parsed with the same number format as the regex, so both agree on the separator.
            if (!double.TryParse(m.Groups["value"].Value, NumberStyles.Float | NumberStyles.AllowThousands, nfi, out value))
                return new ParseResult(ParseResultReason.WrongFormat);

            // text group explicit check only fails if unit is included
            if (!string.IsNullOrEmpty(m.Groups["unit"].Value))
            {
                // The first valid unit that accepts the text wins. The comparison treats
                // Unit._Undefined as the no-match result of FirstOrDefault.
                var unitResult = validUnits.FirstOrDefault(u => u.IsUnitText(m.Groups["unit"].Value));
                if (unitResult == Unit._Undefined)
                {
                    // value is reset so that an unknown unit never leaves a half-valid number
                    // behind.
                    value = double.NaN;
                    return new ParseResult(ParseResultReason.UnknownUnit, new ParseResultAddInfo(m.Groups["unit"].Value, validUnits));
                }

                // unit is only assigned when unit text was present, so a bare number keeps unit
                // null for the caller to default.
                unit = unitResult;
            }

            return ParseResult.Ok;
        }



        #region private helper methods
        /// <summary>
        /// Can evaluate: (sign)(whole1 unit1) (separator) (sign) (whole2) (numerator)/(nominator) (unit2)
        /// </summary>
        protected static ParseResult TryParseLongFractionValueWithUnit(string s, Unit[] validUnits1, Unit[] validUnits2, out int value1, out MixedFraction value2, out Unit unit1, out Unit unit2)
        {
            value1 = default(int);
            value2 = default(MixedFraction);
            unit1 = default(Unit);
            unit2 = default(Unit);

            // optional whole number + unit, followed by the fraction part
            var regexPattern = @"^\s*(?<sign>[-+]?)" + 
                @"((?<whole1>[0-9]+)?\s*(?<unit1>" + UnitRegexPattern + @")\s*)?" + // inner optional group
                // secound part for examples "-1/2 in", "-in"
                // prohibit 1 - 1/2
                @"[-|\s]\s*(?<unit2Text>.*)\s*$";

            // The text is an optional sign, an optional whole number with a unit, a required '-'
            // or whitespace, and then the rest as unit2Text. For "5 ft 1/2 in", whole1 is "5",
            // unit1 is "ft" and unit2Text is "1/2 in".
            var m = Regex.Match(s, regexPattern, RegexOptions.IgnorePatternWhitespace);

            // basic check
            if (!m.Success)
                return new ParseResult(ParseResultReason.WrongFormat);
            ParseResult r = default(ParseResult);


            // The second part may not carry its own sign, because the leading sign group belongs
            // to the whole expression.
            r = TryParseShortFractionValueWithUnit(m.Groups["unit2Text"].Value, validUnits2, false, out value2, out unit2);
            // A failure of the second part is only reported when that part had text. An empty tail
            // falls through to the whole1 checks.
            if (!string.IsNullOrWhiteSpace(m.Groups["unit2Text"].Value) && !r.IsOk)
                return r;

            // At least one part must be usable: either whole1 is present, or the second part
            // parsed.
            if (!m.Groups["whole1"].Success && !r.IsOk)
                return new ParseResult(ParseResultReason.WrongFormat);

            // inner group explicit checks for additional error messages
            if (m.Groups["whole1"].Success)
            {
                if (!int.TryParse(m.Groups["whole1"].Value, out value1))
                    return new ParseResult(ParseResultReason.WrongFormatWholePart);

                // Once a whole number is given, its unit must be one of validUnits1.
                unit1 = validUnits1.FirstOrDefault(u => u.IsUnitText(m.Groups["unit1"].Value));
                if (unit1 == Unit._Undefined)
                    return new ParseResult(ParseResultReason.UnknownUnit, new ParseResultAddInfo(m.Groups["unit1"].Value, validUnits1));
            }

            // The sign is applied to value1 only. value2 stays positive, so for "-5 ft 1/2 in" the
            // caller gets -5 and 1/2 and must combine them.
            if (m.Groups["sign"].Success && m.Groups["sign"].Value == "-")
            {
                value1 = value1 * -1;
            }

            return ParseResult.Ok;
        }

        protected static ParseResult TryParseShortFractionValueWithUnit(string s, Unit[] validUnits, out MixedFraction value, out Unit unit)
        {
            // This public form allows a leading sign. The long-fraction parser calls the other
            // overload with signs disallowed.
            return TryParseShortFractionValueWithUnit(s, validUnits, true, out value, out unit);
        }

        /// <summary>
        /// Can evaluate: (sign) (whole) (numerator)/(nominator) (unit), sign and whole is optional
        /// </summary>
        protected static ParseResult TryParseShortFractionValueWithUnit(string s, Unit[] validUnits, bool allowSign, out MixedFraction value, out Unit unit)
        {
            value = default(MixedFraction);
            unit = default(Unit);

            // try int first
            if (TryParseIntValueWithUnit(s, validUnits, allowSign, out var iResult, out unit).IsOk)
            {
                // The sign is kept in the flag and the magnitude as the whole part, with 0/1 as an
                // empty fraction. For example, -3 becomes (true, 3, 0, 1).
                value = new MixedFraction(iResult < 0, (uint)System.Math.Abs(iResult), 0, 1);
                return ParseResult.Ok;
            }

            // whole fraction regex
            var regexPattern = @"^\s*(?<sign>[-+]?)" +
                @"(?<whole>[0-9]+(?=\s))?" + @"\s*" + // lookahead for whitespace, ends whole part
                @"(?<fraction>(?<number>[0-9]+)[/](?<denominator>[0-9]+))?" + @"\s*" +
                @"(?<unit>" + UnitRegexPattern + ")?" + @"\s*$";
            // For "-1 3/8 in", the sign is "-", the whole part is "1", the fraction is 3/8 and the
            // unit is "in". For "3/8 in", the whole group is skipped because "3" is followed by
            // "/", not whitespace, so only the fraction matches.
            var m = Regex.Match(s, regexPattern, RegexOptions.IgnorePatternWhitespace);

            // basic check
            if (!m.Success)
                return new ParseResult(ParseResultReason.WrongFormat);

            // Text with neither a whole part nor a fraction, such as a lone unit word, is rejected
            // here.
            if (!m.Groups["whole"].Success && !m.Groups["fraction"].Success)
                return new ParseResult(ParseResultReason.WrongFormat);


            // inner group explicit checks for additional error messages
            var wholePart = 0;
            // The regex limits the whole part to digits, so only an int overflow can fail here.
            if (m.Groups["whole"].Success && !int.TryParse(m.Groups["whole"].Value, out wholePart))
                return new ParseResult(ParseResultReason.WrongFormatWholePart);

            uint number = 0, denominator = 0;
            if (m.Groups["fraction"].Success)
            {
                if (!uint.TryParse(m.Groups["number"].Value, out number))
                    return new ParseResult(ParseResultReason.WrongFormatFractionPart);

                if (!uint.TryParse(m.Groups["denominator"].Value, out denominator))
                    return new ParseResult(ParseResultReason.WrongFormatFractionPart);
            }

            // The unit check runs even when the unit text is empty. Success then depends on
            // whether some valid unit's IsUnitText accepts "".
            var unitResult = validUnits.FirstOrDefault(u => u.IsUnitText(m.Groups["unit"].Value));
            if (unitResult == Unit._Undefined)
                return new ParseResult(ParseResultReason.UnknownUnit, new ParseResultAddInfo(m.Groups["unit"].Value, validUnits));

            // check sign if not allowed
            var isNegative = false;
            // The sign group always succeeds, because [-+]? can match empty, so the decision rests
            // on its value. A "+" is accepted silently when signs are allowed.
            if (m.Groups["sign"].Success)
            {
                if (allowSign && m.Groups["sign"].Value == "-")
                {
                    isNegative = true;
                }
                else if (!allowSign && !string.IsNullOrEmpty(m.Groups["sign"].Value))
                {
                    return new ParseResult(ParseResultReason.SignNotAllowed);
                }
            }

            // The cast to uint is sound here because the whole part came from digits alone.
            value = new MixedFraction(isNegative, (uint)wholePart, number, denominator);
            unit = unitResult;
            return ParseResult.Ok;
        }

        // currently only for internal needs
        private static ParseResult TryParseIntValueWithUnit(string s, Unit[] validUnits, bool allowSign, out int value, out Unit unit)
        {
            // The outputs are preset so failures return zero and the default unit.
            value = default(int);
            unit = default(Unit);

            // only int
            var regexPattern = @"^\s*(?<sign>[-+]?)" + @"(?<value>[0-9]*)" + @"\s*" +
                @"(?<unit>" + UnitRegexPattern + ")?" + @"\s*$";
            // The value group may be empty. "ft" matches the regex but fails int.TryParse as
            // WrongFormatWholePart. "1/2 in" fails the regex itself as WrongFormat, because '/' is
            // not allowed, which lets the short-fraction parser handle it.
            var m = Regex.Match(s, regexPattern, RegexOptions.IgnorePatternWhitespace);

            // basic check
            if (!m.Success)
                return new ParseResult(ParseResultReason.WrongFormat);

            // inner group explicit checks for additional error messages
            if (!int.TryParse(m.Groups["value"].Value, out value))
                return new ParseResult(ParseResultReason.WrongFormatWholePart);

            // also check units
            var unitResult = validUnits.FirstOrDefault(u => u.IsUnitText(m.Groups["unit"].Value));
            if (unitResult == Unit._Undefined)
            {
                // The value is cleared so an unknown unit does not leave a parsed number behind.
                value = 0;
                return new ParseResult(ParseResultReason.UnknownUnit, new ParseResultAddInfo(m.Groups["unit"].Value, validUnits));
            }
            unit = unitResult;

            // check sign if not allowed
            if (m.Groups["sign"].Success)
            {
                // Unlike the fraction parser, the sign is applied straight to the int. The
                // short-fraction parser reads it back through iResult < 0.
                if (allowSign && m.Groups["sign"].Value == "-")
                {
                    value = value * -1;
                }
                else if (!allowSign && !string.IsNullOrEmpty(m.Groups["sign"].Value))
                {
                    // Only a non-empty sign counts as disallowed. An empty sign group still
                    // passes.
                    return new ParseResult(ParseResultReason.SignNotAllowed);
                }
            }

            return ParseResult.Ok;
        }
        #endregion

    }
}
