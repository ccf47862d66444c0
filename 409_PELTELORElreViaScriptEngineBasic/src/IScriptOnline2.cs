using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.OnlineUI;
using System.Runtime.InteropServices;
namespace PELTELOR.ElreVia.ScriptEngine.BasicFunctionality
{
    /// <summary>
    /// interface for <see cref="IScriptOnline"/> with added functionality of online devices
    /// </summary>
    [ReleasedInterface]
    [VersionHint("3.5.0.0")]
    public interface IScriptOnline2 : IScriptOnline
    {
        /// <summary>
        /// create an instance for accessing an online device's functionality 
        /// </summary>
        /// <param name="device">a specific device for which these device access functions will be used, or null if not required</param>
        /// <returns>a valid object</returns>
        IScriptOnlineDevice create_online_device([Optional]IExtendedObject<IScriptObject> device);

    }
}
