using Lanrovel.Model.ProjectManager;

namespace Lanrovel.Model.Device
{
    /// <summary>
    /// A module plugged into a slot of a device; part of a project like the device itself.
    /// </summary>
    public interface IDeviceModule : IProjectElement
    {
    }
}
