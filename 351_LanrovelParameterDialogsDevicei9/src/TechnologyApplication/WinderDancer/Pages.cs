// Written for the build: pages that the dialog tree (Defines.SettingsOverview) registers under these
// names. No part holds their controls, so they are plain pages: the container shows each under its
// title, and the base class runs its (empty) parameter monitoring.
using Lanrovel.Gui.ParameterDialogs;

namespace Lanrovel.ParameterDialogs.Devicei900.TechnologyApplication.WinderDancer
{
    public class DancerControlClosedLoop : ParameterDialogBase
    {
    }

    public class DancerPositionEvaluation : ParameterDialogBase
    {
    }

    public class DiameterCalculationDancer : ParameterDialogBase
    {
    }

    public class DiameterIdent : ParameterDialogBase
    {
    }

    public class FlexibleControl : ParameterDialogBase
    {
    }

    public class InterfaceControl : ParameterDialogBase
    {
    }

    public class LengthCounterAndLandingCalculator : ParameterDialogBase
    {
    }

    public class MonitoringConfigurationDancer : ParameterDialogBase
    {
    }

    public class ProfileVelocityMaster : ParameterDialogBase
    {
    }

    public class SignalFlow : ParameterDialogBase
    {
    }

    public class WinderDancerControl : ParameterDialogBase
    {
    }
}
