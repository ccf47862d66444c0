/*
 * Reads the 16-byte header at offset 0 of an IO-Link data file as four big-endian 32-bit values.
 * None of them is checked against the rest of the file.
 */
using Lanrovel.Engineering.DeviceApplication.Contracts.Model.ism.IoLinkDataFile;

namespace Lanrovel.Implementations.DeviceApplication.ism.IoLinkDataFile
{
    public class FileHeader : IFileHeader
    {
        public uint FileSize { get; private set; }
        public uint HeaderSize { get; private set; }
        public uint InitialIndication { get; private set; }
        public uint FileVersion { get; private set; }

        /// <summary>
        /// Object initializer assignments run in written order, so the four fields take consecutive
        /// 4-byte slices of the stream.
        /// </summary>
        internal static FileHeader Read(IoLinkDataFileReader reader)
        {
            return new FileHeader
            {
                FileSize = reader.ReadUInt32(ByteOrder.BigEndian),              // Byte 0 - 3
                HeaderSize = reader.ReadUInt32(ByteOrder.BigEndian),            // Byte 4 - 7
                InitialIndication = reader.ReadUInt32(ByteOrder.BigEndian),     // Byte 8 - 11
                FileVersion = reader.ReadUInt32(ByteOrder.BigEndian)            // Byte 12 - 15
            };
        }
    }
}
