/*
 * Two calibration modes. NonEnergized is zero, so it is the default value.
 */
namespace Lanrovel.Gui.Deviceixxx.ParameterDialogs.AdvMotSetup
{
    internal enum CalibrationType
    {
        NonEnergized = 0,
        Energized,
    }
}
