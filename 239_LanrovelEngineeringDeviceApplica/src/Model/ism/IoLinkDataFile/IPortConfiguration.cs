/*
 * Describes one port's configuration: mode, validation and backup setting, IQ behaviour, coded
 * cycle time and device identity. Two methods convert a cycle time between tenths of milliseconds,
 * the coded byte and milliseconds.
 */
namespace Lanrovel.Engineering.DeviceApplication.Contracts.Model.ism.IoLinkDataFile
{
    public interface IPortConfiguration
    {
        int PortIndex { get; }
        byte Flag { get; }
        byte PortMode { get; }
        byte ValidationAndBackup { get; }
        byte IqBehavior { get; }
        byte CodedCycleTime { get; }
        ushort VendorId { get; }
        uint DeviceId { get; }
        uint Checksum { get; }
        byte GetCodedCycleTimeFromTenthsOfMilliSeconds(uint cycleTimeInTenthsOfMilliSeconds);
        double GetCycleTimeInMilliSeconds(byte codedCycleTime);
    }
}
