/*
 * Supplies rounding step sizes for length, area, volume, weight and force, expressed in meters,
 * square meters, cubic meters, kilograms or kilonewtons. Each public extension picks a step from
 * the requested step enum and from whether the value format reports itself as SI. SI formats get
 * plain metric decimals. Other formats get a round imperial amount converted into the same metric
 * unit. The imperial amounts are converted once, when the static properties are initialized, and
 * reused on every call.
 */
using System;

namespace BRATEDOR.Common.Globalization.Units
{
	public static class StepsExtensions
	{
		/// <summary>
		/// Each constant below is a round imperial quantity held in metric units, so metric values
		/// can be rounded on an imperial grid; this one is 3 feet, used in place of the one-meter
		/// step.
		/// </summary>
		private static double ConstIUMeter { get; } = UnitsTool.ConvertFootToMeter(3.0);

		private static double ConstIUDeciMeter { get; } = UnitsTool.ConvertInchToMeter(4.0);

		private static double ConstIUCentiMeter { get; } = UnitsTool.ConvertInchToMeter(0.25);

		private static double ConstIUMilliMeter { get; } = UnitsTool.ConvertInchToMeter(0.0625);

		/// <summary>
		/// ConstIUInch and ConstIUMilliFoot are used only as lower bounds in
		/// MinRoundedLengthStepInMeter, for the decimal-inch and decimal-foot formats.
		/// </summary>
		private static double ConstIUInch { get; } = UnitsTool.ConvertInchToMeter(1.0);

		private static double ConstIUMilliFoot { get; } = UnitsTool.ConvertFootToMeter(0.001);

		private static double ConstIUMeter2 { get; } = UnitsTool.ConvertFoot2ToMeter2(10.0);

		private static double ConstIUDeciMeter2 { get; } = UnitsTool.ConvertFoot2ToMeter2(0.1);

		/// <summary>
		/// Quarter-square-foot step, chosen instead of the 0.1 ft² step for the imperial fraction
		/// area formats.
		/// </summary>
		private static double ConstIUDeciMeter2Fraction { get; } = UnitsTool.ConvertFoot2ToMeter2(0.25);

		private static double ConstIUMeter3 { get; } = UnitsTool.ConvertFoot3ToMeter3(10.0);

		private static double ConstIULiter { get; } = UnitsTool.ConvertFoot3ToMeter3(0.01);

		private static double ConstIULiterFraction { get; } = UnitsTool.ConvertFoot3ToMeter3(0.0625);

		private static double ConstIUTon { get; } = UnitsTool.ConvertPoundToKilogram(1000.0);

		private static double ConstIUKilogram { get; } = UnitsTool.ConvertPoundToKilogram(1.0);

		private static double ConstIUGram { get; } = UnitsTool.ConvertPoundToKilogram(0.001);

		private static double ConstIUNewton { get; } = UnitsTool.ConvertKipToKiloNewton(0.001);

		private static double ConstIUKiloNewton { get; } = UnitsTool.ConvertKipToKiloNewton(1.0);

		/// <summary>
		/// Meter and DeciMeter steps map straight to fixed values. Only the CentiMeter and
		/// MilliMeter steps in non-SI formats go through the lower bound, so a decimal imperial
		/// format is not rounded finer than that bound. An unknown step throws ArgumentException.
		/// </summary>
		public static double GetRoundedLengthStepInMeter(this LengthStep lengthStep, LengthValueFormat lengthValueFormat)
		{
			switch (lengthStep)
			{
			case LengthStep.Meter:
				if (!lengthValueFormat.IsSiUnit())
				{
					return ConstIUMeter;
				}
				return 1.0;
			case LengthStep.DeciMeter:
				if (!lengthValueFormat.IsSiUnit())
				{
					return ConstIUDeciMeter;
				}
				return 0.1;
			case LengthStep.CentiMeter:
				if (!lengthValueFormat.IsSiUnit())
				{
					return MinRoundedLengthStepInMeter(ConstIUCentiMeter, lengthValueFormat);
				}
				return 0.01;
			case LengthStep.MilliMeter:
				if (!lengthValueFormat.IsSiUnit())
				{
					return MinRoundedLengthStepInMeter(ConstIUMilliMeter, lengthValueFormat);
				}
				return 0.001;
			default:
				throw new ArgumentException($"LengthStep {lengthStep} not implemented in {"GetRoundedLengthStepInMeter"}!");
			}
		}

