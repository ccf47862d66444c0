using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Components;
using System;

namespace PELTELOR.ElreVia.VisualEditor
{
  /// <summary>
  /// Specifies a provider that provides the access to the object being edited in a visual editor.
  /// </summary>
  [ReleasedInterface]
  public interface IVisualCurrentObjectProvider
  {
    /// <summary>
    /// Gets the object being edited in a visualization editor (e.g. css visualization).
    /// </summary>
    /// <param name="nProjHandle">The handle of the project the visualization editor is based on.</param>
    /// <param name="gdObj">The Guid of the visualization object that the visualization editor is based on.</param>
    IMetaObject GetWorkingVisualObject(int nProjHandle, Guid gdObj);
  }
}
