using System;
using Lanrovel.Engineering.ConnectionManager.Contracts.Model;

namespace Lanrovel.Gui.Deviceixxx.ParameterDialogs.Positioning.Basic
{
    /// <summary>
    /// Provides calculation helper for Positioning basic mode dialogs
    /// </summary>
    public class Calculations
    {
        ///<summary>Calculates the rated velocity of the motor</summary>
        ///<param name="nN">rated motor rotating speed [min-1]</param>
        ///<param name="cv">linear velocity coefficient [m/rev]</param>
        ///<param name="z1">gear ratio denominator (I500A:34)</param>
        ///<param name="z2">gear ratio numerator (I500A:33)</param>
        ///<returns>Value of the rated velocity</returns>
        public static double RatedVelocity(double nN, double cv, double z1, double z2)
        {
            // Gear factor is the gearbox ratio z2/z1 (I500A:33 over I500A:34), by which the motor
            // speed is divided. A zero z1 leaves it at zero rather than dividing by zero here.
            double gearF = 0;
            if(z1 != 0)
            {
                gearF = z2 / z1;
            }
            // Dividing by 60 turns min-1 into per second. Example: nN=3000, cv=0.01, z1=2, z2=1
            // gives gearF=0.5 and 3000*0.01/(0.5*60) = 1.0. A zero gear factor gives 0.
            if (gearF == 0)
            {
                return 0;
            }
            return (nN * cv / (gearF * 60));
        }

        /// <summary>
        /// Returns the V for the Calculations depending on the rated velocity flag or the setVelocity flag
        /// </summary>
        /// <param name="ratedVelocity">flag if rated velocity shoul be used</param>
        /// <param name="maxVelocity">flag if max velocity should be used</param>
        /// <param name="setVelocity">flag if set velocity should be used</param>
        /// <param name="setVelocityOnline">value of SET_VELOCITY in online connection</param>
        /// <param name="vN">value of rated velocity</param>
        /// <param name="vMax">value of max velocity</param>
        /// <param name="setVelocityOffline">value of SET_VELOCITY in offline connection</param>
        /// <param name="connectionState">state of the device connection</param>
        /// <returns>v depending on flags</returns>
        private static double GetV(bool ratedVelocity, bool maxVelocity, bool setVelocity, double setVelocityOnline, double vN, double vMax, double setVelocityOffline, ConnectionState connectionState)
        {
            // Stays zero when no flag is set, so the stop calculations then return zero.
            double v = 0;

            // The flags are checked in a fixed order: rated, then max, then set velocity. The
            // first true flag wins, even if several are set.
            if(ratedVelocity)
            {
                // Only the magnitude is used, so the direction sign never reaches the stop time or
                // distance.
                v = Math.Abs(vN);
            }
            else if(maxVelocity)
            {
                v = Math.Abs(vMax);
            }
            else if(setVelocity)
            {
                // Any state other than Online takes the offline value.
                if(connectionState == ConnectionState.Online)
                {
                    v = Math.Abs(setVelocityOnline);
                }
                else
                {
                    v = Math.Abs(setVelocityOffline);
                }
            }
            return v;
        }

        ///<summary>Calculates the stop time of the motor</summary>
        ///<param name="a">deceleration</param>
        ///<param name="ratedVelocity">flag if rated velocity shoul be used</param>
        ///<param name="maxVelocity">flag if max velocity should be used</param>
        ///<param name="setVelocity">flag if set velocity should be used</param>
        ///<param name="setVelocityOnline">value of SET_VELOCITY in online connection</param>
        ///<param name="vN">value of rated velocity</param>
        ///<param name="vMax">value of max velocity</param>
        ///<param name="setVelocityOffline">value of SET_VELOCITY in offline connection</param>
        ///<param name="connectionState">state of the device connection</param>
        ///<returns>stopping time</returns>
        public static double StopTime(double a, bool ratedVelocity, bool maxVelocity, bool setVelocity, double setVelocityOnline, double vN, double vMax, double setVelocityOffline, ConnectionState connectionState)
        {
            double stopTime = 0;

            double v = GetV(ratedVelocity, maxVelocity, setVelocity, setVelocityOnline, vN, vMax, setVelocityOffline, connectionState);

            // A zero deceleration gives a stop time of zero instead of a division by zero.
            if (a != 0)
            {
                // Example: v=2, a=4 gives 0.5.
                stopTime = v / a;
            }
            return stopTime;
        }

