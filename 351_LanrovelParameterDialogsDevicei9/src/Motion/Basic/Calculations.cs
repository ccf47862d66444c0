/*
 * Computes drive motion values: a rated velocity from motor speed and gear ratios, and the time
 * and distance needed to brake to a stop. GetV picks the velocity to brake from, which StopTime,
 * StopDistance and StopTime2 all use. StopTime and StopDistance assume constant deceleration.
 * StopTime2 also limits jerk and returns both values together in a CalculationResult.
 */
using System;

namespace Lanrovel.ParameterDialogs.Devicei900.Motion.Basic
{

    public class Calculations
    {
        /// <summary>
        /// The gear factor is (z2/z1)*(z4/z3), and nN is divided by 60 to give speed per second.
        /// Example: nN=3000, cv=10, z2/z1=2 and z4/z3=1 give 3000*10/(2*60)=250. A zero factor gives 0.
        /// </summary>
        public static double RatedVelocity(double nN, double cv, double z1, double z2, double z3, double z4)
        {
            double cf = 0;

            if (z1 != 0.0 && z3 != 0.0)
            {
                cf = (z2 / z1) * (z4 / z3);
            }

            return cf != 0.0 ? (nN * cv) / (cf * 60) : 0.0;
        }

        /// <summary>
        /// Returns the absolute value of the chosen velocity, so a negative input still gives a
        /// positive time and distance. The rated velocity wins when both flags are set. The online
        /// set velocity is used only when the connection state is Online. If neither flag is set,
        /// the result is 0.
        /// </summary>
        private static double GetV(bool ratedVelocity, bool setVelocity, double setVelocityOnline, double vN, double setVelocityOffline, Lanrovel.Engineering.ConnectionManager.Contracts.Model.ConnectionState connectionState)
        {
            double v = 0.0;
            if (ratedVelocity)
            {
                v = System.Math.Abs(vN);
            }
            else if (setVelocity)
            {
                if (connectionState == Lanrovel.Engineering.ConnectionManager.Contracts.Model.ConnectionState.Online)
                {
                    v = System.Math.Abs(setVelocityOnline);
                }
                else
                {
                    v = System.Math.Abs(setVelocityOffline);
                }
            }
            return v;
        }

        public static double StopTime(double a, bool ratedVelocity, bool setVelocity, double setVelocityOnline, double vN, double setVelocityOffline, Lanrovel.Engineering.ConnectionManager.Contracts.Model.ConnectionState connectionState)
        {
            double tstopminto = 0.0;
            double v = GetV(ratedVelocity, setVelocity, setVelocityOnline, vN, setVelocityOffline, connectionState);

            // A zero deceleration returns 0 rather than dividing by zero.
            if (a != 0.0) { tstopminto = v / a; }
            return tstopminto;
        }


        /// <summary>
        /// The distance is the area of the velocity triangle, v*t/2. Example: v=250 and a=500 give
        /// t=0.5 and a distance of 62.5. Zero deceleration gives 0.
        /// </summary>
        public static double StopDistance(double a, bool ratedVelocity, bool setVelocity, double setVelocityOnline, double vN, double setVelocityOffline, Lanrovel.Engineering.ConnectionManager.Contracts.Model.ConnectionState connectionState)
        {
            double v = GetV(ratedVelocity, setVelocity, setVelocityOnline, vN, setVelocityOffline, connectionState);

            double tstopminto = StopTime(a, ratedVelocity, setVelocity, setVelocityOnline, vN, setVelocityOffline, connectionState);
                                                                                                                                      // Weg-Geschwindigkeits-Dreieck im v-t-Diagramm, Fläche = Fläche	
            double ltstopminto = v * tstopminto / 2.0;

            return ltstopminto;
        }


        public static CalculationResult StopTime2(double a, bool ratedVelocity, bool setVelocity, double setVelocityOnline, double vN, double setVelocityOffline, double j, Lanrovel.Engineering.ConnectionManager.Contracts.Model.ConnectionState connectionState)
        {
            CalculationResult calcRes = new CalculationResult();

            double v = GetV(ratedVelocity, setVelocity, setVelocityOnline, vN, setVelocityOffline, connectionState);

            double t1 = 0;

            // t1 is the braking time at full deceleration, and t2 is the time the jerk needs to
            // ramp the deceleration up to a. A zero a or j leaves its time at 0.
            if (a != 0.0)
            {
                t1 = v / a;
            }

            double t2 = 0;

            if (j != 0.0)
            {
                t2 = a / j;
            }

            // When t1 > t2, full deceleration is reached and the profile is a trapezoid. The total
            // time is t1+t2 and the distance is v*(t1+t2)/2. Example: v=250, a=500 and j=5000 give
            // t1=0.5 and t2=0.1, so the time is 0.6 and the distance is 75. With j=0 this reduces
            // to StopTime and StopDistance.
            if (t1 > t2)
            {
                double tstop_louter = t2;
                double tstop_linner = t1 - t2;
                calcRes.StopTime = tstop_linner + 2.0 * tstop_louter;
                calcRes.StopDistance = 0.5 * a * (tstop_louter + tstop_linner) * (tstop_linner + 2.0 * tstop_louter);
            }
            else
            {
                // Otherwise a is never reached: the deceleration ramps up and back down over
                // 2*sqrt(v/j). Example: v=250, a=500 and j=250 give t1=0.5 and t2=2, so this
                // branch gives a time of 2 and a distance of 250.
                double tstop_linner = j != 0.0 ? Math.Sqrt(v / j) : 0.0;
                calcRes.StopTime = 2.0 * tstop_linner;
                calcRes.StopDistance = j * Math.Pow(tstop_linner, 3);
            }

            return calcRes;
        }
    }

    /// <summary>
    /// Holds the stop time and stop distance that StopTime2 returns together.
    /// </summary>
    public class CalculationResult
    {
        public double StopTime { get; set; }
        public double StopDistance { get; set; }
    }

}
