/*
 * Describes one port's data storage header: a flag, vendor and device identifiers, and a checksum.
 */
namespace Lanrovel.Engineering.DeviceApplication.Contracts.Model.ism.IoLinkDataFile
{
    public interface IDataStorageHeader
    {
        int PortIndex { get; }
        byte Flag { get; }
        ushort VendorId { get; }
        uint DeviceId { get; }
        uint Checksum { get; }
    }
}
