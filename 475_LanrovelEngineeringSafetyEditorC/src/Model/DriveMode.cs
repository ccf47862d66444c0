namespace Lanrovel.Engineering.SafetyEditor.Contracts.Model
{
  /// <summary>
  /// None is the default value of an unset drive mode.
  /// </summary>
  public enum DriveMode
  {
    None,
    LogicDrive,
    MotionDrive
  }
}
