using System;
using System.Text;

namespace BRATEDOR.Common.Globalization.Units
	{
	public class MixedFraction
		{
		#region Public

		/// <summary>
		/// Digit glyphs indexed by their value 0 to 9, used for the numerator and denominator
		/// digits.
		/// </summary>
		private static readonly char[] superScriptChars = {'⁰', '¹', '²', '³', '⁴', '⁵', '⁶', '⁷', '⁸', '⁹'};
		private static readonly char[] subScriptChars = {'₀', '₁', '₂', '₃', '₄', '₅', '₆', '₇', '₈', '₉'};

		public MixedFraction(bool negative, uint whole, uint numerator, uint denominator)
			{
			Negative = negative;
			Whole = whole;
			Numerator = numerator;
			Denominator = denominator;
			}

		public static MixedFraction FromDouble(double value, Denominator denominator = Units.Denominator.D16)
			{
			bool negative = value < 0;

			// The cast truncates toward zero. For -0.25, fullValue is 0 and the sign is held only
			// in negative.
			int fullValue = (int)value;

			int denominatorValue = (int)denominator;
			int numerator = (int)System.Math.Round(System.Math.Abs(value - fullValue) * denominatorValue);

			// Rounding can reach a full unit. For 2.97 in sixteenths, round(15.52) = 16, which
			// becomes whole 3 with numerator 0.
			if (numerator == denominatorValue)
				{
				return new MixedFraction(negative, (uint)(System.Math.Abs(fullValue) + 1), 0, (uint)denominatorValue);
				}

			// numerator & -numerator is the lowest set bit, the largest power of two dividing
			// numerator, so 12/16 is divided by 4 to give 3/4. A zero numerator gives 0 here, and
			// Max lifts it to 1 to avoid a division by zero.
			int gcd = System.Math.Max(numerator & -numerator, 1);

			return new MixedFraction(negative, (uint)System.Math.Abs(fullValue), (uint)(numerator / gcd), (uint)(denominatorValue / gcd));
			}

		public double ToDouble()
			{
			double result = System.Math.Abs(Whole) + (double)Numerator / Denominator;
			return Negative ? -result : result;
			}

		public bool Negative { get; }
		public uint Whole { get; }
		public uint Numerator { get; }
		public uint Denominator { get; }

		/// <summary>
		/// Negative is ignored, so a value that rounds to -0 counts as zero.
		/// </summary>
		public bool IsZero
			{
			get { return Whole == 0 && Numerator == 0; }
			}

		public bool IsFraction => Numerator != 0;

		/// <summary>
		/// A process-wide setting read by ToFractionString, so changing it affects every instance.
		/// </summary>
		public static bool AllowSuperAndSubScript { get; set; } = true;

		public override string ToString()
			{
			return ToFractionString(SuperAndSubScriptFormat.NotAllowed);
			}

		public string ToFractionString(SuperAndSubScriptFormat superAndSubScriptFormat)
			{
			switch (superAndSubScriptFormat)
				{
				case SuperAndSubScriptFormat.NotAllowed:
					return ToNormalFractionString();
				case SuperAndSubScriptFormat.Allowed:
					return AllowSuperAndSubScript ? ToSuperAndSubScriptFractionString() : ToNormalFractionString();
				case SuperAndSubScriptFormat.Html:
					return ToHtmlFractionString();
				default:
					throw new ArgumentException($"SuperAndSubScriptFormat {superAndSubScriptFormat} not implemented in {nameof(ToFractionString)}!");
				}
			}
		#endregion

		#region Private

		private string Sign => Negative ? "-" : "";

		private string ToNormalFractionString()
			{
			// Plain text separates the whole part and the fraction with a space, as in -2 3/4. A
			// zero value prints 0 without a sign.
			if (Whole != 0 && Numerator != 0)
				return $"{Sign}{Whole} {Numerator}/{Denominator}";
			if (Whole != 0)
				return $"{Sign}{Whole}";
			if (Numerator != 0)
				return $"{Sign}{Numerator}/{Denominator}";
			return "0";
			}

		private string ToHtmlFractionString()
			{
			if (Whole != 0 && Numerator != 0)
				return $"{Sign}{Whole}<sup>{Numerator}</sup>/<sub>{Denominator}</sub>";
			if (Whole != 0)
				return $"{Sign}{Whole}";
			if (Numerator != 0)
				return $"{Sign}<sup>{Numerator}</sup>/<sub>{Denominator}</sub>";
			return "0";
			}
		private string ToSuperAndSubScriptFractionString()
			{
			if (Whole != 0 && Numerator != 0)
				return $"{Sign}{Whole}{ToSuperAndSubScriptString(Numerator, Denominator)}";
			if (Whole != 0)
				return $"{Sign}{Whole}";
			if (Numerator != 0)
				return $"{Sign}{ToSuperAndSubScriptString(Numerator, Denominator)}";
			return "0";
			}

		/// <summary>
		/// Writes the numerator digits as superscripts, then a fraction slash, then the denominator
		/// digits as subscripts, handling up to two digits each. For example, 3/16 becomes ³⁄₁₆.
		/// </summary>
		private static string ToSuperAndSubScriptString(uint numerator, uint denominator)
			{
			var stringBuilder = new StringBuilder();
			if (numerator >= 10)
				stringBuilder.Append(superScriptChars[numerator / 10]);
			stringBuilder.Append(superScriptChars[numerator % 10]);
			stringBuilder.Append('⁄');
			if (denominator >= 10)
				stringBuilder.Append(subScriptChars[denominator / 10]);
			stringBuilder.Append(subScriptChars[denominator % 10]);

			return stringBuilder.ToString();
			}
		#endregion
		}
	}
