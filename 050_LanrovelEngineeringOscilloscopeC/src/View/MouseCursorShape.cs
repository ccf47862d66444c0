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
    Busy,

    // The tools' and views' names (290, 294, 448, 602, 603).
    Wait = Busy,
    WaitCursor = Busy
  }
}
