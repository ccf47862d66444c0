using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.VisualEditor
{
  #region IHierarchicalEditorColumnTitleConverter Interface

  /// <summary>
  /// This interface defines an add-on, that allows to customize 
  /// the column titles of the Hierarchical Properties Editors.
  /// </summary>
  [ReleasedInterface]
  public interface IHierarchicalEditorColumnTitleConverter
  {
    /// <summary>
    /// Gets the new column title.
    /// </summary>
    /// <param name="column">The current Hierarchical Properties Editors column.</param>
    /// <returns>The new column title or null.</returns>
    string GetColumnTitle(EditorColumns column);
  }

  #endregion
}
