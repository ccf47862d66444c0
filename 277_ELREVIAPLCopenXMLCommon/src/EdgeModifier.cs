namespace ELREVIA.PLCopenXMLCommon
{
  /// <summary>
  /// Indicates whether an action is to be executed at step activation or step deactivation
  /// </summary>
  public enum EdgeModifier
  {
    /// <summary>
    /// No non-inheritable edge modifier; should not appear
    /// </summary>
    None,
    /// <summary>
    /// The action is to be executed at step deactivation - called falling edge
    /// </summary>
    Falling,
    /// <summary>
    /// The action is to be executed at step activation - called rising edge
    /// </summary>
    Rising,
  }
}
