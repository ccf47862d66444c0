using System;
using PELTELOR.ElreVia.Core.Components;

namespace _3S.ElreVia.NavigatorControl
{
  #region IProjectModelProvider
  /// <summary>
  /// Interface for Collections with Common navigators.
  /// </summary>
  [ReleasedInterface]
  public interface IProjectModelProvider
  {
    /// <summary>
    /// Creates an IProjectModel
    /// </summary>
    /// <param name="control">Processed navigator control.</param>
    /// <param name="projectHandle">Project handle</param>
    /// <param name="structuredViewGuid">the structured view guid</param>
    /// <returns>ProjectModel</returns>
    IProjectModel CreateProjectModel(INavigatorControl control, int projectHandle, Guid structuredViewGuid);
  }
  #endregion IProjectModelProvider

}
