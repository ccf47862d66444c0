namespace Lanrovel.Engineering.Oscilloscope.Contracts.View
{
  /// <summary>
  /// Mouse cursor settings enum independent of framework
  /// </summary>
  public enum MouseCursorShape
  {
    /// <summary>
    /// Default system mouse cursor.
    /// </summary>
    Default,

    /// <summary>
    /// Busy mouse cursor.
    /// </summary>
    Busy
  }
}
