using Lanrovel.Model.ProjectManager;

namespace Lanrovel.Model.Device
{
    /// <summary>
    /// An application loaded on a device; part of a project like the device itself.
    /// </summary>
    public interface IApplication : IProjectElement
    {
    }
}
