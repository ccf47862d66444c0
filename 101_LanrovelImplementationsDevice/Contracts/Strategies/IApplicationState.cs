using Lanrovel.Model.Device;

namespace Lanrovel.Engineering.Device.Contracts.Strategies
{
    /// <summary>
    /// Reads and sets the application state of the device it was handed out for.
    /// </summary>
    public interface IApplicationState
    {
        ApplicationStateAccess HasApplicationState { get; }

        IApplicationStateResult ReadApplicationState();

        IApplicationStateResult SetApplicationState(ApplicationState applicationState);
    }
}
