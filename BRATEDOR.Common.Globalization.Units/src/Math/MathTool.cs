using System;

namespace BRATEDOR.Common.Math
{
    /// <summary>
    /// Comparisons of floating-point coordinates, sizes and amounts.
    /// </summary>
    public static class MathTool
    {
        /// <summary>
        /// Largest difference at which two coordinates still count as equal.
        /// </summary>
        public const double CoordTolerance = 1e-6;

        /// <summary>
        /// Compares two doubles within CoordTolerance rather than with ==, so values that differ
        /// only by rounding (for example 0.1 + 0.2 and 0.3) are equal.
        /// </summary>
        public static bool EqualsCoord(this double value, double other)
        {
            return System.Math.Abs(value - other) <= CoordTolerance;
        }
    }
}
