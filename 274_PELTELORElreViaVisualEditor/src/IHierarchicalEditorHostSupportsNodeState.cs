using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.VisualEditor
{
  #region IHierarchicalEditorHostSupportsNodeState

  /// <summary>
  /// Specifies a hierarchical-properties hosting-editor that supports retrieving and setting the node states.
  /// </summary>
  [ReleasedInterface]
  public interface IHierarchicalEditorHostSupportsNodeState : IHierarchicalPropertiesEditorHost
  {
    /// <summary>
    /// Gets the hierarchy positions (identified by their indicies) of all nodes which are currently expanded.
    /// </summary>
    /// <returns>A list of nodes identified by their hierarchy position.</returns>
    List<long> GetStoredHierarcicalNodeStates();

    /// <summary>
    /// Sets the states of the nodes of the hierarchical editor.
    /// </summary>
    /// <param name="nodes">Contains the all nodes in the hierachical editor hierachy that should be expanded.
    /// Thus be aware that all nodes in the hierarchy which are currently expanded and are not contained in this
    /// list will be collapsed.</param>
    void SetHierarchicalNodeStates(List<long> nodes);
  }

  #endregion
}
