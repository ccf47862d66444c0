/*
 * Six read-only strings: a version, the device type, and the slot 1, slot 2, memory and safety
 * module types.
 */
using Lanrovel.Model.Device;

namespace Lanrovel.Engineering.ApplicationData.Contracts.Model
{
    public interface IDataContentDescription
    {
        string Version { get; }
        string DeviceType { get; }
        string ModuleSlot1Type { get; }
        string ModuleSlot2Type { get; }
        string MemoryModuleType { get; }
        string SafetyModuleType { get; }
    }
}
