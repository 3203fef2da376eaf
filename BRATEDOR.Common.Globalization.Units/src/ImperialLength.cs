/*
 * Represents a length given in meters, feet or inches as whole feet plus an inch remainder rounded
 * to a fraction of the chosen Denominator, for display in imperial notation. The private
 * constructor does all the splitting; the FromMeter, FromInch and FromFeet factories only convert
 * their input to meters first. InchDecimal and FeetFractions are computed on first read and cached
 * in their backing fields. ToFractionString prints the stored feet and fractional inches, while
 * ToNoFractionString recomputes whole inches from FeetDecimal.
 */
using System;
using System.Diagnostics;
using System.Text;

namespace BRATEDOR.Common.Globalization.Units
	{
	public class ImperialLength
		{
		#region Constructor

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private double? _inchDecimal;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private MixedFraction _feetFractions;

		private ImperialLength(double valueInMeter, Denominator denominator)
			{
			ValueInMeter = valueInMeter;
			Denominator = denominator;

			FeetDecimal = valueInMeter.ConvertMeterToFoot();
			// The cast truncates toward zero, so -2.5 ft gives Feet -2 and a negative inch
			// remainder. The sign of the inches follows FeetDecimal.
			Feet = (int)FeetDecimal;

			var inchPartInInch = (FeetDecimal - Feet) * 12;
			InchPartFractions = MixedFraction.FromDouble(inchPartInInch, Denominator);

			// Rounding the remainder can reach a full foot. For 2.999 ft the remainder is 11.988
			// in, and 0.988 rounds to 16/16, so FromDouble yields 12 whole inches. That foot is
			// carried into Feet, giving 3 ft 0 in; a negative remainder carries -1 instead.
			if (System.Math.Abs(InchPartFractions.Whole) == 12 && !InchPartFractions.IsFraction)
				{
				Feet = Feet + (InchPartFractions.Negative ? -1 : 1);
				InchPartFractions = MixedFraction.FromDouble(0, Denominator);
				}
			}

		public static ImperialLength FromMeter(double valueInMeter, Denominator denominator = Denominator.D16)
			{
			return new ImperialLength(valueInMeter, denominator);
			}

		public static ImperialLength FromInch(double valueInInch, Denominator denominator = Denominator.D16)
			{
			return new ImperialLength(valueInInch.ConvertInchToMeter(), denominator);
			}

		public static ImperialLength FromFeet(double valueInFeet, Denominator denominator = Denominator.D16)
			{
			return new ImperialLength(valueInFeet.ConvertFootToMeter(), denominator);
			}
		#endregion
		#region Properties

		public double ValueInMeter { get; }

		private Denominator Denominator { get; }

		public double FeetDecimal { get; }

		public int Feet { get; }

		public MixedFraction InchPartFractions { get; }

		public double InchDecimal
			{
			// Converted directly from ValueInMeter rather than from Feet and InchPartFractions, so
			// this value is not rounded.
			get { return _inchDecimal ?? (_inchDecimal = ValueInMeter.ConvertMeterToInch()).Value; }
			}


		public MixedFraction FeetFractions
			{
			// The whole length in feet, rounded to the same Denominator as the inch part.
			get { return _feetFractions ?? (_feetFractions = MixedFraction.FromDouble(FeetDecimal, Denominator)); }
			}
		#endregion
		#region ToStrings

		/// <summary>
		/// Returns a string (separated by hyphen)
		/// </summary>
		public override string ToString()
			{
			return ToFractionString(TractionalUnitType.Short, true, SuperAndSubScriptFormat.NotAllowed);
			}

		public string ToFractionString(TractionalUnitType unitType,
				bool useHyphen,
				SuperAndSubScriptFormat superAndSubScriptFormat)
			{
			StringBuilder result = new StringBuilder();
			// A zero Feet part is left out. The inch part is then printed even when it is zero, so
			// the result always has at least one part.
			if (Feet != 0)
				{
				result.Append($"{Feet}{GetFeetUtitString(unitType)}");

				// The separator appears only when both the feet and the inch parts are printed.
				if (!InchPartFractions.IsZero)
					result.Append(useHyphen ? "-" : " ");
				}

			if (!InchPartFractions.IsZero || Feet == 0)
				result.Append(InchPartFractions.ToFractionString(superAndSubScriptFormat) + GetInchUtitString(unitType));

			return result.ToString();
			}

		/// <summary>
		/// Inches are recomputed from FeetDecimal, not taken from InchPartFractions, and shown
		/// rounded to whole inches only when at least 0.5; negative remainders are never shown once
		/// feet is non-zero. An inch part that rounds to 12 is carried into the feet.
		/// </summary>
		public string ToNoFractionString(TractionalUnitType unitType,
				bool useHyphen,
				SuperAndSubScriptFormat superAndSubScriptFormat)
			{
			StringBuilder result = new StringBuilder();
			var inchPartInInch = (FeetDecimal - Feet) * 12;
			var feet = Feet;
			// The {0:0} format below rounds, so a remainder of 11.5 in or more would print as 12
			// and is carried into the feet instead. For 2.97 ft the remainder of 11.64 in becomes
			// feet 3 and -0.36 in, which is then not shown.
			if (System.Math.Abs(inchPartInInch) >= 11.5)
				{
				feet += System.Math.Sign(inchPartInInch);
				inchPartInInch -= System.Math.Sign(inchPartInInch) * 12;
				}
			var fetIsDisplayed = inchPartInInch >= 0.5;
			if (feet != 0)
				{
				result.Append($"{feet}{GetFeetUtitString(unitType)}");

				if (fetIsDisplayed)
					result.Append(useHyphen ? "-" : " ");
				}

			if (fetIsDisplayed || feet == 0)
				result.Append($"{inchPartInInch:0}{GetInchUtitString(unitType)}");

			return result.ToString();
			}

		/// <summary>
		/// Short maps to the FootShort unit text and ShortName to the Foot unit text. Any other
		/// value throws.
		/// </summary>
		private string GetFeetUtitString(TractionalUnitType unitType)
			{
			switch (unitType)
				{
				case TractionalUnitType.Short:
					return Unit.FootShort.GetShortText();
				case TractionalUnitType.ShortName:
					return Unit.Foot.GetShortText();
				default:
					throw new ArgumentException($"UnitType {unitType} not implemented in {nameof(GetFeetUtitString)}!");
				}
			}

		private string GetInchUtitString(TractionalUnitType unitType)
			{
			switch (unitType)
				{
				case TractionalUnitType.Short:
					return Unit.InchShort.GetShortText();
				case TractionalUnitType.ShortName:
					return Unit.Inch.GetShortText();
				default:
					throw new ArgumentException($"UnitType {unitType} not implemented in {nameof(GetInchUtitString)}!");
				}
			}

		/// <summary>
		/// Selects which unit texts GetFeetUtitString and GetInchUtitString return.
		/// </summary>
		public enum TractionalUnitType
			{
			Short, ShortName,
			}
		#endregion
		}
	}
