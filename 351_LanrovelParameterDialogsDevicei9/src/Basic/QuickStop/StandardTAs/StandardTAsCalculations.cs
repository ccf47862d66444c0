using Lanrovel.Engineering.ConnectionManager.Contracts.Model;

namespace Lanrovel.ParameterDialogs.Devicei900.Basic.QuickStop.StandardTAs
{
    public static class StandardTAsCalculations
    {
        /// <summary>
        /// Speed from nN, cv and the four ratio terms; when a ratio term is zero the factor stays 0
        /// and the speed is 0.
        /// </summary>
        public static double GetRatedVelocity(double nN, double cv, double z1, double z2, double z3, double z4)
        {
            var factor = 0D;

            if ((z1 != 0) && (z3 != 0))
                factor = (z2 / z1) * (z4 / z3);

            return factor != 0 ? nN * cv / (factor * 60) : 0;
        }

        /// <summary>
        /// Sign is dropped so stop time and distance come out non-negative for either direction of
        /// motion.
        /// </summary>
        public static double GetVelocity(bool isRatedVelocitySelected, double vN, double vsetOnline, double vsetOffline, ConnectionState connectionState) => isRatedVelocitySelected
            ? System.Math.Abs(vN)
            : System.Math.Abs(connectionState == ConnectionState.Online ? vsetOnline : vsetOffline);
    }
}
