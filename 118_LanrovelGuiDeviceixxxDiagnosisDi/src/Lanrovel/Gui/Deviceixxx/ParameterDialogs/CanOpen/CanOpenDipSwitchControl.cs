// Written for the build: the CANopen DIP switch control that the CANopen diagnosis page places is in no part.
using Lanrovel.Gui.Deviceixxx.ParameterDialogs.Profibus;

namespace Lanrovel.Gui.Deviceixxx.ParameterDialogs.CanOpen
{
    /// <summary>
    /// Draws the DIP switches of the CANopen node address the parameter reports (the page binds I2303:0), as the
    /// PROFIBUS address switches are drawn.
    /// </summary>
    public class CanOpenDipSwitchControl : ProfibusDipSwitchControl
    {
    }
}
