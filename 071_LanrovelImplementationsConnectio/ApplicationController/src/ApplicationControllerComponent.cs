using System;
using System.Reflection;
using Lanrovel.Engineering;
using Lanrovel.Engineering.ApplicationController.Contracts.Services;

namespace Lanrovel.Implementations.ApplicationController
{
    /// <summary>
    /// Holds the frame and the switches of the running application, and names the application
    /// after the program that was started.
    /// </summary>
    [Component]
    public class ApplicationControllerComponent : IApplicationController
    {
        private bool isRestoreConnectionsActive;

        public ApplicationControllerComponent()
        {
            var assembly = Assembly.GetEntryAssembly() ?? typeof(ApplicationControllerComponent).Assembly;
            var assemblyName = assembly.GetName();
            ApplicationName = assemblyName.Name;
            ApplicationVersion = assemblyName.Version;
            var title = (AssemblyTitleAttribute)Attribute.GetCustomAttribute(assembly, typeof(AssemblyTitleAttribute));
            ApplicationDisplayName = string.IsNullOrEmpty(title?.Title) ? ApplicationName : title.Title;
        }

        public event EventHandler IsRestoreConnectionsActiveChanged;

        public ApplicationFrames ApplicationFrame { get; set; }

        public ApplicationSwitches Switches { get; set; }

        public string ApplicationName { get; }

        public Version ApplicationVersion { get; }

        public string ApplicationDisplayName { get; }

        /// <summary>
        /// Set while the connections of the last session are to be restored; a change raises
        /// <see cref="IsRestoreConnectionsActiveChanged"/>.
        /// </summary>
        public bool IsRestoreConnectionsActive
        {
            get { return isRestoreConnectionsActive; }
            set
            {
                if (isRestoreConnectionsActive != value)
                {
                    isRestoreConnectionsActive = value;
                    IsRestoreConnectionsActiveChanged?.Invoke(this, EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// The online device list is fixed while its switch is set.
        /// </summary>
        public bool IsFixOnlineDevicesActive
        {
            get { return IsSwitchSet(ApplicationSwitches.FixOnlineDeviceList); }
        }

        public bool IsSwitchSet(ApplicationSwitches applicationSwitches)
        {
            return (Switches & applicationSwitches) == applicationSwitches;
        }
    }
}
