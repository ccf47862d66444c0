/*
 * Extends IObjectManager22 so projects can be loaded or created from an IProjectCreationContext
 * and a working folder. Both calls return an int, the same type that GetProjectFormat and
 * SaveProject take as projectHandle.
 */
namespace ELREVIA.ProjectFormat.ProjectContext
{
  using PELTELOR.ElreVia.Core.Components;
  using PELTELOR.ElreVia.Core.Objects;
  using ELREVIA.ProjectFormat.Engine;

  [ReleasedInterface()]
  public interface IObjectManagerSupportsContext : IObjectManager22
  {
    int LoadProjectFromContext(IProjectCreationContext context, string workingFolder, IProjectVerificationInformation projectVerificationInformation);
    int CreateProjectByContext(IProjectCreationContext context, string workingFolder);
    IProjectFormat GetProjectFormat(int projectHandle);
    void SaveProject(int projectHandle);
  }
}
