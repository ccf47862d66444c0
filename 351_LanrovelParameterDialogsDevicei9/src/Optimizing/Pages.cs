// Written for the build: pages that the dialog tree (Defines.SettingsOverview) registers under these
// names. No part holds their controls, so they are plain pages: the container shows each under its
// title, and the base class runs its (empty) parameter monitoring.
using Lanrovel.Gui.ParameterDialogs;

namespace Lanrovel.ParameterDialogs.Devicei900.Optimizing
{
    /// <summary>
    /// With no members of its own, this class is built through the implicit public parameterless
    /// constructor, and all of its behaviour comes from ParameterDialogBase.
    /// </summary>
    public class CurrentLimitationControl : ParameterDialogBase
    {
    }

    public class DetailDialogsControl : ParameterDialogBase
    {
    }

    public class FieldOrientedControlAsmControl : ParameterDialogBase
    {
    }

    public class FieldOrientedControlSmControl : ParameterDialogBase
    {
    }

    /// <summary>
    /// Its body is identical to its neighbours', but each class is a distinct type standing for its
    /// own page, so removing one because it looks redundant removes that page's type.
    /// </summary>
    public class InterpolationCyclicSyncPositionModeControl : ParameterDialogBase
    {
    }

    public class InterpolationCyclicSyncTorqueModeControl : ParameterDialogBase
    {
    }

    public class InterpolationCyclicSyncVelocityModeControl : ParameterDialogBase
    {
    }

    public class InterpolationLoadPositionVelocityControl : ParameterDialogBase
    {
    }

    public class InterpolationMotorPositionControl : ParameterDialogBase
    {
    }

    public class InterpolationTorqueControl : ParameterDialogBase
    {
    }

    public class InterpolationTorqueOffsetControl : ParameterDialogBase
    {
    }

    public class InterpolationVelocityControl : ParameterDialogBase
    {
    }

    public class InterpolationVfControl : ParameterDialogBase
    {
    }

    /// <summary>
    /// MotorModelAsm and MotorModelSm lack the Control suffix most of these pages carry; keep the
    /// names as they are, since renaming them changes the name the tree looks for.
    /// </summary>
    public class MotorModelAsm : ParameterDialogBase
    {
    }

    public class MotorModelSm : ParameterDialogBase
    {
    }

    public class OptimizingControl : ParameterDialogBase
    {
    }

    public class OscillationDampingControl : ParameterDialogBase
    {
    }

    public class PositionControllerControl : ParameterDialogBase
    {
    }

    public class PwmDcBrakingFlyingRestartControl : ParameterDialogBase
    {
    }

    public class RampFunctionVelocity1Control : ParameterDialogBase
    {
    }

    public class RampFunctionVelocity2Control : ParameterDialogBase
    {
    }

    /// <summary>
    /// To give a page controls, add them in a constructor and override Initialize, calling
    /// base.Initialize first, as the profile pages in this library do.
    /// </summary>
    public class ServoControlCiAVelocityModeControl : ParameterDialogBase
    {
    }

    public class ServoControlCyclicSyncPositionModeControl : ParameterDialogBase
    {
    }

    public class ServoControlCyclicSyncTorqueModeControl : ParameterDialogBase
    {
    }

    public class ServoControlCyclicSyncVelocityModeControl : ParameterDialogBase
    {
    }

    public class ServoControlLoadPositionControl : ParameterDialogBase
    {
    }

    public class ServoControlMotorPositionControl : ParameterDialogBase
    {
    }

    public class ServoControlTorqueControl : ParameterDialogBase
    {
    }

    public class ServoControlVelocityControl : ParameterDialogBase
    {
    }

    public class SpeedControllerControl : ParameterDialogBase
    {
    }

    public class SpeedLimitationControl : ParameterDialogBase
    {
    }

    public class SpeedRangeLimitationControl : ParameterDialogBase
    {
    }

    public class TorqueLimitationControl : ParameterDialogBase
    {
    }

    public class VfCharacteristicControl : ParameterDialogBase
    {
    }

    public class VfControlCiAVelocityModeControl : ParameterDialogBase
    {
    }

    public class VfControlCyclicSyncVelocityModeControl : ParameterDialogBase
    {
    }

    public class VfControlLoadPositionControl : ParameterDialogBase
    {
    }

    /// <summary>
    /// Public and not sealed, like each page in this file, so code in other assemblies can create
    /// or derive from it.
    /// </summary>
    public class VfControlVelocityControl : ParameterDialogBase
    {
    }
}
