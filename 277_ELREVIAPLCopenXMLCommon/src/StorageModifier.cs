namespace ELREVIA.PLCopenXMLCommon
{
  /// <summary>
  /// Indicates whether an action modifies the associated Boolean variable or not
  /// </summary>
  public enum StorageModifier
  {
    /// <summary>
    /// No non-inheritable storage modifier, should not appear
    /// </summary>
    None,

    /// <summary>
    /// Associated Boolean variable gets set (TRUE)
    /// </summary>
    Set,

    /// <summary>
    /// Associated Boolean variable gets reset (FALSE)
    /// </summary>
    Reset,
  }
}
