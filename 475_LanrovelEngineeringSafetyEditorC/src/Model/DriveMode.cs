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
    SmartExpert
  }
}
