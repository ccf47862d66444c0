namespace Lanrovel.Commands.PackageManagement
{
  /// <summary>
  /// Enum of different compare results.
  /// </summary>
  public enum CompareResult
  {
    /// <summary>
    /// Marks an entry as new, as opposed to a change to an existing entry.
    /// </summary>
    Add,
    Update
  }
}
