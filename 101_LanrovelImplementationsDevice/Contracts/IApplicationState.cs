using Lanrovel.Model.Device;

namespace Lanrovel.Engineering.Device.Contracts.Services
{
    /// <summary>
    /// Reads and sets the application state (running, stopped) of a device.
    /// </summary>
    public interface IApplicationState
    {
        ApplicationStateAccess HasApplicationState(IDevice device);

        IApplicationStateResult GetApplicationState(IDevice device, bool useCache);

        IApplicationStateResult SetApplicationState(IDevice device, ApplicationState applicationState);

        /// <summary>Is called by the observation strategies with a state read from the device.</summary>
        void NotifyApplicationStateChanged(IDevice device, ApplicationState newApplicationState);

        /// <summary>Raised when NotifyApplicationStateChanged reports a new state.</summary>
        event System.EventHandler<ApplicationStateEventArgs> ApplicationStateChanged;
    }
}
