using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.VisualEditor
{
  #region IHierarchicalEditorHostSupportsBaseEditor

  /// <summary>
  /// Specifies a hierarchical-properties hosting-editor that supports providing a reference 
  /// to its base editor.
  /// </summary>
  [ReleasedInterface]
  public interface IHierarchicalEditorHostSupportsBaseEditor : IHierarchicalPropertiesEditorHost
  {
    /// <summary>
    /// Gets the base editor the implementing hosting-editor is based on.
    /// </summary>
    IEditor BaseEditor { get; }
  }
  #endregion
}
