/*
 * Reads and writes the fixed 36-byte header of a parameter set file as nine 32-bit fields, and
 * records the stream position of each field whose value is only known after the data is written.
 * Generate builds a header whose data size, file size and CRC are left at 0, and Write puts it
 * out, storing the positions of those fields on the header object. Once the data follows,
 * UpdateDataSize, UpdateFileSize and UpdateCrc use Patch to overwrite the placeholders at those
 * positions. The Update calls therefore need Write to have run first on the same header and
 * writer.
 */
using System;
using System.IO;
using Lanrovel.Engineering.DeviceApplication.Contracts.Model.ism.ParameterSetFile;
using Lanrovel.Model.Device;

namespace Lanrovel.Implementations.DeviceApplication.ism.ParameterSetFile
{
    /// <summary>
    /// The 36 byte header of a parameter set file: file type, version, file size, the three
    /// firmware identifiers, the offset and size of the data header and the CRC32 of the file.
    /// </summary>
    public class FileHeader : IFileHeader
    {
        /// <summary>
        /// The file type that Generate stamps into every header it builds.
        /// </summary>
        internal const uint ParameterSetFileType = 2u;
        internal const uint FileVersion = 1u;
        /// <summary>
        /// Nine 4-byte fields make 36 bytes; Generate uses this as DataOffset, so the data starts
        /// right after the header.
        /// </summary>
        internal const uint HeaderSize = 36u;

        public uint FileType { get; private set; }
        public uint Version { get; private set; }
        public uint FileSize { get; set; }
        /// <summary>
        /// Byte offset of the file size field in the stream, set by Read or Write; Patch writes
        /// there later.
        /// </summary>
        public long FileSizePosition { get; set; }
        public uint Vendor { get; private set; }
        public uint ProductCode { get; private set; }
        public uint Revision { get; private set; }
        public uint DataOffset { get; set; }
        public long DataOffsetPosition { get; set; }
        public uint DataSize { get; set; }
        public long DataSizePosition { get; set; }
        public uint Crc { get; set; }
        public long CrcPosition { get; set; }

        /// <summary>
        /// The firmware identifiers (vendor, product code, revision) as they stand in the file.
        /// </summary>
        public byte[] SoftwareTypeKey
        {
            get
            {
                // Twelve bytes: Vendor, ProductCode and Revision at offsets 0, 4 and 8, each in
                // BitConverter's byte order.
                var key = new byte[12];
                BitConverter.GetBytes(Vendor).CopyTo(key, 0);
                BitConverter.GetBytes(ProductCode).CopyTo(key, 4);
                BitConverter.GetBytes(Revision).CopyTo(key, 8);
                return key;
            }
        }

        internal static FileHeader Read(BinaryReader reader)
        {
            // Object initializers run in order, so FileType is read before Version, matching the
            // layout.
            var header = new FileHeader { FileType = reader.ReadUInt32(), Version = reader.ReadUInt32() };
            // The position is taken before the field is read, so it points at the field's first
            // byte; for a header at stream start the positions are 8, 24, 28 and 32.
            header.FileSizePosition = reader.BaseStream.Position;
            header.FileSize = reader.ReadUInt32();
            header.Vendor = reader.ReadUInt32();
            header.ProductCode = reader.ReadUInt32();
            header.Revision = reader.ReadUInt32();
            header.DataOffsetPosition = reader.BaseStream.Position;
            header.DataOffset = reader.ReadUInt32();
            header.DataSizePosition = reader.BaseStream.Position;
            header.DataSize = reader.ReadUInt32();
            header.CrcPosition = reader.BaseStream.Position;
            header.Crc = reader.ReadUInt32();
            return header;
        }

        /// <summary>
        /// The header of an i-series parameter set file; sizes and CRC are written afterwards.
        /// </summary>
        internal static FileHeader Generate(IDevice device)
        {
            // FileSize, DataSize and Crc keep their default 0 as placeholders to be patched.
            return new FileHeader
            {
                FileType = ParameterSetFileType,
                Version = FileVersion,
                Vendor = 0x11018010u,
                ProductCode = 0x11018020u,
                Revision = 0x11018030u,
                DataOffset = HeaderSize
            };
        }

        internal static void Write(IFileHeader fileHeader, BinaryWriter writer)
        {
            writer.Write(fileHeader.FileType);
            writer.Write(fileHeader.Version);
            // Positions are stored on the passed object, so the caller's header is the one the
            // Update methods can patch.
            fileHeader.FileSizePosition = writer.BaseStream.Position;
            writer.Write(fileHeader.FileSize);
            writer.Write(fileHeader.Vendor);
            writer.Write(fileHeader.ProductCode);
            writer.Write(fileHeader.Revision);
            fileHeader.DataOffsetPosition = writer.BaseStream.Position;
            writer.Write(fileHeader.DataOffset);
            fileHeader.DataSizePosition = writer.BaseStream.Position;
            writer.Write(fileHeader.DataSize);
            fileHeader.CrcPosition = writer.BaseStream.Position;
            writer.Write(fileHeader.Crc);
        }

        /// <summary>
        /// The data size field must already have been written through Write, because the patch
        /// target is DataSizePosition.
        /// </summary>
        internal static void UpdateDataSize(IFileHeader fileHeader, BinaryWriter writer, uint dataSize)
        {
            fileHeader.DataSize = dataSize;
            Patch(writer, fileHeader.DataSizePosition, dataSize);
        }

        internal static void UpdateFileSize(IFileHeader fileHeader, BinaryWriter writer, long fileSize)
        {
            // Convert.ToUInt32 throws OverflowException for a negative size or one above
            // uint.MaxValue, before anything is patched.
            fileHeader.FileSize = Convert.ToUInt32(fileSize);
            Patch(writer, fileHeader.FileSizePosition, fileHeader.FileSize);
        }

        internal static void UpdateCrc(IFileHeader fileHeader, BinaryWriter writer, uint crc)
        {
            fileHeader.Crc = crc;
            Patch(writer, fileHeader.CrcPosition, crc);
        }

        /// <summary>
        /// Writes the value at its position and goes back to where the writer stood.
        /// </summary>
        internal static void Patch(BinaryWriter writer, long position, uint value)
        {
            // The current end is saved so that later writes continue there. For example, with the
            // writer at 500 and a patch at 28, bytes 28 to 31 are overwritten and the writer
            // returns to 500.
            long current = writer.BaseStream.Position;
            writer.BaseStream.Position = position;
            writer.Write(value);
            writer.BaseStream.Position = current;
        }
    }
}
