namespace Lanrovel.Engineering
{
  /// <summary>
  /// Liste der Programme aus denen Events empfangen / verschickt werden können.
  /// </summary>
  public enum EventSource
    : int
  {
    /// <summary>
    /// Explicit values identify the program that sends or receives an event, so they should stay
    /// stable.
    /// </summary>
    None = 0x00,
    Engineer = 0x01,
    EASYStarter = 0x02,
    PLCDesigner = 0X03,
    PackageManager = 0x04,
    Navigator = 0x05,
  }
}
