using PELTELOR.ElreVia.Core.Components;
using System.Runtime.InteropServices;
namespace PELTELOR.ElreVia.ScriptEngine.BasicFunctionality
{
    /// <summary>
    /// adds methods to simplify working with device objects in projects
    /// </summary>
    [ReleasedInterface]
    [Extends("Projects which can contain devices", "3.4.3.0", typeof(IScriptProject))]
    public interface IScriptProjectDeviceExtension
    {
        /// <summary>
        /// add a device to the project
        /// </summary>
        /// <param name="name">displayname of the new device</param>
        /// <param name="device">the object representing the device to be added, as returned by <see cref="PELTELOR.ElreVia.ScriptEngine.IScriptSystem.get_current_installed_devices"/></param>
        /// <param name="module">the name of the module which has installed the device</param>
        void add(string name, IDeviceId device, [Optional]string module);

        /// <summary>
        /// add a device to the project
        /// </summary>
        /// <param name="name">displayname of the new device</param>
        /// <param name="type">the type of the new device, as present in <see cref="BasicFunctionality.IScriptDevice.device_type"/></param>
        /// <param name="id">the id of the new device, as present in <see cref="BasicFunctionality.IScriptDeviceId.id"/></param>
        /// <param name="version">the version of the new device, as present in <see cref="BasicFunctionality.IScriptDeviceId.version"/></param>
        /// <param name="module">the name of the module which has installed the device</param>
        void add(string name, int type, string id, string version, [Optional]string module);
    }
}
