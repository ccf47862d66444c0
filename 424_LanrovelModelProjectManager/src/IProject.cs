namespace Lanrovel.Model.ProjectManager
{
    /// <summary>
    /// The project: the root element that holds the folders and devices.
    /// </summary>
    public interface IProject : IProjectElement
    {
    }
}
