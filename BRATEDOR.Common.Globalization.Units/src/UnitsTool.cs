/*
 * Converts quantities between metric and imperial units and decides which display format enum
 * value is allowed under one process-wide unit mode. The mode sits in one static field. Its setter
 * raises UsedUnitTypeChanged only when the value really changes. UsedUnitTypeResolved maps Default
 * to OnlySI, so the rest of the class sees one of four concrete modes. For each quantity, two
 * static sets split the format enum into SI and imperial members: IsValid… checks a format against
 * the resolved mode, GetValid… returns that format or a fixed fallback, and GetDefault… also
 * honours caller-preferred fallbacks. Because validity is read from the mode at call time, the
 * same call can give different results before and after the mode changes.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Reflection;

namespace BRATEDOR.Common.Globalization.Units
{
    /// <summary>
    /// Static class whose only mutable state is the unit mode. Several helpers are extension
    /// methods, so they can be called as value.ConvertMeterToFoot() or format.IsSiUnit() on the
    /// types that declare this.
    /// </summary>
    public static class UnitsTool
    {

        #region Constants

        // Length
        private const double ConstInchToMeter = 0.0254;
        /// <summary>
        /// Reciprocal of ConstInchToMeter: the product of the two is 1 within floating-point
        /// rounding, so a round trip through ConvertMeterToInch and ConvertInchToMeter returns the
        /// start value up to rounding.
        /// </summary>
        private const double ConstMeterToInch = 39.37007874015748;
        /// <summary>
        /// Twelve times ConstInchToMeter, so 10 ft becomes about 3.048 m.
        /// </summary>
        private const double ConstFootToMeter = 0.30479999999999996;
        /// <summary>
        /// Reciprocal of ConstFootToMeter: 1 m times this is about 3.2808 ft.
        /// </summary>
        private const double ConstMeterToFoot = 3.280839895013124;

        // Area
        private const double ConstFoot2ToMeter2 = 0.09290303999999998;
        /// <summary>
        /// Square of ConstMeterToFoot, because area factors scale with the square of the length
        /// factor; 1 m² is about 10.764 ft², not 3.28.
        /// </summary>
        private const double ConstMeter2ToFoot2 = 10.763910416709725;
        /// <summary>
        /// Cube of the foot-to-meter factor (0.3048³ ≈ 0.0283168), used to turn cubic feet into
        /// cubic meters.
        /// </summary>
        private const double ConstFoot3ToMeter3 = 0.02831684659199999;
        /// <summary>
        /// Reciprocal of ConstFoot3ToMeter3, so 1 m³ is about 35.3147 ft³.
        /// </summary>
        private const double ConstMeter3ToFoot3 = 35.3146667214886;


        // Weight
        private const double ConstKilogramToPound = 2.20462262185;
        /// <summary>
        /// Reciprocal of the kilogram-to-pound factor within rounding. ConvertPoundToKilogram uses
        /// it, and through that method so does the weight-per-area conversion.
        /// </summary>
        private const double ConstPoundToKilogram = 0.4535923699997481;

        // Force
        private const double ConstKipToKiloNewton = 4.4482216;
        /// <summary>
        /// Reciprocal of ConstKipToKiloNewton, so 10 kN times this is about 2.248 kip.
        /// </summary>
        private const double ConstKiloNewtonToKip = 0.2248089438709618;

        #endregion

        #region Event

        /// <summary>
        /// Raised from the UsedUnitType setter with a null sender and empty arguments, as there is
        /// no instance. Handlers read the new mode from UsedUnitType or UsedUnitTypeResolved. Since
        /// the event is static, a subscriber stays referenced until it unsubscribes.
        /// </summary>
        public static event EventHandler UsedUnitTypeChanged;

        #endregion

        #region Properties

        /// <summary>
        /// Backing field for the process-wide mode. It starts as Default, which
        /// UsedUnitTypeResolved reads as OnlySI. It is hidden from the debugger display, so inspect
        /// the UsedUnitType property instead.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private static UsedUnitType _usedUnitType = UsedUnitType.Default;

        /// <summary>
        /// Raw mode as callers set it, Default included. Every format rule below reads
        /// UsedUnitTypeResolved instead of this property.
        /// </summary>
        public static UsedUnitType UsedUnitType
        {
            get => _usedUnitType;
            set
            {
                // Assigning the current value again does nothing and raises no event, so a handler
                // that writes the same value back does not trigger itself again.
                if (_usedUnitType != value)
                {
                    // The field is updated before the event fires, so handlers already see the new
                    // value.
                    _usedUnitType = value;
                    // The null-conditional call skips the raise when no handler is subscribed.
                    UsedUnitTypeChanged?.Invoke(null, EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// Mode with Default replaced by OnlySI, so it never returns Default. Each switch below
        /// therefore only needs OnlySI, OnlyIU, DefaultSI and DefaultIU, and reaches its default
        /// branch only for a value outside those four.
        /// </summary>
        public static UsedUnitType UsedUnitTypeResolved
        {
            get
            {
                if (UsedUnitType != UsedUnitType.Default)
                {
                    return UsedUnitType;
                }

                // Default is treated as strictly metric, so while it is set every IsValid method
                // rejects imperial formats.
                return UsedUnitType.OnlySI;
            }
        }

        #endregion

        #region BasicOperations

        /// <summary>
        /// Extension on double: 1.0.ConvertMeterToFoot() gives about 3.2808. No rounding is
        /// applied, and NaN or infinity come out as the multiplication produces them.
        /// </summary>
        public static double ConvertMeterToFoot(this double valueMeter)
            => valueMeter * ConstMeterToFoot;
        /// <summary>
        /// 1.0 m gives about 39.37 in. The result is a plain decimal count of inches, not split
        /// into feet and inches.
        /// </summary>
        public static double ConvertMeterToInch(this double valueMeter)
            => valueMeter * ConstMeterToInch;
        /// <summary>
        /// 12 in times 0.0254 gives 0.3048 m.
        /// </summary>
        public static double ConvertInchToMeter(this double valueInch)
            => valueInch * ConstInchToMeter;
        /// <summary>
        /// 10 ft gives about 3.048 m, the same as 120 in through ConvertInchToMeter within
        /// rounding.
        /// </summary>
        public static double ConvertFootToMeter(this double valueFoot)
            => valueFoot * ConstFootToMeter;

        /// <summary>
        /// Not an extension method, unlike the length conversions above; 1 m² gives about 10.764
        /// ft².
        /// </summary>
        public static double ConvertMeter2ToFoot2(double valueMeter2)
            => valueMeter2 * ConstMeter2ToFoot2;
        /// <summary>
        /// 100 ft² gives about 9.29 m². The four per-hour and hour-per-area conversions that follow
        /// delegate to this method or to ConvertMeter2ToFoot2.
        /// </summary>
        public static double ConvertFoot2ToMeter2(double valueFoot2)
            => valueFoot2 * ConstFoot2ToMeter2;

        // Nutzung für [Volumenstron/m] [Volumenstron/ft] [Volumenstron/in]
        public static double ConvertMeter2PerHourToFoot2PerHour(double valueMeter2)
            => ConvertMeter2ToFoot2(valueMeter2);

        // Nutzung für [Volumenstron/m] [Volumenstron/ft] [Volumenstron/in]
        public static double ConvertFoot2PerHourToMeter2PerHour(double valueFoot2)
            => ConvertFoot2ToMeter2(valueFoot2);

        // Nutzung für [St/m2] [St/ft2] [St/in2]
        public static double ConvertHourPerMeter2ToHourPerFoot2(double valueMeter2)
            => ConvertFoot2ToMeter2(valueMeter2);

        // Nutzung für [St/m2] [St/ft2] [St/in2]
        public static double ConvertHourPerFoot2ToHourPerMeter2(double valueFoot2)
            => ConvertMeter2ToFoot2(valueFoot2);

        /// <summary>
        /// 2 m³ gives about 70.63 ft³.
        /// </summary>
        public static double ConvertMeter3ToFoot3(double valueMeter3)
            => valueMeter3 * ConstMeter3ToFoot3;
        /// <summary>
        /// Expects cubic feet and returns cubic meters; 10 ft³ gives about 0.2832 m³.
        /// </summary>
        public static double ConvertFoot3ToMeter3(double valueFoot3)
            => valueFoot3 * ConstFoot3ToMeter3;

        /// <summary>
        /// 10 lb gives about 4.536 kg.
        /// </summary>
        public static double ConvertPoundToKilogram(double valuePound)
            => valuePound * ConstPoundToKilogram;
        /// <summary>
        /// 10 kg gives about 22.046 lb.
        /// </summary>
        public static double ConvertKilogramToPound(double valueKilogram)
            => valueKilogram * ConstKilogramToPound;

        /// <summary>
        /// Works in two steps: multiplying by ConstMeter2ToFoot2 turns pounds per square foot into
        /// pounds per square meter, then the pound-to-kilogram factor applies. Example: 1 lb/ft²
        /// becomes about 10.764 lb/m², then about 4.882 kg/m².
        /// </summary>
        public static double ConvertPoundPerFoot2ToKilogramPerMeter2(double valuePoundPerFoot2)
            => ConvertPoundToKilogram(valuePoundPerFoot2 * ConstMeter2ToFoot2);

        /// <summary>
        /// Mirror of the method above: multiplying by ConstFoot2ToMeter2 gives kilograms per square
        /// foot, then the pound factor applies. Example: 10 kg/m² becomes about 0.929 kg/ft², then
        /// about 2.048 lb/ft².
        /// </summary>
        public static double ConvertKilogramPerMeter2ToPoundPerFoot2(double valueKilogramPerMeter2)
            => ConvertKilogramToPound(valueKilogramPerMeter2 * ConstFoot2ToMeter2);

        /// <summary>
        /// Extension on double; 10 kN gives about 2.248 kip.
        /// </summary>
        public static double ConvertKiloNewtonToKip(this double valueKiloNewton)
            => valueKiloNewton * ConstKiloNewtonToKip;

        /// <summary>
        /// Plain static method, not an extension; 2 kip gives about 8.896 kN.
        /// </summary>
        public static double ConvertKipToKiloNewton(double valueKip)
            => valueKip * ConstKipToKiloNewton;

        #endregion

        #region LengthValueFormat

        /// <summary>
        /// Length formats accepted when the resolved mode is OnlySI; IsSiUnit tests membership in
        /// this set.
        /// </summary>
        private static readonly HashSet<LengthValueFormat> _siLengthValueFormats
            = new HashSet<LengthValueFormat>
            {
                LengthValueFormat.MilliMeter,
                LengthValueFormat.Meter
            };

        /// <summary>
        /// Length formats accepted when the resolved mode is OnlyIU. A format in neither set fails
        /// both IsSiUnit and IsIuUnit, so both strict modes reject it.
        /// </summary>
        private static readonly HashSet<LengthValueFormat> _iuLengthValueFormats
            = new HashSet<LengthValueFormat>
            {
                LengthValueFormat.ImperialFraction,
                LengthValueFormat.ImperialFractionLong,
                LengthValueFormat.ImperialDecimalFoot,
                LengthValueFormat.ImperialDecimalInch,
                LengthValueFormat.ImperialNoFraction,
                LengthValueFormat.ImperialNoFractionLong
            };

        /// <summary>
        /// Returns the given format when IsValidLengthValueFormat accepts it, otherwise a fixed
        /// fallback for the mode's family. In DefaultSI and DefaultIU every format is valid, so the
        /// fallback switch is reached only in OnlySI or OnlyIU. Example: with mode OnlyIU and Meter
        /// passed in, the check fails and ImperialFraction is returned.
        /// </summary>
        public static LengthValueFormat GetValidLengthValueFormat(LengthValueFormat lengthValueFormat)
        {
            if (IsValidLengthValueFormat(lengthValueFormat))
            {
                return lengthValueFormat;
            }

            // The mixed modes share a branch with the strict ones even though the validity check
            // above has already returned for them, so each family keeps one fallback.
            switch (UsedUnitTypeResolved)
            {
                case UsedUnitType.OnlySI:
                case UsedUnitType.DefaultSI:
                    return LengthValueFormat.Meter;

                case UsedUnitType.OnlyIU:
                case UsedUnitType.DefaultIU:
                    return LengthValueFormat.ImperialFraction;

                default:
                    // Reached only if the mode holds an enum value other than the four handled
                    // above. The message names that mode and, through reflection, this method.
                    throw new ArgumentException(
                        String.Format(
                            "UsedUnitTypeResolved {0} not implemented in {1}!"
                            , UsedUnitTypeResolved
                            , MethodBase.GetCurrentMethod().Name));
            }
        }

        /// <summary>
        /// Strict modes check membership in the family's set. Mixed modes accept any format,
        /// including one from the other family, so DefaultSI and DefaultIU differ only in the
        /// fallback the Get methods choose.
        /// </summary>
        public static bool IsValidLengthValueFormat(LengthValueFormat lengthValueFormat)
        {
            switch (UsedUnitTypeResolved)
            {
                case UsedUnitType.OnlySI:
                    return IsSiUnit(lengthValueFormat);

                case UsedUnitType.OnlyIU:
                    return IsIuUnit(lengthValueFormat);

                case UsedUnitType.DefaultSI:
                case UsedUnitType.DefaultIU:
                    return true;

                default:
                    throw new ArgumentException(
                        String.Format(
                            "UsedUnitTypeResolved {0} not implemented in {1}!"
                            , UsedUnitTypeResolved
                            , MethodBase.GetCurrentMethod().Name));
            }
        }

        /// <summary>
        /// Chooses in three steps: the caller's format when present and valid, else the preferred
        /// format for the mode's family, else a hard fallback. The preferred format is checked
        /// against its family's set, not against IsValid, so in DefaultSI a prefferedSI of
        /// ImperialFraction is not returned and Meter is used. With a null first argument and mode
        /// DefaultIU, the result is prefferedIU, which is ImperialFraction by default.
        /// </summary>
        public static LengthValueFormat GetDefaultLengthValueFormat(
            LengthValueFormat? lengthValueFormat = null
            , LengthValueFormat prefferedSI = LengthValueFormat.Meter
            , LengthValueFormat prefferedIU = LengthValueFormat.ImperialFraction)
        {
            // Short-circuits, so IsValidLengthValueFormat is not called when the argument is null.
            if (lengthValueFormat.HasValue && IsValidLengthValueFormat(lengthValueFormat.Value))
            {
                return lengthValueFormat.Value;
            }

            // Reached when the argument is null or rejected. The strict and mixed modes of one
            // family share a branch here.
            switch (UsedUnitTypeResolved)
            {
                case UsedUnitType.OnlySI:
                case UsedUnitType.DefaultSI:
                    if (!IsSiUnit(prefferedSI))
                    {
                        return LengthValueFormat.Meter;
                    }
                    return prefferedSI;

                case UsedUnitType.OnlyIU:
                case UsedUnitType.DefaultIU:
                    if (!IsIuUnit(prefferedIU))
                    {
                        return LengthValueFormat.ImperialFraction;
                    }
                    return prefferedIU;

                default:
                    throw new ArgumentException(
                        String.Format(
                            "UsedUnitTypeResolved {0} not implemented in {1}!"
                            , UsedUnitTypeResolved
                            , MethodBase.GetCurrentMethod().Name));
            }
        }

        /// <summary>
        /// Extension on LengthValueFormat, so format.IsSiUnit() also works. The result does not
        /// depend on the current mode.
        /// </summary>
        public static bool IsSiUnit(this LengthValueFormat lengthValueFormat)
        {
            return _siLengthValueFormats.Contains(lengthValueFormat);
        }

        /// <summary>
        /// Not an extension method, unlike IsSiUnit for lengths; like it, it ignores the current
        /// mode.
        /// </summary>
        public static bool IsIuUnit(LengthValueFormat lengthValueFormat)
        {
            return _iuLengthValueFormats.Contains(lengthValueFormat);
        }

        #endregion

        #region AreaValueFormat

        /// <summary>
        /// Only Meter2 counts as a metric area, so under OnlySI every other area format is replaced
        /// by Meter2.
        /// </summary>
        private static readonly HashSet<AreaValueFormat> _siAreaValueFormats
            = new HashSet<AreaValueFormat>
            {
                AreaValueFormat.Meter2
            };

        /// <summary>
        /// Imperial area formats; the plain and fraction-style variants are all listed, so each of
        /// them passes IsIuUnit.
        /// </summary>
        private static readonly HashSet<AreaValueFormat> _iuAreaValueFormats
            = new HashSet<AreaValueFormat>
            {
                AreaValueFormat.SquareFoot,
                AreaValueFormat.Foot2,
                AreaValueFormat.SquareFootImperialFraction,
                AreaValueFormat.Foot2ImperialFraction
            };

        /// <summary>
        /// Same pattern as for lengths: under OnlyIU, passing Meter2 returns SquareFoot, while
        /// under DefaultSI or DefaultIU the input comes back unchanged.
        /// </summary>
        public static AreaValueFormat GetValidAreaValueFormat(AreaValueFormat areaValueFormat)
        {
            if (IsValidAreaValueFormat(areaValueFormat))
            {
                return areaValueFormat;
            }

            switch (UsedUnitTypeResolved)
            {
                case UsedUnitType.OnlySI:
                case UsedUnitType.DefaultSI:
                    return AreaValueFormat.Meter2;

                case UsedUnitType.OnlyIU:
                case UsedUnitType.DefaultIU:
                    return AreaValueFormat.SquareFoot;

                default:
                    throw new ArgumentException(
                        String.Format(
                            "UsedUnitTypeResolved {0} not implemented in {1}!"
                            , UsedUnitTypeResolved
                            , MethodBase.GetCurrentMethod().Name));
            }
        }

        /// <summary>
        /// Reads the mode at call time, so an area format accepted under a mixed mode can be
        /// rejected once the mode switches to a strict one.
        /// </summary>
        public static bool IsValidAreaValueFormat(AreaValueFormat areaValueFormat)
        {
            switch (UsedUnitTypeResolved)
            {
                case UsedUnitType.OnlySI:
                    return IsSiUnit(areaValueFormat);

                case UsedUnitType.OnlyIU:
                    return IsIuUnit(areaValueFormat);

                case UsedUnitType.DefaultSI:
                case UsedUnitType.DefaultIU:
                    return true;

                default:
                    throw new ArgumentException(
                        String.Format(
                            "UsedUnitTypeResolved {0} not implemented in {1}!"
                            , UsedUnitTypeResolved
                            , MethodBase.GetCurrentMethod().Name));
            }
        }

        /// <summary>
        /// Example: mode OnlySI, areaValueFormat = SquareFoot, prefferedSI left at Meter2. The
        /// argument fails validation and Meter2 is an SI member, so Meter2 is returned. Passing
        /// prefferedSI = Foot2 would still give Meter2 through the family guard.
        /// </summary>
        public static AreaValueFormat GetDefaultAreaValueFormat(
            AreaValueFormat? areaValueFormat = null
            , AreaValueFormat prefferedSI = AreaValueFormat.Meter2
            , AreaValueFormat prefferedIU = AreaValueFormat.SquareFoot)
        {
            if (areaValueFormat.HasValue && IsValidAreaValueFormat(areaValueFormat.Value))
            {
                return areaValueFormat.Value;
            }

            switch (UsedUnitTypeResolved)
            {
                case UsedUnitType.OnlySI:
                case UsedUnitType.DefaultSI:
                    if (!IsSiUnit(prefferedSI))
                    {
                        return AreaValueFormat.Meter2;
                    }
                    return prefferedSI;

                case UsedUnitType.OnlyIU:
                case UsedUnitType.DefaultIU:
                    if (!IsIuUnit(prefferedIU))
                    {
                        return AreaValueFormat.SquareFoot;
                    }
                    return prefferedIU;

                default:
                    throw new ArgumentException(
                        String.Format(
                            "UsedUnitTypeResolved {0} not implemented in {1}!"
                            , UsedUnitTypeResolved
                            , MethodBase.GetCurrentMethod().Name));
            }
        }

        /// <summary>
        /// Extension on AreaValueFormat: a plain set lookup that does not depend on the mode.
        /// </summary>
        public static bool IsSiUnit(this AreaValueFormat areaValueFormat)
        {
            return _siAreaValueFormats.Contains(areaValueFormat);
        }

        public static bool IsIuUnit(AreaValueFormat areaValueFormat)
        {
            return _iuAreaValueFormats.Contains(areaValueFormat);
        }

        #endregion

        #region AreaPerTimeValueFormat

        /// <summary>
        /// Metric area-per-time formats; Meter2PerHour is both the only member and the fallback.
        /// </summary>
        private static readonly HashSet<AreaPerTimeValueFormat> _siAreaPerTimeValueValueFormats
            = new HashSet<AreaPerTimeValueFormat>
            {
                AreaPerTimeValueFormat.Meter2PerHour
            };

        /// <summary>
        /// Imperial area-per-time formats, accepted under OnlyIU.
        /// </summary>
        private static readonly HashSet<AreaPerTimeValueFormat> _iuAreaPerTimeValueValueFormats
            = new HashSet<AreaPerTimeValueFormat>
            {
                AreaPerTimeValueFormat.Foot2PerHour,
                AreaPerTimeValueFormat.Foot2ImperialFractionPerHour
            };

        /// <summary>
        /// Under OnlyIU, Meter2PerHour is replaced by Foot2PerHour; under OnlySI, either imperial
        /// member is replaced by Meter2PerHour. Only a format is returned and no number is
        /// rescaled, which the conversion methods above do separately.
        /// </summary>
        public static AreaPerTimeValueFormat GetValidAreaPerTimeValueFormat(AreaPerTimeValueFormat areaPerTimeFormat)
        {
            if (IsValidAreaPerTimeValueFormat(areaPerTimeFormat))
            {
                return areaPerTimeFormat;
            }

            switch (UsedUnitTypeResolved)
            {
                case UsedUnitType.OnlySI:
                case UsedUnitType.DefaultSI:
                    return AreaPerTimeValueFormat.Meter2PerHour;

                case UsedUnitType.OnlyIU:
                case UsedUnitType.DefaultIU:
                    return AreaPerTimeValueFormat.Foot2PerHour;

                default:
                    throw new ArgumentException(
                        String.Format(
                            "UsedUnitTypeResolved {0} not implemented in {1}!"
                            , UsedUnitTypeResolved
                            , MethodBase.GetCurrentMethod().Name));
            }
        }

        /// <summary>
        /// The mixed modes return true without consulting either set.
        /// </summary>
        public static bool IsValidAreaPerTimeValueFormat(AreaPerTimeValueFormat areaPerTimeFormat)
        {
            switch (UsedUnitTypeResolved)
            {
                case UsedUnitType.OnlySI:
                    return IsSiUnit(areaPerTimeFormat);

                case UsedUnitType.OnlyIU:
                    return IsIuUnit(areaPerTimeFormat);

                case UsedUnitType.DefaultSI:
                case UsedUnitType.DefaultIU:
                    return true;

                default:
                    throw new ArgumentException(
                        String.Format(
                            "UsedUnitTypeResolved {0} not implemented in {1}!"
                            , UsedUnitTypeResolved
                            , MethodBase.GetCurrentMethod().Name));
            }
        }

        /// <summary>
        /// Same three-step choice as for lengths. Meter2PerHour and Foot2PerHour are both the
        /// default preferred arguments and the hard fallbacks, so when the preferred arguments keep
        /// their defaults the family guards always pass.
        /// </summary>
        public static AreaPerTimeValueFormat GetDefaultAreaPerTimeValueFormat(
            AreaPerTimeValueFormat? areaPerTimeFormat = null
            , AreaPerTimeValueFormat prefferedSI = AreaPerTimeValueFormat.Meter2PerHour
            , AreaPerTimeValueFormat prefferedIU = AreaPerTimeValueFormat.Foot2PerHour)
        {
            if (areaPerTimeFormat.HasValue && IsValidAreaPerTimeValueFormat(areaPerTimeFormat.Value))
            {
                return areaPerTimeFormat.Value;
            }

            switch (UsedUnitTypeResolved)
            {
                case UsedUnitType.OnlySI:
                case UsedUnitType.DefaultSI:
                    if (!IsSiUnit(prefferedSI))
                    {
                        return AreaPerTimeValueFormat.Meter2PerHour;
                    }
                    return prefferedSI;

                case UsedUnitType.OnlyIU:
                case UsedUnitType.DefaultIU:
                    if (!IsIuUnit(prefferedIU))
                    {
                        return AreaPerTimeValueFormat.Foot2PerHour;
                    }
                    return prefferedIU;

                default:
                    throw new ArgumentException(
                        String.Format(
                            "UsedUnitTypeResolved {0} not implemented in {1}!"
                            , UsedUnitTypeResolved
                            , MethodBase.GetCurrentMethod().Name));
            }
        }

        /// <summary>
        /// Not an extension method here; overload resolution picks it by the AreaPerTimeValueFormat
        /// argument type.
        /// </summary>
        public static bool IsSiUnit(AreaPerTimeValueFormat areaPerTimeFormat)
        {
            return _siAreaPerTimeValueValueFormats.Contains(areaPerTimeFormat);
        }

        public static bool IsIuUnit(AreaPerTimeValueFormat areaPerTimeFormat)
        {
            return _iuAreaPerTimeValueValueFormats.Contains(areaPerTimeFormat);
        }

        #endregion

        #region TimePerAreaValueFormat

        /// <summary>
        /// Metric time-per-area formats; HoursPerMeter2 is the only member.
        /// </summary>
        private static readonly HashSet<TimePerAreaValueFormat> _siTimePerAreaValueValueFormats
            = new HashSet<TimePerAreaValueFormat>
            {
                TimePerAreaValueFormat.HoursPerMeter2
            };

        /// <summary>
        /// Imperial time-per-area formats, accepted under OnlyIU.
        /// </summary>
        private static readonly HashSet<TimePerAreaValueFormat> _iuTimePerAreaValueValueFormats
            = new HashSet<TimePerAreaValueFormat>
            {
                TimePerAreaValueFormat.HoursPerFoot2,
                TimePerAreaValueFormat.HoursPerFoot2ImperialFraction
            };

        /// <summary>
        /// Example: under OnlySI, HoursPerFoot2ImperialFraction fails the check and HoursPerMeter2
        /// is returned; under DefaultIU the same input is returned as it is.
        /// </summary>
        public static TimePerAreaValueFormat GetValidTimePerAreaValueFormat(TimePerAreaValueFormat areaPerTimeFormat)
        {
            if (IsValidTimePerAreaValueFormat(areaPerTimeFormat))
            {
                return areaPerTimeFormat;
            }

            switch (UsedUnitTypeResolved)
            {
                case UsedUnitType.OnlySI:
                case UsedUnitType.DefaultSI:
                    return TimePerAreaValueFormat.HoursPerMeter2;

                case UsedUnitType.OnlyIU:
                case UsedUnitType.DefaultIU:
                    return TimePerAreaValueFormat.HoursPerFoot2;

                default:
                    throw new ArgumentException(
                        String.Format(
                            "UsedUnitTypeResolved {0} not implemented in {1}!"
                            , UsedUnitTypeResolved
                            , MethodBase.GetCurrentMethod().Name));
            }
        }

        /// <summary>
        /// Throws ArgumentException for a mode outside the four cases. The GetValid method calls
        /// this first, so its callers see the same exception.
        /// </summary>
        public static bool IsValidTimePerAreaValueFormat(TimePerAreaValueFormat areaPerTimeFormat)
        {
            switch (UsedUnitTypeResolved)
            {
                case UsedUnitType.OnlySI:
                    return IsSiUnit(areaPerTimeFormat);

                case UsedUnitType.OnlyIU:
                    return IsIuUnit(areaPerTimeFormat);

                case UsedUnitType.DefaultSI:
                case UsedUnitType.DefaultIU:
                    return true;

                default:
                    throw new ArgumentException(
                        String.Format(
                            "UsedUnitTypeResolved {0} not implemented in {1}!"
                            , UsedUnitTypeResolved
                            , MethodBase.GetCurrentMethod().Name));
            }
        }

        /// <summary>
        /// With every argument at its default, the result is HoursPerMeter2 under OnlySI and
        /// DefaultSI and HoursPerFoot2 under OnlyIU and DefaultIU, because a null format skips the
        /// first check.
        /// </summary>
        public static TimePerAreaValueFormat GetDefaultTimePerAreaValueFormat(
            TimePerAreaValueFormat? areaPerTimeFormat = null
            , TimePerAreaValueFormat prefferedSI = TimePerAreaValueFormat.HoursPerMeter2
            , TimePerAreaValueFormat prefferedIU = TimePerAreaValueFormat.HoursPerFoot2)
        {
            if (areaPerTimeFormat.HasValue && IsValidTimePerAreaValueFormat(areaPerTimeFormat.Value))
            {
                return areaPerTimeFormat.Value;
            }

            switch (UsedUnitTypeResolved)
            {
                case UsedUnitType.OnlySI:
                case UsedUnitType.DefaultSI:
                    if (!IsSiUnit(prefferedSI))
                    {
                        return TimePerAreaValueFormat.HoursPerMeter2;
                    }
                    return prefferedSI;

                case UsedUnitType.OnlyIU:
                case UsedUnitType.DefaultIU:
                    if (!IsIuUnit(prefferedIU))
                    {
                        return TimePerAreaValueFormat.HoursPerFoot2;
                    }
                    return prefferedIU;

                default:
                    throw new ArgumentException(
                        String.Format(
                            "UsedUnitTypeResolved {0} not implemented in {1}!"
                            , UsedUnitTypeResolved
                            , MethodBase.GetCurrentMethod().Name));
            }
        }

        /// <summary>
        /// Pure membership test; overload resolution picks it by the TimePerAreaValueFormat
        /// argument type.
        /// </summary>
        public static bool IsSiUnit(TimePerAreaValueFormat areaPerTimeFormat)
        {
            return _siTimePerAreaValueValueFormats.Contains(areaPerTimeFormat);
        }

        public static bool IsIuUnit(TimePerAreaValueFormat areaPerTimeFormat)
        {
            return _iuTimePerAreaValueValueFormats.Contains(areaPerTimeFormat);
        }

        #endregion

        #region VolumeValueFormat

        /// <summary>
        /// Metric volumes include Liter as well as Meter3, so a Liter format stays valid under
        /// OnlySI, but the fallback is always Meter3.
        /// </summary>
        private static readonly HashSet<VolumeValueFormat> _siVolumeValueFormats
            = new HashSet<VolumeValueFormat>
            {
                VolumeValueFormat.Meter3,
                VolumeValueFormat.Liter
            };

        /// <summary>
        /// Imperial volumes, accepted under OnlyIU, with Foot3 as the fallback.
        /// </summary>
        private static readonly HashSet<VolumeValueFormat> _iuVolumeValueFormats
            = new HashSet<VolumeValueFormat>
            {
                VolumeValueFormat.Foot3,
                VolumeValueFormat.Foot3ImperialFraction
            };

        /// <summary>
        /// Follows the same rule as the GetValid methods: it returns the input when accepted, else
        /// Meter3 or Foot3 by family. Example: under OnlyIU, Liter is rejected and Foot3 is
        /// returned.
        /// </summary>
        public static VolumeValueFormat GetVolumeValueFormat(VolumeValueFormat volumeValueFormat)
        {
            if (IsValidVolumeValueFormat(volumeValueFormat))
            {
                return volumeValueFormat;
            }

            switch (UsedUnitTypeResolved)
            {
                case UsedUnitType.OnlySI:
                case UsedUnitType.DefaultSI:
                    return VolumeValueFormat.Meter3;

                case UsedUnitType.OnlyIU:
                case UsedUnitType.DefaultIU:
                    return VolumeValueFormat.Foot3;

                default:
                    throw new ArgumentException(
                        String.Format(
                            "UsedUnitTypeResolved {0} not implemented in {1}!"
                            , UsedUnitTypeResolved
                            , MethodBase.GetCurrentMethod().Name));
            }
        }

        /// <summary>
        /// A volume format valid now can turn invalid after the mode changes, because the check
        /// reads UsedUnitTypeResolved on each call.
        /// </summary>
        public static bool IsValidVolumeValueFormat(VolumeValueFormat volumeValueFormat)
        {
            switch (UsedUnitTypeResolved)
            {
                case UsedUnitType.OnlySI:
                    return IsSiUnit(volumeValueFormat);

                case UsedUnitType.OnlyIU:
                    return IsIuUnit(volumeValueFormat);

                case UsedUnitType.DefaultSI:
                case UsedUnitType.DefaultIU:
                    return true;

                default:
                    throw new ArgumentException(
                        String.Format(
                            "UsedUnitTypeResolved {0} not implemented in {1}!"
                            , UsedUnitTypeResolved
                            , MethodBase.GetCurrentMethod().Name));
            }
        }

        /// <summary>
        /// A prefferedSI of Liter is kept under OnlySI and DefaultSI because Liter is in the SI
        /// set. A prefferedSI of Foot3 is not, and Meter3 is returned instead.
        /// </summary>
        public static VolumeValueFormat GetDefaultVolumeValueFormat(
            VolumeValueFormat? volumeValueFormat = null
            , VolumeValueFormat prefferedSI = VolumeValueFormat.Meter3
            , VolumeValueFormat prefferedIU = VolumeValueFormat.Foot3)
        {
            if (volumeValueFormat.HasValue && IsValidVolumeValueFormat(volumeValueFormat.Value))
            {
                return volumeValueFormat.Value;
            }

            switch (UsedUnitTypeResolved)
            {
                case UsedUnitType.OnlySI:
                case UsedUnitType.DefaultSI:
                    if (!IsSiUnit(prefferedSI))
                    {
                        return VolumeValueFormat.Meter3;
                    }
                    return prefferedSI;

                case UsedUnitType.OnlyIU:
                case UsedUnitType.DefaultIU:
                    if (!IsIuUnit(prefferedIU))
                    {
                        return VolumeValueFormat.Foot3;
                    }
                    return prefferedIU;

                default:
                    throw new ArgumentException(
                        String.Format(
                            "UsedUnitTypeResolved {0} not implemented in {1}!"
                            , UsedUnitTypeResolved
                            , MethodBase.GetCurrentMethod().Name));
            }
        }

        /// <summary>
        /// Extension on VolumeValueFormat, so format.IsSiUnit() reads the same as for lengths and
        /// areas.
        /// </summary>
        public static bool IsSiUnit(this VolumeValueFormat volumeValueFormat)
        {
            return _siVolumeValueFormats.Contains(volumeValueFormat);
        }

        public static bool IsIuUnit(VolumeValueFormat volumeValueFormat)
        {
            return _iuVolumeValueFormats.Contains(volumeValueFormat);
        }

        #endregion

        #region WeightValueFormat

        /// <summary>
        /// Three metric weight formats, KilogramOrTonne among them. Any of them passes under
        /// OnlySI, with Kilogram as the fallback.
        /// </summary>
        private static readonly HashSet<WeightValueFormat> _siWeightValueFormats
            = new HashSet<WeightValueFormat>
            {
                WeightValueFormat.Kilogram,
                WeightValueFormat.Tonne,
                WeightValueFormat.KilogramOrTonne
            };

        /// <summary>
        /// Imperial weight formats, accepted under OnlyIU, with Pound as the fallback.
        /// </summary>
        private static readonly HashSet<WeightValueFormat> _iuWeightValueFormats
            = new HashSet<WeightValueFormat>
            {
                WeightValueFormat.Pound,
                WeightValueFormat.PoundImperialFraction
            };

        /// <summary>
        /// Under OnlyIU, Tonne or KilogramOrTonne is replaced by Pound; under OnlySI,
        /// PoundImperialFraction is replaced by Kilogram.
        /// </summary>
        public static WeightValueFormat GetWeightValueFormat(WeightValueFormat weightValueFormat)
        {
            if (IsValidWeightValueFormat(weightValueFormat))
            {
                return weightValueFormat;
            }

            switch (UsedUnitTypeResolved)
            {
                case UsedUnitType.OnlySI:
                case UsedUnitType.DefaultSI:
                    return WeightValueFormat.Kilogram;

                case UsedUnitType.OnlyIU:
                case UsedUnitType.DefaultIU:
                    return WeightValueFormat.Pound;

                default:
                    throw new ArgumentException(
                        String.Format(
                            "UsedUnitTypeResolved {0} not implemented in {1}!"
                            , UsedUnitTypeResolved
                            , MethodBase.GetCurrentMethod().Name));
            }
        }

        /// <summary>
        /// Same four-way switch as the other regions; the mixed modes accept imperial and metric
        /// weights alike.
        /// </summary>
        public static bool IsValidWeightValueFormat(WeightValueFormat weightValueFormat)
        {
            switch (UsedUnitTypeResolved)
            {
                case UsedUnitType.OnlySI:
                    return IsSiUnit(weightValueFormat);

                case UsedUnitType.OnlyIU:
                    return IsIuUnit(weightValueFormat);

                case UsedUnitType.DefaultSI:
                case UsedUnitType.DefaultIU:
                    return true;

                default:
                    throw new ArgumentException(
                        String.Format(
                            "UsedUnitTypeResolved {0} not implemented in {1}!"
                            , UsedUnitTypeResolved
                            , MethodBase.GetCurrentMethod().Name));
            }
        }

        /// <summary>
        /// Example: mode DefaultSI, weightValueFormat = Pound. The mixed modes accept it, so Pound
        /// is returned even though the mode leans metric. With a null argument the same call
        /// returns prefferedSI, which is Kilogram by default.
        /// </summary>
        public static WeightValueFormat GetDefaultWeightValueFormat(
            WeightValueFormat? weightValueFormat = null
            , WeightValueFormat prefferedSI = WeightValueFormat.Kilogram
            , WeightValueFormat prefferedIU = WeightValueFormat.Pound)
        {
            if (weightValueFormat.HasValue && IsValidWeightValueFormat(weightValueFormat.Value))
            {
                return weightValueFormat.Value;
            }

            switch (UsedUnitTypeResolved)
            {
                case UsedUnitType.OnlySI:
                case UsedUnitType.DefaultSI:
                    if (!IsSiUnit(prefferedSI))
                    {
                        return WeightValueFormat.Kilogram;
                    }
                    return prefferedSI;

                case UsedUnitType.OnlyIU:
                case UsedUnitType.DefaultIU:
                    if (!IsIuUnit(prefferedIU))
                    {
                        return WeightValueFormat.Pound;
                    }
                    return prefferedIU;

                default:
                    throw new ArgumentException(
                        String.Format(
                            "UsedUnitTypeResolved {0} not implemented in {1}!"
                            , UsedUnitTypeResolved
                            , MethodBase.GetCurrentMethod().Name));
            }
        }

        /// <summary>
        /// Extension on WeightValueFormat; it ignores the current mode.
        /// </summary>
        public static bool IsSiUnit(this WeightValueFormat weightValueFormat)
        {
            return _siWeightValueFormats.Contains(weightValueFormat);
        }

        public static bool IsIuUnit(WeightValueFormat weightValueFormat)
        {
            return _iuWeightValueFormats.Contains(weightValueFormat);
        }

        #endregion

        #region WeightPerAreaValueFormat

        /// <summary>
        /// The metric family has one member, so membership here is the same as equality with
        /// KilogramPerMeter2.
        /// </summary>
        private static readonly HashSet<WeightPerAreaValueFormat> _siWeightPerAreaValueFormats
            = new HashSet<WeightPerAreaValueFormat>
            {
                WeightPerAreaValueFormat.KilogramPerMeter2
            };

        /// <summary>
        /// The imperial family also has one member, PoundPerFoot2.
        /// </summary>
        private static readonly HashSet<WeightPerAreaValueFormat> _iuWeightPerAreaValueFormats
            = new HashSet<WeightPerAreaValueFormat>
            {
                WeightPerAreaValueFormat.PoundPerFoot2
            };

        /// <summary>
        /// Under a strict mode the result is KilogramPerMeter2 or PoundPerFoot2, since each family
        /// has one member. Switching between these two formats does not rescale a value;
        /// ConvertKilogramPerMeter2ToPoundPerFoot2 and its inverse do that.
        /// </summary>
        public static WeightPerAreaValueFormat GetWeightPerAreaValueFormat(WeightPerAreaValueFormat weightPerAreaValueFormat)
        {
            if (IsValidWeightPerAreaValueFormat(weightPerAreaValueFormat))
            {
                return weightPerAreaValueFormat;
            }

            switch (UsedUnitTypeResolved)
            {
                case UsedUnitType.OnlySI:
                case UsedUnitType.DefaultSI:
                    return WeightPerAreaValueFormat.KilogramPerMeter2;

                case UsedUnitType.OnlyIU:
                case UsedUnitType.DefaultIU:
                    return WeightPerAreaValueFormat.PoundPerFoot2;

                default:
                    throw new ArgumentException(
                        String.Format(
                            "UsedUnitTypeResolved {0} not implemented in {1}!"
                            , UsedUnitTypeResolved
                            , MethodBase.GetCurrentMethod().Name));
            }
        }

        public static bool IsValidWeightPerAreaValueFormat(WeightPerAreaValueFormat weightPerAreaValueFormat)
        {
            switch (UsedUnitTypeResolved)
            {
                case UsedUnitType.OnlySI:
                    return IsSiUnit(weightPerAreaValueFormat);

                case UsedUnitType.OnlyIU:
                    return IsIuUnit(weightPerAreaValueFormat);

                case UsedUnitType.DefaultSI:
                case UsedUnitType.DefaultIU:
                    return true;

                default:
                    throw new ArgumentException(
                        String.Format(
                            "UsedUnitTypeResolved {0} not implemented in {1}!"
                            , UsedUnitTypeResolved
                            , MethodBase.GetCurrentMethod().Name));
            }
        }

        /// <summary>
        /// Since each family has one member, a preferred argument is either that member or replaced
        /// by it. So once the first argument is rejected or null, the preferred parameters cannot
        /// change the result.
        /// </summary>
        public static WeightPerAreaValueFormat GetDefaultWeightPerAreaValueFormat(
            WeightPerAreaValueFormat? weightPerAreaValueFormat = null
            , WeightPerAreaValueFormat prefferedSI = WeightPerAreaValueFormat.KilogramPerMeter2
            , WeightPerAreaValueFormat prefferedIU = WeightPerAreaValueFormat.PoundPerFoot2)
        {
            if (weightPerAreaValueFormat.HasValue && IsValidWeightPerAreaValueFormat(weightPerAreaValueFormat.Value))
            {
                return weightPerAreaValueFormat.Value;
            }

            switch (UsedUnitTypeResolved)
            {
                case UsedUnitType.OnlySI:
                case UsedUnitType.DefaultSI:
                    if (!IsSiUnit(prefferedSI))
                    {
                        return WeightPerAreaValueFormat.KilogramPerMeter2;
                    }
                    return prefferedSI;

                case UsedUnitType.OnlyIU:
                case UsedUnitType.DefaultIU:
                    if (!IsIuUnit(prefferedIU))
                    {
                        return WeightPerAreaValueFormat.PoundPerFoot2;
                    }
                    return prefferedIU;

                default:
                    throw new ArgumentException(
                        String.Format(
                            "UsedUnitTypeResolved {0} not implemented in {1}!"
                            , UsedUnitTypeResolved
                            , MethodBase.GetCurrentMethod().Name));
            }
        }

        /// <summary>
        /// Not an extension method; overload resolution picks it by the WeightPerAreaValueFormat
        /// argument type.
        /// </summary>
        public static bool IsSiUnit(WeightPerAreaValueFormat weightPerAreaValueFormat)
        {
            return _siWeightPerAreaValueFormats.Contains(weightPerAreaValueFormat);
        }

        public static bool IsIuUnit(WeightPerAreaValueFormat weightPerAreaValueFormat)
        {
            return _iuWeightPerAreaValueFormats.Contains(weightPerAreaValueFormat);
        }

        #endregion

        #region ForceValueFormat

        /// <summary>
        /// Newton and KiloNewton are both metric, but the fallback is KiloNewton, not Newton.
        /// </summary>
        private static readonly HashSet<ForceValueFormat> _siForceValueFormats
            = new HashSet<ForceValueFormat>
            {
                ForceValueFormat.Newton,
                ForceValueFormat.KiloNewton
            };

        /// <summary>
        /// Kip is the only imperial force format.
        /// </summary>
        private static readonly HashSet<ForceValueFormat> _iuForceValueFormats
            = new HashSet<ForceValueFormat>
            {
                ForceValueFormat.Kip
            };

        /// <summary>
        /// Example: under OnlyIU, Newton is rejected and Kip is returned; under OnlySI, Kip is
        /// rejected and KiloNewton is returned.
        /// </summary>
        public static ForceValueFormat GetValidForceValueFormat(ForceValueFormat forceValueFormat)
        {
            if (IsValidForceValueFormat(forceValueFormat))
            {
                return forceValueFormat;
            }

            switch (UsedUnitTypeResolved)
            {
                case UsedUnitType.OnlySI:
                case UsedUnitType.DefaultSI:
                    return ForceValueFormat.KiloNewton;

                case UsedUnitType.OnlyIU:
                case UsedUnitType.DefaultIU:
                    return ForceValueFormat.Kip;

                default:
                    throw new ArgumentException(
                        String.Format(
                            "UsedUnitTypeResolved {0} not implemented in {1}!"
                            , UsedUnitTypeResolved
                            , MethodBase.GetCurrentMethod().Name));
            }
        }

        /// <summary>
        /// As in every region, DefaultSI and DefaultIU accept any force format, so Kip is valid
        /// under DefaultSI.
        /// </summary>
        public static bool IsValidForceValueFormat(ForceValueFormat forceValueFormat)
        {
            switch (UsedUnitTypeResolved)
            {
                case UsedUnitType.OnlySI:
                    return IsSiUnit(forceValueFormat);

                case UsedUnitType.OnlyIU:
                    return IsIuUnit(forceValueFormat);

                case UsedUnitType.DefaultSI:
                case UsedUnitType.DefaultIU:
                    return true;

                default:
                    throw new ArgumentException(
                        String.Format(
                            "UsedUnitTypeResolved {0} not implemented in {1}!"
                            , UsedUnitTypeResolved
                            , MethodBase.GetCurrentMethod().Name));
            }
        }

        /// <summary>
        /// Example: mode OnlySI, forceValueFormat = Kip, prefferedSI = Newton. Kip fails the check
        /// and Newton is an SI member, so Newton is returned, not the KiloNewton fallback.
        /// </summary>
        public static ForceValueFormat GetDefaultForceValueFormat(
            ForceValueFormat? forceValueFormat = null
            , ForceValueFormat prefferedSI = ForceValueFormat.KiloNewton
            , ForceValueFormat prefferedIU = ForceValueFormat.Kip)
        {
            if (forceValueFormat.HasValue && IsValidForceValueFormat(forceValueFormat.Value))
            {
                return forceValueFormat.Value;
            }

            switch (UsedUnitTypeResolved)
            {
                case UsedUnitType.OnlySI:
                case UsedUnitType.DefaultSI:
                    if (!IsSiUnit(prefferedSI))
                    {
                        return ForceValueFormat.KiloNewton;
                    }
                    return prefferedSI;

                case UsedUnitType.OnlyIU:
                case UsedUnitType.DefaultIU:
                    if (!IsIuUnit(prefferedIU))
                    {
                        return ForceValueFormat.Kip;
                    }
                    return prefferedIU;

                default:
                    throw new ArgumentException(
                        String.Format(
                            "UsedUnitTypeResolved {0} not implemented in {1}!"
                            , UsedUnitTypeResolved
                            , MethodBase.GetCurrentMethod().Name));
            }
        }

        /// <summary>
        /// Extension on ForceValueFormat, whereas IsIuUnit for forces is a plain static method.
        /// </summary>
        public static bool IsSiUnit(this ForceValueFormat forceValueFormat)
        {
            return _siForceValueFormats.Contains(forceValueFormat);
        }

        /// <summary>
        /// True only for Kip, as that set has one member.
        /// </summary>
        public static bool IsIuUnit(ForceValueFormat forceValueFormat)
        {
            return _iuForceValueFormats.Contains(forceValueFormat);
        }

        #endregion
    }
}
