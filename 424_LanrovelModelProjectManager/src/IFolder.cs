namespace Lanrovel.Model.ProjectManager
{
    /// <summary>
    /// A folder of the project tree that groups other project elements.
    /// </summary>
    public interface IFolder : IProjectElement
    {
    }
}
