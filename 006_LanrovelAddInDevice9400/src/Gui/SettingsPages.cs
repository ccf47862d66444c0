// Written for the build: the pages of the 9400 settings tab that the dialog tree (Defines) registers under these names.
// No part holds their controls, so they are plain pages: the container shows each under its title, and the base class
// runs its (empty) parameter monitoring.
using Lanrovel.Gui.ParameterDialogs;

namespace Lanrovel.AddIn.Device9400.Settings.BasicSetup
{
    public class BasicSetupControl : ParameterDialogBase
    {
    }
}

namespace Lanrovel.AddIn.Device9400.Settings.BrakeControl
{
    public class BrakeControlControl : ParameterDialogBase
    {
    }
}

namespace Lanrovel.AddIn.Device9400.Settings.FieldbusSetup
{
    public class ProcessDataControl : ParameterDialogBase
    {
    }

    public class ProfiNetControl : ParameterDialogBase
    {
    }

    public class ProfibusControl : ParameterDialogBase
    {
    }
}

namespace Lanrovel.AddIn.Device9400.Settings.Homing
{
    public class HomingControl : ParameterDialogBase
    {
    }
}

namespace Lanrovel.AddIn.Device9400.Settings.Limiter
{
    public class LimiterControl : ParameterDialogBase
    {
    }
}

namespace Lanrovel.AddIn.Device9400.Settings.ManualJog
{
    public class ManualJogControl : ParameterDialogBase
    {
    }
}

namespace Lanrovel.AddIn.Device9400.Settings.Mechanics
{
    public class MechanicsControl : ParameterDialogBase
    {
    }
}

namespace Lanrovel.AddIn.Device9400.Settings.MotorControl
{
    public class MotorControlControl : ParameterDialogBase
    {
    }
}

namespace Lanrovel.AddIn.Device9400.Settings.MotorParameters
{
    public class MotorParametersControl : ParameterDialogBase
    {
    }
}

namespace Lanrovel.AddIn.Device9400.Settings.Overview
{
    public class OverviewControl : ParameterDialogBase
    {
    }
}

namespace Lanrovel.AddIn.Device9400.Settings.PositionFollower
{
    public class PositionFollowerControl : ParameterDialogBase
    {
    }
}

namespace Lanrovel.AddIn.Device9400.Settings.Positioning
{
    public class PositioningControl : ParameterDialogBase
    {
    }
}

namespace Lanrovel.AddIn.Device9400.Settings.SpeedFollower
{
    public class SpeedFollowerControl : ParameterDialogBase
    {
    }
}

namespace Lanrovel.AddIn.Device9400.Settings.TorqueFollower
{
    public class TorqueFollowerControl : ParameterDialogBase
    {
    }
}
