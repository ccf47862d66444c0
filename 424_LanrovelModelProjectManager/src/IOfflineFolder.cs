namespace Lanrovel.Model.ProjectManager
{
    /// <summary>
    /// A folder of the project whose devices are kept offline, in a directory.
    /// </summary>
    public interface IOfflineFolder : IFolder
    {
    }
}
