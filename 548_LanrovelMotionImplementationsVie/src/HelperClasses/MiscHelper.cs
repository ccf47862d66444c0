namespace Lanrovel.Motion.Implementations.View.HelperClasses
{
    using System;

    using Lanrovel.Motion.Common;
    using Lanrovel.Motion.Contracts.Math;

    /// <summary>
    /// Number helpers of the tappet view (written from its calls; no part holds them).
    /// </summary>
    public static class MiscHelper
    {
        /// <summary>
        /// The mouse position's value rounded to the scale's resolution, at most to the digits
        /// that the number set keeps.
        /// </summary>
        public static INumber GetScrollXValue(INumber value, int resolution)
        {
            return Rounding.Round(value, Math.Min(resolution, value.Factory.SignificantDecimalDigitsMaximumCount));
        }

        /// <summary>
        /// The absolute value of a number.
        /// </summary>
        public static INumber Abs(INumber value)
        {
            return value.IsLessThan(0) ? value.Mul(-1) : value;
        }
    }
}
