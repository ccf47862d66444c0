namespace ELREVIA.ProjectFormat.Engine
{
  using _3S.ElreVia.Core;
  using _3S.ElreVia.Core.Components;

  /// <summary>
  /// Opens or creates a project described by a configuration.
  /// </summary>
  [ReleasedInterface()]
  public interface IProjectsSupportsConfiguration
  {
    IProject OpenProject(IProjectConfiguration configuration);
    IProject CreateProject(IProjectConfiguration configuration);
  }
}
