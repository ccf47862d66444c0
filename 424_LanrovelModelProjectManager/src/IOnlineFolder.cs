namespace Lanrovel.Model.ProjectManager
{
    /// <summary>
    /// The folder of the project that holds the devices found online.
    /// </summary>
    public interface IOnlineFolder : IFolder
    {
    }
}
