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

        /// <summary>The slot of the device with the id (as the slot descriptions name it); null if there is none.</summary>
        ISlot GetSlot(IDevice device, string slotId);

        IDeviceModule GetDeviceModule(ISlot slot);

        IEnumerable<IDeviceModule> GetDeviceModules(IDevice device);

        ISlot GetSlot(IDeviceModule deviceModule);

        /// <summary>The device the module is plugged into.</summary>
        IDevice GetDevice(IDeviceModule deviceModule);

        /// <summary>Creates a module from the description and plugs it into the slot.</summary>
        IDeviceModule InsertDeviceModule(IDeviceModuleDescription deviceModuleDescription, ISlot slot);
    }
}
