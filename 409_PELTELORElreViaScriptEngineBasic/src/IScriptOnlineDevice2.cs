using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Online;
using System;
namespace PELTELOR.ElreVia.ScriptEngine.BasicFunctionality
{
    /// <summary>
    /// interface for <see cref="IScriptOnlineDevice"/> with additional functionality
    /// </summary>
    [ReleasedInterface]
    [VersionHint("3.5.2.0")]
    public interface IScriptOnlineDevice2 : IScriptOnlineDevice, IDisposable
    {
        /// <summary>
        /// test: connect to the device
        /// </summary>
        void connect();
        /// <summary>
        /// test: disconnect from the device
        /// </summary>
        void disconnect();
        /// <summary>
        /// test whether the target is connected
        /// </summary>
        bool connected { get; }
        /// <summary>
        /// whether a shared connection exists, which is connected as well; this means that the target is no longer shared, so a forced disconnect should be considered
        /// </summary>
        bool shared_connected { get; }
        /// <summary>
        /// test: disconnect from the device if it is marked as shared
        /// </summary>
        void forced_disconnect();

        /// <summary>
        /// after this device has connected to a device which has user management support, this returns the username by which credentials were found during connection
        /// </summary>
        string current_logged_on_username { get; }

        /// <summary>
        /// test: create a user management object for this device
        /// </summary>
        /// <param name="load_from_project">whether to load uses from the project (=true) into the returned user management object or not (=false)</param>
        IScriptDeviceUserManagement create_user_management(bool load_from_project = true);
    }
}
