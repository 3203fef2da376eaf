/*
 * Turns decimal-place settings into .NET custom numeric format strings. The F values pad with
 * zeros to a fixed count of decimals, the M values show up to that many and drop trailing zeros,
 * and All uses the general "G" format. GetDecimalPlaces turns a plain uint count into the enum, so
 * counts of 5 or more become All.
 */
using System;

namespace BRATEDOR.Common.Globalization.Units
{
    public static class DecimalPlacesExtension
    {
        public static DecimalPlaces GetDecimalPlaces(this uint decimalPlaces)
        {
            // 7 becomes All, while 2 is cast by number to the enum member whose value is 2.
            return decimalPlaces >= 5 ? DecimalPlaces.All : (DecimalPlaces)decimalPlaces;
        }

        public static string GetFormatString(this DecimalPlaces decimalPlaces)
        {
            switch (decimalPlaces)
            {
                case DecimalPlaces.F0:
                    return "0";
                case DecimalPlaces.F1:
                    return "0.0";
                case DecimalPlaces.F2:
                    return "0.00";
                case DecimalPlaces.F3:
                    return "0.000";
                case DecimalPlaces.F4:
                    return "0.0000";
                case DecimalPlaces.M1:
                    // With "0.#", 2.34 prints as "2.3" and 2.0 prints as "2", while "0.0" would
                    // give "2.0".
                    return "0.#";
                case DecimalPlaces.M2:
                    return "0.##";
                case DecimalPlaces.M3:
                    return "0.###";
                case DecimalPlaces.M4:
                    return "0.####";
                case DecimalPlaces.All:
                    return "G";
            }
            // Any enum value not listed throws, so a new DecimalPlaces member needs a case here.
            throw new ArgumentException($"DecimalPlaces {decimalPlaces} not implemented in {nameof(GetFormatString)}!");
        }
    }
}
