/*
 * Holds the stop time and stop distance returned by the jerk-limited quick-stop calculation.
 */
namespace Lanrovel.ParameterDialogs.Devicei900.Basic.QuickStop
{
    public class CalculationResult
    {
        public double QuickStopTime { get; set; }

        public double QuickStopDistance { get; set; }
    }
}
