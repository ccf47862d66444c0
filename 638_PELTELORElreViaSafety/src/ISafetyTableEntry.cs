namespace PELTELOR.ElreVia.Safety
{
  using PELTELOR.ElreVia.Core.Components;

  /// <summary>
  /// Base interface for editor table entries
  /// </summary>
  [ReleasedInterface()]
  public interface ISafetyTableEntry
  {
    /// <summary>
    /// Entry Id.
    /// </summary>
    /// <value>The id.</value>
    long Id { get; set; }

    /// <summary>
    /// Gets a value indicating whether entry is "out commented".
    /// </summary>
    /// <value><c>true</c> if out commented; otherwise, <c>false</c>.</value>
    bool OutCommented { get; set; }

    /// <summary>
    /// Gets the column contents.
    /// </summary>
    /// <returns>Returns the contents of the columns as string array.</returns>
    string[] GetColumnContents();
  }
}
