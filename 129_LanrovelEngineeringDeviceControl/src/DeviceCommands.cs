/*
 * A factory that turns a device and a DeviceCommand value into an executable command object.
 */
namespace Lanrovel.Engineering.Device.ControllerPlatform.Implementations {
    using Lanrovel.Engineering.Device.ControllerPlatform.Contracts.Services;
    using Lanrovel.Model.Device;

    [Component]
    public class DeviceCommands : IDeviceCommands {
        public IDeviceCommand CreateDeviceCommand(IDevice device, DeviceCommand deviceCommand) {
            // Every command value maps to I2022Command.
            return new I2022Command(device, deviceCommand);
        }
    }
}
