namespace PELTELOR.ElreVia.VisualToolsUtilities.Commands
{
  /// <summary>
  /// Represents the group or category to which a given command may belong
  /// for menu creation or other purposes.
  /// </summary>
  public interface ICommandGroup
  {
    /// <summary>
    /// Name of the group / category.
    /// </summary>
    string Name { get; }

    /// <summary>
    /// Ordinal of the group / category
    /// </summary>
    int Ordinal { get; }
  }
}
