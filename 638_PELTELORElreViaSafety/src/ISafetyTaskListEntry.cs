namespace PELTELOR.ElreVia.Safety
{
  using PELTELOR.ElreVia.Core.Components;

  /// <summary>
  /// ISafetyTaskListEntry interface
  /// </summary>
  [ReleasedInterface()]
  public interface ISafetyTaskListEntry : ISafetyTableEntry
  {
    /// <summary>
    /// Gets or sets the checked status.
    /// </summary>
    /// <value>The checked status.</value>
    bool Checked { get; set; }

    /// <summary>
    /// Gets or sets the program name.
    /// </summary>
    /// <value>The program.</value>
    string Program { get; set; }

    /// <summary>
    /// Gets or sets the comment.
    /// </summary>
    /// <value>The comment.</value>
    string Comment { get; set; }
  }
}
