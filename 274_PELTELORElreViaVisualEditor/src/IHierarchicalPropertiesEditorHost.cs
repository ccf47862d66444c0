using PELTELOR.ElreVia.VisualStyles;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.VisualEditor
{
  #region IHierarchicalPropertiesEditorHost

  /// <summary>
  /// Defines a host for an editor that displays entries in the form of a tree-like structure.
  /// </summary>
  [ReleasedInterface]
  public interface IHierarchicalPropertiesEditorHost
  {
    /// <summary>
    /// Gets the editor that the implementing object hosts.
    /// </summary>
    /// <returns>An object deriving from <see cref="IHierarchicalPropertiesEditor"/> that the implementing object hosts, or null to indicate 
    /// that the implementing object does not host an editor.</returns>
    IHierarchicalPropertiesEditor GetHierarchicalPropertiesEditor();

    /// <summary>
    /// Gets the currently active style for the host.
    /// </summary>
    IVisualizationStyle CurrentlyActiveStyle { get; }

    /// <summary>
    /// Gets the undo manager associated with the host.
    /// </summary>
    IUndoManager UndoManager { get; }
  }

  #endregion
}
