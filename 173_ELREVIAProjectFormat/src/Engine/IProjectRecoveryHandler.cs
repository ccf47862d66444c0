/*
 * Holds a settable unsaved-data directory and saves or clears recovery information for a project.
 */
namespace ELREVIA.ProjectFormat.Engine
{
  using PELTELOR.ElreVia.Core.Components;

  [ReleasedInterface()]
  public interface IProjectRecoveryHandler
  {
    string UnsavedDataDirectory { get; set; }
    void SaveRecoveryInformation(PELTELOR.ElreVia.Core.IProject project);
    void ClearRecoveryInformation(bool bProjectClosed);
  }
}
