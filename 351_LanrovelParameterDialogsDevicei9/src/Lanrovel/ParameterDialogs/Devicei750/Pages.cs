// Written for the build: the i750 pages that the i750 dialog tree (Defines.SettingsOverview) registers under
// these names. No part holds their controls, so they are plain pages, as the i900 tree's are: the container
// shows each under its title, and the base class runs its (empty) parameter monitoring.
using Lanrovel.Gui.ParameterDialogs;

namespace Lanrovel.ParameterDialogs.Devicei750.Basic
{
    public class BasicControl : ParameterDialogBase
    {
    }
}

namespace Lanrovel.ParameterDialogs.Devicei750.Basic.PowerSupply
{
    public class PowerSupplyControl : ParameterDialogBase
    {
    }
}

namespace Lanrovel.ParameterDialogs.Devicei750.Basic.InputTerminals
{
    public class InputTerminalControl : ParameterDialogBase
    {
    }
}

namespace Lanrovel.ParameterDialogs.Devicei750.Basic.MotorBrake
{
    public class MotorBrakeControl : ParameterDialogBase
    {
    }
}

namespace Lanrovel.ParameterDialogs.Devicei750.Basic.QuickStop
{
    public class QuickStopControl : ParameterDialogBase
    {
    }
}

namespace Lanrovel.ParameterDialogs.Devicei750.Communication
{
    public class CommunicationControl : ParameterDialogBase
    {
    }
}
