using System;

namespace Lanrovel.Engineering.ApplicationController.Contracts.Services
{
    /// <summary>
    /// Holds the state of the running application: which frame hosts the engineering system, the
    /// switches that are set, and the name and version of the application.
    /// </summary>
    [Service]
    public interface IApplicationController
    {
        /// <summary>
        /// Raised when <see cref="IsRestoreConnectionsActive"/> changes.
        /// </summary>
        event EventHandler IsRestoreConnectionsActiveChanged;

        /// <summary>
        /// The frame that hosts the engineering system.
        /// </summary>
        ApplicationFrames ApplicationFrame { get; set; }

        /// <summary>
        /// All switches that are set.
        /// </summary>
        ApplicationSwitches Switches { get; set; }

        /// <summary>
        /// Name of the application, as written into the files it modifies.
        /// </summary>
        string ApplicationName { get; }

        /// <summary>
        /// Version of the application.
        /// </summary>
        Version ApplicationVersion { get; }

        /// <summary>
        /// Name of the application as shown to the user.
        /// </summary>
        string ApplicationDisplayName { get; }

        /// <summary>
        /// True while the connections of the last session are to be restored.
        /// </summary>
        bool IsRestoreConnectionsActive { get; }

        /// <summary>
        /// True while the list of online devices is fixed.
        /// </summary>
        bool IsFixOnlineDevicesActive { get; }

        /// <summary>
        /// Determines whether all bits of <paramref name="applicationSwitches"/> are set.
        /// </summary>
        bool IsSwitchSet(ApplicationSwitches applicationSwitches);
    }
}
