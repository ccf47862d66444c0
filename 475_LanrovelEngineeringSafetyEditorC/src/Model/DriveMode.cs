namespace Lanrovel.Engineering.SafetyEditor.Contracts.Model
{
  /// <summary>
  /// None is the default value of an unset drive mode.
  /// </summary>
  public enum DriveMode
  {
    None,
    LogicDrive,
    MotionDrive,

    /// <summary>
    /// All matches a parameter set of any drive mode; SmartControl and SmartExpert are the modes of
    /// the i900 safety options.
    /// </summary>
    All,
    SmartControl,
    SmartExpert,

    /// <summary>
    /// The PLC designer's safety parameter list names: where the parameter set is kept (safety
    /// logic on the controller, or parameters only, stored at the device), the mode it asks the
    /// description provider for, and the one it reports without safety data. Default, and the safety
    /// editor add-in's Undefined, are the unset mode.
    /// </summary>
    SafetyLogic = 4853,
    StoreAtController = SafetyLogic,
    ParametersOnly = 4854,
    StoreAtDevice = ParametersOnly,
    Onboard = 4855,
    Synchronous = 4856,
    Default = None,
    Undefined = None,
    // The LES adapter's (623) names for a logic drive and a motion drive.
    LogicSafe = LogicDrive,
    AdvancedUnsafeSafe = MotionDrive
  }
}
