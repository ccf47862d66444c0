/*
 * Base for data elements tied to a project element: Initialize stores the owner, and SetIsModified
 * reports this instance with that owner to the project manager service.
 */
namespace Lanrovel.Engineering.ProjectManager.Contracts.Services.DataElements
{
  using Lanrovel.Model.ProjectManager;

  public class PersistableDataElement : IDataElement
  {
    public IProjectElement ProjectElement { get; private set; }

    public virtual void Initialize(IProjectElement projectElement)
    {
      ProjectElement = projectElement;
    }

    public virtual void SetIsModified()
    {
      // ProjectElement is null until Initialize has run.
      SystemManager.GetService<IProjectManager>().SetIsModified(ProjectElement, this);
    }
  }
}
