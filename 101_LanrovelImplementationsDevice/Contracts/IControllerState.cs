using Lanrovel.Model.Device;

namespace Lanrovel.Engineering.Device.Contracts.Services
{
    /// <summary>
    /// Reads and sets the controller state (enabled, inhibited) of a device.
    /// </summary>
    public interface IControllerState
    {
        bool HasControllerState(IDevice device);

        IControllerStateResult GetControllerState(IDevice device, bool useCache);

        IControllerStateResult SetControllerState(IDevice device, ControllerState controllerState);

        /// <summary>Is called by the observation strategies with a state read from the device.</summary>
        void NotifyControllerStateChanged(IDevice device, ControllerState newControllerState);

        /// <summary>Raised when NotifyControllerStateChanged reports a new state.</summary>
        event System.EventHandler<ControllerStateEventArgs> ControllerStateChanged;
    }
}
