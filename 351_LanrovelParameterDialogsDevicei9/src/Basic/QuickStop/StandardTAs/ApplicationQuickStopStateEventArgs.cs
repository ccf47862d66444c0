/*
 * Bundles a quick-stop state snapshot: a rated-velocity flag plus two velocity values, all fixed
 * at construction and read-only afterwards.
 */
namespace Lanrovel.ParameterDialogs.Devicei900.Basic.QuickStop.StandardTAs
{
    public class ApplicationQuickStopStateEventArgs
    {
        public bool IsRatedVelocitySelected { get; }
        public double SetVelocityOffline { get; }
        public double Velocity { get; }

        /// <summary>
        /// Stores arguments unchecked; the flag and velocities aren't validated against each other.
        /// </summary>
        public ApplicationQuickStopStateEventArgs(bool isRatedVelocitySelected, double setVelocityOffline,
                                                  double velocity)
        {
            IsRatedVelocitySelected = isRatedVelocitySelected;
            SetVelocityOffline = setVelocityOffline;
            Velocity = velocity;
        }
    }
}
