using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.VisualEditor
{
  #region IHirarchicalNodeReference

  /// <summary>
  /// Defines methods for a hierarchical node reference.
  /// </summary>
  [ReleasedInterface]
  public interface IHierarchicalPropertiesNodeReference
  {
    #region Properties

    /// <summary>
    /// The reference to the node.
    /// </summary>
    object NodeReference { get; set; }

    #endregion
  }

  #endregion
}