        ///<summary>Calculates the stop distance of the motor</summary>
        ///<param name="a">deceleration</param>
        ///<param name="ratedVelocity">flag if rated velocity shoul be used</param>
        ///<param name="maxVelocity">flag if max velocity should be used</param>
        ///<param name="setVelocity">flag if set velocity should be used</param>
        ///<param name="setVelocityOnline">value of SET_VELOCITY in online connection</param>
        ///<param name="vN">value of rated velocity</param>
        ///<param name="vMax">value of max velocity</param>
        ///<param name="setVelocityOffline">value of SET_VELOCITY in offline connection</param>
        ///<param name="connectionState">state of the device connection</param>
        ///<returns>stopping distance</returns>
        public static double StopDistance(double a, bool ratedVelocity, bool maxVelocity, bool setVelocity, double setVelocityOnline, double vN, double vMax, double setVelocityOffline, ConnectionState connectionState)
        {
            double v = GetV(ratedVelocity, maxVelocity, setVelocity, setVelocityOnline, vN, vMax, setVelocityOffline, connectionState);

            double stopTime = StopTime(a, ratedVelocity, maxVelocity, setVelocity, setVelocityOnline, vN, vMax, setVelocityOffline, connectionState);

            // This is the area of a linear ramp from v down to zero. Example: v=2, a=4 gives
            // 2*0.5/2 = 0.5.
            return v * stopTime / 2;
        }

        ///<summary>Calculates the stop time and distance of the motor with special ramp and deceleration</summary>
        ///<param name="a">deceleration</param>
        ///<param name="ratedVelocity">flag if rated velocity shoul be used</param>
        ///<param name="maxVelocity">flag if max velocity should be used</param>
        ///<param name="setVelocity">flag if set velocity should be used</param>
        ///<param name="setVelocityOnline">value of SET_VELOCITY in online connection</param>
        ///<param name="vN">value of rated velocity</param>
        ///<param name="vMax">value of max velocity</param>
        ///<param name="setVelocityOffline">value of SET_VELOCITY in offline connection</param>
        ///<param name="j">jerk</param>
        ///<param name="connectionState">state of the device connection</param>
        ///<returns>stopping time and stopping distance</returns>
        public static CalculationResult StopTime2(double a, bool ratedVelocity, bool maxVelocity, bool setVelocity, double setVelocityOnline, double vN, double vMax, double setVelocityOffline, double j, ConnectionState connectionState)
        {
            CalculationResult result = new CalculationResult();

            double v = GetV(ratedVelocity, maxVelocity, setVelocity, setVelocityOnline, vN, vMax, setVelocityOffline, connectionState);

            // This is the time a plain linear ramp at deceleration a would need.
            double t0 = 0; // time at max. acceleration
            if(a != 0)
            {
                t0 = v / a;
            }
            double t1 = 0; // time to reach max. acceleration
            // A zero jerk leaves t1 at zero.
            if (j != 0)
            {
                t1 = a / j;
            }

            // True when the speed lasts longer than the jerk phase needs to build up to a. The
            // ramp then has a constant deceleration part. Otherwise a is never reached and the
            // ramp is two jerk phases only.
            if (t0 > t1)
            {
                double t2 = t1;
                double t3 = t0 - t1;

                // Example: v=2, a=4, j=40 gives t2=0.1 and t3=0.4, so the time is 0.6.
                result.StopTime = t3 + 2 * t2;
                // With the same numbers the distance is 0.5*4*0.5*0.6 = 0.6.
                result.StopDistance = (0.5 * a * (t2 + t3) * (t3 + 2 * t2));
            }
            else
            {
                // Each of the two jerk phases removes half of v, which gives j*t2^2 = v. Example:
                // v=0.1, j=40 gives t2=0.05.
                double t2 = j != 0 ? Math.Sqrt(v / j) : 0.0;

                result.StopTime = 2 * t2;
                // Example: 40*0.05^3 = 0.005, which equals v*StopTime/2 for this symmetric ramp.
                result.StopDistance = j * (Math.Pow(t2, 3));
            }
            return result;
        }
    }

    /// <summary>
    /// Stores the results of a calculation with special ramp and deceleration
    /// </summary>
    public class CalculationResult
    {
        public double StopTime { get; set; }
        public double StopDistance { get; set; }
    }
}
