// Written for the build: a page that the dialog tree (Defines.ActuatingSpeedOverview) registers
// under this name. No part holds its controls, so it is a plain page: the container shows it
// under its title, and the base class runs its (empty) parameter monitoring.
using Lanrovel.Gui.ParameterDialogs;

namespace Lanrovel.Gui.Deviceixxx.ParameterDialogs.Optimizing.CiaVelMode.SLSMPSM
{
    public class FieldOrientedControl : ParameterDialogBase
    {
    }
}
