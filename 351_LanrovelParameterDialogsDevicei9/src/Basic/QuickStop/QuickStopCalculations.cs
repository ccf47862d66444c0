/*
 * Pure static formulas for quick-stop velocity, stop time, stop distance and mean deceleration,
 * with no shared state. The velocity methods supply a v, GetVelocity turns it into a magnitude,
 * and the other methods take that v. Those methods either assume constant deceleration a or ramp
 * the deceleration at jerk j. An a or j of 0 sets the matching phase time to 0 rather than
 * dividing by it.
 */
using System;
using Lanrovel.Engineering.ConnectionManager.Contracts.Model;

namespace Lanrovel.ParameterDialogs.Devicei900.Basic.QuickStop
{
    internal static class QuickStopCalculations
    {
        #region public methods

        public static double GetRatedVelocity(double nN, double pres)
        {
            return nN * pres / 60;
        }

        /// <summary>
        /// nsetOnline is used only while connected; any other state falls back to nsetOffline.
        /// </summary>
        public static double GetSetVelocity(double nsetOnline, double nsetOffline, ConnectionState connectionState, double pres)
        {
            return (connectionState == ConnectionState.Connected ? nsetOnline : nsetOffline) * pres / 60;
        }

        public static double GetVelocity(bool isRatedSpeedSelected, double vN, double vset)
        {
            return Math.Abs(isRatedSpeedSelected ? vN : vset);
        }

        /// <summary>
        /// Stop time at constant deceleration; for example, v=10 and a=2 give 5.
        /// </summary>
        public static double GetQuickStopTime(double v, double a)
        {
            var t0 = 0.0;
            if (a != 0)
                t0 = v / a;

            return t0;
        }

        public static double GetQuickStopDistance(double v, double t0)
        {
            // Triangle area under a linear ramp to zero; for example, v=10 and t0=5 give 25.
            return v * t0 / 2;
        }

        public static CalculationResult GetQuickStopTime2AndQuickStopDistance(double a, double v, double j)
        {
            CalculationResult result = new CalculationResult();

            var t0 = 0.0;
            if (a != 0)
                t0 = v / a;

            var t1 = 0.0;
            if (j != 0)
                t1 = a / j;

            // When t0 > t1 the deceleration reaches a, holds, then ramps down. For example, a=2,
            // v=10, j=1 gives t0=5 and t1=2, so time = 3+4 = 7 and distance = 0.5*2*5*7 = 35.
            if (t0 > t1)
            {
                var tb2 = t1;
                var ty2 = t0 - tb2;

                result.QuickStopTime = ty2 + 2 * tb2;
                result.QuickStopDistance = 0.5 * a * (tb2 + ty2) * (ty2 + 2 * tb2);
            }
            else
            {
                // Here a is never reached, so the profile is triangular; for example, v=1 and j=1
                // give tb2a=1, time 2 and distance 1.
                var tb2a = j != 0 ? Math.Sqrt(v / j) : 0.0;

                result.QuickStopTime = 2 * tb2a;
                result.QuickStopDistance = j * Math.Pow(tb2a, 3);
            }

            return result;
        }

        public static double GetQuickStopDeceleration(double a, double v, double j, double pres, double i, double cv)
        {
            if (cv == 0)
                return 0;

            // With no jerk limit, a itself is scaled and returned.
            if (j == 0)
                return a * pres * i / cv;

            var t0 = 0.0;
            if (a != 0)
                t0 = v / a;

            var t1 = 0.0;
            if (j != 0)
                t1 = a / j;

            if (t0 > t1)
            {
                var ty2 = t0 - t1;
                var t2 = ty2 + 2 * t1;

                // Mean deceleration is v divided by the jerk-limited stop time, then scaled by
                // pres*i/cv.
                return v / t2 * pres * i / cv;
            }

            if (j == 0)
                return 0;

            var tb2a = Math.Sqrt(v / j);
            var t2a = 2 * tb2a;

            // t2a is 0 only when v is 0, so this check prevents a division by zero.
            if (t2a == 0)
                return 0;

            return v / t2a * pres * i / cv;
        }

        #endregion
    }
}
