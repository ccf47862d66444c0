/*
 * Describes one port's data storage block: its length, a flag, its ordered data entries and a
 * checksum.
 */
using System.Collections.Generic;

namespace Lanrovel.Engineering.DeviceApplication.Contracts.Model.ism.IoLinkDataFile
{
    public interface IDataStorageData
    {
        int PortIndex { get; }
        ushort Length { get; }
        byte Flag { get; }
        IList<IDataStorageDataEntry> DataStorageDataEntryList { get; }
        uint Checksum { get; }
    }
}
