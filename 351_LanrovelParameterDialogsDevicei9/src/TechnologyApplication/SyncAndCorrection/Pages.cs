// Written for the build: pages that the dialog tree (Defines.SettingsOverview) registers under these
// names. No part holds their controls, so they are plain pages: the container shows each under its
// title, and the base class runs its (empty) parameter monitoring.
using Lanrovel.Gui.ParameterDialogs;

namespace Lanrovel.ParameterDialogs.Devicei900.TechnologyApplication.SyncAndCorrection
{
    public class Clutching : ParameterDialogBase
    {
    }

    public class MasterValueCorrection : ParameterDialogBase
    {
    }

    public class SignalFlow : ParameterDialogBase
    {
    }

    public class SyncAndCorrectionControl : ParameterDialogBase
    {
    }

    public class ToolCorrection : ParameterDialogBase
    {
    }

    public class TrimmingAndPositionOffset : ParameterDialogBase
    {
    }
}
