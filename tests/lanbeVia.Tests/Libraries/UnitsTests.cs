/*
 * Checks the unit library in both directions: formatting metre values as text, parsing text back
 * to base units, refusing bad input with a reason, rounding to decimal places or sixteenths, and
 * replacing formats through the static unit policy. The constructor and Dispose wrap every test in
 * the invariant culture, so expected strings can use '.' as the decimal separator.
 */
using System;
using System.Globalization;
using BRATEDOR.Common.Globalization.Units;
using Xunit;

namespace lanbeVia.Tests.Libraries
{
    public class UnitsTests : IDisposable
    {
        /// <summary>
        /// Field initializers run before the constructor body, so this holds the caller's culture
        /// before it is replaced. xUnit builds one instance per test and disposes it afterwards, so
        /// each test gets its own swap and restore.
        /// </summary>
        private readonly CultureInfo _culture = CultureInfo.CurrentCulture;

        public UnitsTests() => CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;

        public void Dispose() => CultureInfo.CurrentCulture = _culture;

        /// <summary>
        /// 1 m is 39.37 in, i.e. 3' 3.37"; 3.37 × 16 = 53.92 rounds to 54/16 = 3 3/8. Millimetres
        /// are expected without decimals despite F3.
        /// </summary>
        [Theory]
        [InlineData(LengthValueFormat.Meter, 2.5, "2.500 m")]
        [InlineData(LengthValueFormat.MilliMeter, 2.5, "2500 mm")]
        [InlineData(LengthValueFormat.ImperialDecimalFoot, 1.0, "3.281 ft")]
        [InlineData(LengthValueFormat.ImperialFraction, 1.0, "3'-3³⁄₈\"")]
        [InlineData(LengthValueFormat.ImperialNoFraction, 0.91, "3'")]   // 2' 11.83" rounds to 3'
        [InlineData(LengthValueFormat.ImperialFraction, -0.3047, "-1'")]   // -11.996" rounds to -12": one foot less
        public void LengthIsFormattedInTheChosenFormat(LengthValueFormat format, double meter, string expected)
        {
            Assert.Equal(expected, string.Format(new LengthValueFormatProvider(format, DecimalPlaces.F3), "{0}", meter));
        }

        /// <summary>
        /// Text without a unit is read as metres. 3' 3 3/8" is 39.375 in × 0.0254 = 1.000125 m. In
        /// -2' 6" the sign covers the whole value, so it is -30 in = -0.762 m, not -24 + 6 in.
        /// </summary>
        [Theory]
        [InlineData("2.5", 2.5)]
        [InlineData("250 mm", 0.25)]
        [InlineData("12 in", 0.3048)]
        [InlineData("1/2 ft", 0.1524)]
        [InlineData("3' 3 3/8\"", 1.000125)]
        [InlineData("-2' 6\"", -0.762)]
        public void LengthIsParsedToMeter(string text, double expected)
        {
            Assert.True(LengthValueFormatProvider.TryParse(text, out var meter));
            Assert.Equal(expected, meter, 6);
        }

        [Theory]
        [InlineData("2.5 xyz", "Unknown unit 'xyz'.")]
        [InlineData(" ", "Please enter a value.")]
        [InlineData("2,5,3", "The value has a wrong format.")]
        public void WrongLengthIsRefusedWithItsReason(string text, string expectedMessage)
        {
            // A failed parse leaves NaN rather than zero, and the message is matched only by its
            // start.
            Assert.False(LengthValueFormatProvider.TryParse(text, out var meter, out var message));
            Assert.True(double.IsNaN(meter));
            Assert.StartsWith(expectedMessage, message);
        }

        [Fact]
        public void AreaAndForceAreParsedToBaseUnits()
        {
            // 10 × 0.09290304 m² per ft² gives 0.9290304 m². Force comes back in kilonewtons: 2 ×
            // 4.4482216 gives 8.8964432.
            Assert.True(AreaValueFormatProvider.TryParse("10 ft2", out var meter2));
            Assert.Equal(0.9290304, meter2, 6);
            Assert.True(ForceValueFormatProvider.TryParse("2 kips", out var kiloNewton));
            Assert.Equal(8.8964432, kiloNewton, 6);
        }

        /// <summary>
        /// F2 pads to two places, M3 keeps at most three and drops trailing zeros, and All keeps
        /// every digit.
        /// </summary>
        [Theory]
        [InlineData(DecimalPlaces.F2, 1.23456, "1.23")]
        [InlineData(DecimalPlaces.F2, 2.5, "2.50")]
        [InlineData(DecimalPlaces.M3, 2.5, "2.5")]
        [InlineData(DecimalPlaces.All, 1.23456, "1.23456")]
        public void DecimalPlacesRoundTheValue(DecimalPlaces decimalPlaces, double meter, string expected)
        {
            Assert.Equal(expected, LengthValueFormatProvider.GetValueAsString(LengthValueFormat.Meter, meter, decimalPlaces, false));
        }

        /// <summary>
        /// Values are rounded to sixteenths: 2.99 × 16 = 47.84 → 48/16 = 3, and 0.03 × 16 = 0.48 →
        /// 0.
        /// </summary>
        [Theory]
        [InlineData(2.99, "3")]     // a remainder rounding to 16/16 is carried into the whole part
        [InlineData(0.75, "3/4")]   // 12/16 is reduced
        [InlineData(-1.5, "-1 1/2")]
        [InlineData(0.03, "0")]
        public void MixedFractionRoundsToSixteenths(double value, string expected)
        {
            Assert.Equal(expected, MixedFraction.FromDouble(value).ToString());
        }

        [Theory]
        [InlineData(UsedUnitType.OnlySI, LengthValueFormat.ImperialFraction, LengthValueFormat.Meter)]
        [InlineData(UsedUnitType.OnlyIU, LengthValueFormat.MilliMeter, LengthValueFormat.ImperialFraction)]
        [InlineData(UsedUnitType.DefaultSI, LengthValueFormat.ImperialDecimalInch, LengthValueFormat.ImperialDecimalInch)]
        public void UnitPolicyReplacesFormatsItDoesNotAllow(UsedUnitType policy, LengthValueFormat format, LengthValueFormat expected)
        {
            // UsedUnitType is static and shared by all tests, so it is restored in finally even
            // when the assertion fails.
            var old = UnitsTool.UsedUnitType;
            try
            {
                UnitsTool.UsedUnitType = policy;
                Assert.Equal(expected, UnitsTool.GetValidLengthValueFormat(format));
            }
            finally
            {
                UnitsTool.UsedUnitType = old;
            }
        }
    }
}
