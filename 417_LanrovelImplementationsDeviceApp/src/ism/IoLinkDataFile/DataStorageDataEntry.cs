/*
 * Reads one data storage entry: a big-endian 16-bit Index, a SubIndex byte, a length byte (0–255)
 * and that many data bytes.
 */
using System;
using Lanrovel.Engineering.DeviceApplication.Contracts.Model.ism.IoLinkDataFile;

namespace Lanrovel.Implementations.DeviceApplication.ism.IoLinkDataFile
{
    public class DataStorageDataEntry : IDataStorageDataEntry
    {
        public UInt16 Index { get; private set; }
        public byte SubIndex { get; private set; }
        public byte DataLength { get; private set; }
        public byte[] Data { get; private set; }

        public static DataStorageDataEntry Read(IoLinkDataFileReader reader)
        {
            DataStorageDataEntry dataStorageDataEntry = new DataStorageDataEntry();

            dataStorageDataEntry.Index = reader.ReadUInt16(ByteOrder.BigEndian);    // Index
            dataStorageDataEntry.SubIndex = reader.ReadByte();                           // SubIndex
            dataStorageDataEntry.DataLength = reader.ReadByte();                         // DataLength
            // Reading with BigEndian reverses the array, so Data holds the bytes in the opposite
            // order to the file. Near the end of the stream the array can be shorter than
            // DataLength.
            dataStorageDataEntry.Data = reader.ReadBytes(dataStorageDataEntry.DataLength, ByteOrder.BigEndian);  // Data

            return dataStorageDataEntry;
        }
    }
}
