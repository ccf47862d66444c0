/*
 * Reads a port's data storage header as a fixed record. It has a flag byte, four skipped bytes, a
 * big-endian VendorId (2 bytes), DeviceId (4), two skipped bytes and a Checksum (4), then a
 * closing byte that must repeat the flag, 18 bytes in all.
 */
using System;
using Lanrovel.Engineering.DeviceApplication.Contracts.Model.ism.IoLinkDataFile;

namespace Lanrovel.Implementations.DeviceApplication.ism.IoLinkDataFile
{
    public class DataStorageHeader : IDataStorageHeader
    {
        public int PortIndex { get; private set; }
        public byte Flag { get; private set; }
        public UInt16 VendorId { get; private set; }
        public UInt32 DeviceId { get; private set; }
        public UInt32 Checksum { get; private set; }

        public static DataStorageHeader Read(IoLinkDataFileReader reader, int portIndex)
        {
            DataStorageHeader dataStorageHeader = new DataStorageHeader();
            dataStorageHeader.PortIndex = portIndex;

            // DataStorageHeader
            dataStorageHeader.Flag = reader.ReadByte();                            // Flag
            // These four bytes are consumed only to move on to VendorId. Their value is not kept,
            // and neither is the value of the two bytes skipped after DeviceId.
            _ = reader.ReadBytes(4, ByteOrder.BigEndian);           // File version or reserved
            dataStorageHeader.VendorId = reader.ReadUInt16(ByteOrder.BigEndian);   // VendorId
            dataStorageHeader.DeviceId = reader.ReadUInt32(ByteOrder.BigEndian);   // DeviceId
            _ = reader.ReadBytes(2, ByteOrder.BigEndian);           // reserved
            dataStorageHeader.Checksum = reader.ReadUInt32(ByteOrder.BigEndian);   // Checksum

            // A mismatched closing byte throws ApplicationException with the port number, which
            // stops the whole file read.
            if (reader.ReadByte() != dataStorageHeader.Flag)
            {
                throw new ApplicationException(string.Format("Inconsistent end flag while reading {0} with {1} {2}", "DataStorageHeader", "PortIndex", portIndex));
            }

            return dataStorageHeader;
        }
    }
}
