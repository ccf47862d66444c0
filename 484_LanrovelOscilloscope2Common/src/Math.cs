/*
 * Applies System.Math functions to INumber values. Most functions convert the argument to double,
 * apply the System.Math function, and build the result with the argument's own NumberSet, so the
 * result belongs to that set. Abs, Neg, Min and Max instead use the INumber comparisons and Mul,
 * and return one of the inputs or a product.
 */
using Lanrovel.Engineering.Oscilloscope.Contracts.Model.Data;

namespace Lanrovel.Oscilloscope2.Common
{
    /// <summary>
    /// Math functions on <see cref="INumber"/> values; each result stays in the number set of its argument.
    /// </summary>
    public static class Math
    {
        public static INumber Abs(INumber a)
        {
            // Returns the same instance for zero and positive values.
            return a.IsLessThan(0) ? Neg(a) : a;
        }

        public static INumber Neg(INumber a)
        {
            return a.Mul(-1);
        }

        public static INumber Round(INumber a)
        {
            // System.Math.Round rounds midpoints to even by default, so 2.5 gives 2 and 3.5 gives
            // 4.
            return a.NumberSet.CreateNumber(System.Math.Round(a.ToDouble()));
        }

        public static INumber Round(INumber a, int digits)
        {
            // Midpoints round to even here as well. System.Math.Round throws
            // ArgumentOutOfRangeException for digits outside 0 to 15.
            return a.NumberSet.CreateNumber(System.Math.Round(a.ToDouble(), digits));
        }

        public static INumber Truncate(INumber a)
        {
            return a.NumberSet.CreateNumber(System.Math.Truncate(a.ToDouble()));
        }

        public static INumber Ceiling(INumber a)
        {
            return a.NumberSet.CreateNumber(System.Math.Ceiling(a.ToDouble()));
        }

        public static INumber Floor(INumber a)
        {
            return a.NumberSet.CreateNumber(System.Math.Floor(a.ToDouble()));
        }

        public static INumber Log(INumber a, double newBase)
        {
            // System.Math.Log gives -Infinity for 0 and NaN for negative values.
            return a.NumberSet.CreateNumber(System.Math.Log(a.ToDouble(), newBase));
        }

        public static INumber Pow(INumber a, int exponent)
        {
            return a.NumberSet.CreateNumber(System.Math.Pow(a.ToDouble(), exponent));
        }

        /// <summary>
        /// Moves the fraction digits of <paramref name="a"/> in front of the decimal point: (a - Truncate(a)) * 10^digits.
        /// </summary>
        public static INumber Mirror(INumber a, int digits)
        {
            double value = a.ToDouble();
            // For 12.345 and digits 2, this gives about 0.345 * 100 = 34.5, subject to double
            // rounding. Truncate keeps the sign, so -12.345 gives about -34.5.
            return a.NumberSet.CreateNumber((value - System.Math.Truncate(value)) * System.Math.Pow(10, digits));
        }

        public static INumber Min(INumber a, INumber b)
        {
            // When the values are equal, a is returned; Max does the same.
            return a.IsLessOrEqualThan(b) ? a : b;
        }

        public static INumber Max(INumber a, INumber b)
        {
            return a.IsGreaterOrEqualThan(b) ? a : b;
        }
    }
}
