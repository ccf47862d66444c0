// Written for the build: pages that the dialog tree (Defines.SettingsOverview) registers under these
// names. No part holds their controls, so they are plain pages: the container shows each under its
// title, and the base class runs its (empty) parameter monitoring.
using Lanrovel.Gui.ParameterDialogs;

namespace Lanrovel.ParameterDialogs.Devicei900.Motion
{
    public class BasicMotionControl : ParameterDialogBase
    {
    }

    public class HomingControl : ParameterDialogBase
    {
    }

    public class LimitsControl : ParameterDialogBase
    {
    }

    public class LimitsControlVM : ParameterDialogBase
    {
    }

    public class ManualJogControl : ParameterDialogBase
    {
    }

    public class ManualJogControlVM : ParameterDialogBase
    {
    }
}
