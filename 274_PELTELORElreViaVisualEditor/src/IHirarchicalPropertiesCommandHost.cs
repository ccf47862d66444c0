using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.VisualEditor
{
  #region IHirarchicalPropertiesCommandHost

  /// <summary>
  /// Defines a standard editor that displays entries in the form of a tree-like structure.
  /// It transfers the context of a command to the editor.
  /// </summary>
  [ReleasedInterface]
  public interface IHirarchicalPropertiesCommandHost
  {
    #region Properties

    /// <summary>
    /// The context of a command is transfered to the editor.
    /// </summary>
    IHierarchicalPropertiesEditorHost EditorHost { get; set; }

    #endregion
  }

  #endregion
}
