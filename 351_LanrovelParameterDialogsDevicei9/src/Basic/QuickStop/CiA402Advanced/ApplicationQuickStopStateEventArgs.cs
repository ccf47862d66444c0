/*
 * Immutable payload for ValuesChangedEvent: carries whether rated speed is selected and the
 * offline speed setpoint, so another control can mirror the state through SetValues.
 */
namespace Lanrovel.ParameterDialogs.Devicei900.Basic.QuickStop.CiA402Advanced
{
    public class ApplicationQuickStopStateEventArgs
    {
        public bool IsRatedSpeedSelected { get; }

        public double SpeedSetPointOffline { get; }

        public ApplicationQuickStopStateEventArgs(bool isRatedSpeedSelected, double speedSetPointOffline)
        {
            IsRatedSpeedSelected = isRatedSpeedSelected;
            SpeedSetPointOffline = speedSetPointOffline;
        }
    }
}
