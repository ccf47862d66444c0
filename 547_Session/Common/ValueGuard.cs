// Written from its caller (548's table view checks each curve's value range with it); no part
// declares it.
namespace Lanrovel.Motion.Common
{
    using System;
    using Lanrovel.Motion.Contracts.Math;

    /// <summary>
    /// Argument guards of the motion editor.
    /// </summary>
    public static class ValueGuard
    {
        public static double ToDouble(INumber value)
        {
            if (value == null)
            {
                throw new ArgumentNullException(nameof(value));
            }

            return value.ToDouble();
        }

        /// <summary>
        /// Throws when the value is less than the bound.
        /// </summary>
        public static void IsNotLess(double value, double bound)
        {
            if (value < bound)
            {
                throw new ArgumentOutOfRangeException(nameof(value), value, "The value is less than " + bound + ".");
            }
        }
    }
}
