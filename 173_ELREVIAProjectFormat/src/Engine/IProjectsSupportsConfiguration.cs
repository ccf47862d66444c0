/*
 * Opens or creates an IProject from one IProjectConfiguration, with both calls sharing the same
 * signature.
 */
namespace ELREVIA.ProjectFormat.Engine
{
  using PELTELOR.ElreVia.Core;
  using PELTELOR.ElreVia.Core.Components;

  [ReleasedInterface()]
  public interface IProjectsSupportsConfiguration
  {
    IProject OpenProject(IProjectConfiguration configuration);
    IProject CreateProject(IProjectConfiguration configuration);
  }
}
