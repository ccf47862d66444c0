using Lanrovel.Model.Device;

namespace Lanrovel.Engineering.SliceIO.Contracts.Services
{
    /// <summary>
    /// Configures the I/O modules of a SliceIO head station: each call rebuilds the device with the
    /// changed module list and returns the new device. Slot numbers start at 1.
    /// </summary>
    public interface ISliceIOModuleConfigurationService
    {
        IDevice AddModule(IDevice device, IDeviceModuleDescription moduleDescription);

        IDevice RemoveModule(IDevice device, int slotNumber);

        IDevice MoveModule(IDevice device, int fromSlotNumber, int toSlotNumber);

        IDevice InsertModule(IDevice device, IDeviceModuleDescription moduleDescription, int slotNumber);
    }
}
