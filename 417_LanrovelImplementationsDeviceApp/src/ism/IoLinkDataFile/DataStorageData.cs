/*
 * Parses one port's data storage data block. The block starts with a flag byte and a big-endian
 * 16-bit length, followed by entries filling that length, a big-endian 32-bit checksum, and a
 * closing byte that must equal the opening flag.
 */
using System;
using System.Collections.Generic;
using Lanrovel.Engineering.DeviceApplication.Contracts.Model.ism.IoLinkDataFile;

namespace Lanrovel.Implementations.DeviceApplication.ism.IoLinkDataFile
{
    public class DataStorageData : IDataStorageData
    {
        public IList<IDataStorageDataEntry> DataStorageDataEntryList { get; private set; } = new List<IDataStorageDataEntry>();
        public int PortIndex { get; private set; }
        public UInt16 Length { get; private set; }
        public byte Flag { get; private set; }
        public UInt32 Checksum { get; private set; }

        public static DataStorageData Read(IoLinkDataFileReader reader, int portIndex)
        {
            DataStorageData dataStorageData = new DataStorageData();
            dataStorageData.PortIndex = portIndex;

            dataStorageData.Flag = reader.ReadByte();                             // Flag
            dataStorageData.Length = reader.ReadUInt16(ByteOrder.BigEndian);      // Length

            // Length counts only the entry bytes. For example, Length 10 holds two entries with
            // DataLength 1, each taking 2+1+1+1 = 5 bytes. Length 0 gives an empty list.
            long positionEnd = reader.Position + dataStorageData.Length;

            // DataStorage DataEntries
            while (reader.Position < positionEnd)
            {
                DataStorageDataEntry dataStorageDataEntry = DataStorageDataEntry.Read(reader);
                dataStorageData.DataStorageDataEntryList.Add(dataStorageDataEntry);
            }

            dataStorageData.Checksum = reader.ReadUInt32(ByteOrder.BigEndian);    // Checksum

            // A mismatched closing byte throws ApplicationException naming the port, which aborts
            // the whole file read.
            if (reader.ReadByte() != dataStorageData.Flag)
            {
                throw new ApplicationException(string.Format("Inconsistent end flag while reading {0} with {1} {2}", "DataStorageData", "PortIndex", portIndex));
            }

            return dataStorageData;
        }
    }
}