		/// <summary>
		/// Returns the larger of the converted step and the format's floor. For ImperialDecimalInch
		/// the floor is 1 inch, so a 0.25-inch centimeter step comes back as 1 inch in meters. For
		/// ImperialDecimalFoot the floor is 0.001 foot. Every other format keeps the value.
		/// </summary>
		private static double MinRoundedLengthStepInMeter(double value, LengthValueFormat lengthValueFormat)
		{
			switch (lengthValueFormat)
			{
			case LengthValueFormat.ImperialDecimalFoot:
				return System.Math.Max(ConstIUMilliFoot, value);
			case LengthValueFormat.ImperialDecimalInch:
				return System.Math.Max(ConstIUInch, value);
			default:
				return value;
			}
		}

		public static double GetRoundedAreaStepInMeter2(this AreaStep areaStep, AreaValueFormat areaValueFormat)
		{
			switch (areaStep)
			{
			case AreaStep.Meter2:
				if (!areaValueFormat.IsSiUnit())
				{
					return ConstIUMeter2;
				}
				return 1.0;
			case AreaStep.DeciMeter2:
				if (areaValueFormat.IsSiUnit())
				{
					return 0.01;
				}
				// Both fraction formats round on quarter square feet; every other non-SI area
				// format uses 0.1 ft².
				if (areaValueFormat == AreaValueFormat.Foot2ImperialFraction || areaValueFormat == AreaValueFormat.SquareFootImperialFraction)
				{
					return ConstIUDeciMeter2Fraction;
				}
				return ConstIUDeciMeter2;
			default:
				throw new ArgumentException($"AreaStep {areaStep} not implemented in {"GetRoundedAreaStepInMeter2"}!");
			}
		}

		public static double GetRoundedVolumeStepInMeter3(this VolumeStep volumeStep, VolumeValueFormat volumeValueFormat)
		{
			switch (volumeStep)
			{
			case VolumeStep.Meter3:
				if (!volumeValueFormat.IsSiUnit())
				{
					return ConstIUMeter3;
				}
				return 1.0;
			case VolumeStep.Liter:
				if (volumeValueFormat.IsSiUnit())
				{
					return 0.001;
				}
				// Only Foot3ImperialFraction rounds on sixteenths of a cubic foot; other non-SI
				// volume formats use 0.01 ft³.
				if (volumeValueFormat == VolumeValueFormat.Foot3ImperialFraction)
				{
					return ConstIULiterFraction;
				}
				return ConstIULiter;
			default:
				throw new ArgumentException($"VolumeStep {volumeStep} not implemented in {"GetRoundedVolumeStepInMeter3"}!");
			}
		}

		/// <summary>
		/// Imperial steps are 1000, 1 and 0.001 pounds, converted to kilograms; the SI ton step is
		/// 1000 kg.
		/// </summary>
		public static double GetRoundedWeightStepInKilogram(this WeightStep weightStep, WeightValueFormat weightValueFormat)
		{
			switch (weightStep)
			{
			case WeightStep.Ton:
				if (!weightValueFormat.IsSiUnit())
				{
					return ConstIUTon;
				}
				return 1000.0;
			case WeightStep.Kilogram:
				if (!weightValueFormat.IsSiUnit())
				{
					return ConstIUKilogram;
				}
				return 1.0;
			case WeightStep.Gram:
				if (!weightValueFormat.IsSiUnit())
				{
					return ConstIUGram;
				}
				return 0.001;
			default:
				throw new ArgumentException($"WeightStep {weightStep} not implemented in {"GetRoundedWeightStepInKilogram"}!");
			}
		}

		/// <summary>
		/// Returns kilonewtons, so the SI Newton step is 0.001. The imperial Newton step is 0.001
		/// kip converted, finer than the imperial KiloNewton step of 1 kip.
		/// </summary>
		public static double GetRoundedForceStepInKiloNewton(this ForceStep forceStep, ForceValueFormat forceValueFormat)
		{
			switch (forceStep)
			{
			case ForceStep.Newton:
				if (!forceValueFormat.IsSiUnit())
				{
					return ConstIUNewton;
				}
				return 0.001;
			case ForceStep.KiloNewton:
				if (!forceValueFormat.IsSiUnit())
				{
					return ConstIUKiloNewton;
				}
				return 1.0;
			default:
				throw new ArgumentException($"ForceStep {forceStep} not implemented in {"GetRoundedForceStepInKiloNewton"}!");
			}
		}
	}
}
