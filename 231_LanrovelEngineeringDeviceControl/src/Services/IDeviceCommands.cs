using Lanrovel.Model.Device;

namespace Lanrovel.Engineering.Device.ControllerPlatform.Contracts.Services
{
    /// <summary>
    /// This interface contains methods to create ControllerPlatform device commands.
    /// </summary>
    [Service]
    public interface IDeviceCommands
    {
        /// <summary>
        /// Creates a new DeviceCommand instance corresponding to specified command.
        /// </summary>
        /// <param name="device">The device.</param>
        /// <param name="deviceCommand">The device command enum.</param>
        IDeviceCommand CreateDeviceCommand(IDevice device, DeviceCommand deviceCommand);
    }
}
