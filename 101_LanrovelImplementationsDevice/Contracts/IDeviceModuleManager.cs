using System.Collections.Generic;
using Lanrovel.Model.Device;

namespace Lanrovel.Engineering.Device.Contracts.Services
{
    /// <summary>
    /// The modules plugged into the slots of a device.
    /// </summary>
    public interface IDeviceModuleManager
    {
        IEnumerable<ISlot> GetSlots(IDevice device);

        IDeviceModule GetDeviceModule(ISlot slot);

        IEnumerable<IDeviceModule> GetDeviceModules(IDevice device);

        ISlot GetSlot(IDeviceModule deviceModule);

        /// <summary>The device the module is plugged into.</summary>
        IDevice GetDevice(IDeviceModule deviceModule);
    }
}
