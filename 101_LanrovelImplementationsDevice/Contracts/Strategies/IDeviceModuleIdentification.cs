using System;
using Lanrovel.Engineering.Communication.Contracts.Model;
using Lanrovel.Model.Device;

namespace Lanrovel.Engineering.Device.Contracts.Strategies
{
    /// <summary>
    /// Identifies the modules plugged into the slots of the device behind the connection.
    /// </summary>
    public interface IDeviceModuleIdentification : IConnectionStrategy
    {
        bool IsInUse(ISlotDescription slotDescription);

        bool IsCompatible(ISlotDescription slotDescription, IDeviceModuleDescription deviceModuleDescription);

        Version ReadOnlineModuleVersion(ISlotDescription slotDescription);
    }
}
