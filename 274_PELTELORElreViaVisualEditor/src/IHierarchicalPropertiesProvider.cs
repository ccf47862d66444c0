using PELTELOR.ElreVia.VisualEditor;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.VisualEditor
{
  #region IHierarchicalPropertiesProvider interface

  /// <summary>
  /// Defines a standard set of methods for a properties provider that supports 
  /// displaying and modifying information in form of a tree-hierarchy for the 
  /// <see cref="IHierarchicalPropertiesEditor"/>.
  /// </summary>
  [ReleasedInterface]
  public  interface IHierarchicalPropertiesProvider
  {
    /// <summary>
    /// Gets the root node containing the data to present.
    /// </summary>
    /// <param name="bToModify">A boolean value that indicates whether the returned model is to be modified or not.</param>
    /// <returns>A <see cref="IHierarchicalPropertiesModelState"/> that will be filled from root.</returns>
    object GetHierarchicalProperties(bool bToModify);
  }
  #endregion

}
