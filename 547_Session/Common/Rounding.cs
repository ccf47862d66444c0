// Rounding of the motion editor's numbers, which the graph views (548) call as
// Lanrovel.Motion.Common.Rounding; no part holds it.
using System;
using Lanrovel.Motion.Contracts.Math;

namespace Lanrovel.Motion.Common
{
    public static class Rounding
    {
        /// <summary>
        /// The number rounded to the given count of decimal digits (0 to 15; halves away from
        /// zero), made by the number's own number set.
        /// </summary>
        public static INumber Round(INumber value, int decimals)
        {
            var digits = Math.Max(0, Math.Min(decimals, 15));
            return value.Factory.CreateNumber(Math.Round(value.ToDouble(), digits, MidpointRounding.AwayFromZero));
        }
    }
}
