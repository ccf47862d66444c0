/*
 * Reads and writes the 12-byte data header of a parameter set file as three 32-bit values: the
 * type, the offset of the parameter data and the data size. Read and Write record the stream
 * positions of the offset and size fields. The size is not known until the entries are written, so
 * UpdateDataSize patches it in afterwards and must follow Write on the same writer.
 */
using System;
using System.IO;
using Lanrovel.Engineering.DeviceApplication.Contracts.Model.ism.ParameterSetFile;
using Lanrovel.Model.Device;

namespace Lanrovel.Implementations.DeviceApplication.ism.ParameterSetFile
{
    /// <summary>
    /// The data header that follows the file header: its type, the offset of the parameter
    /// entries and their size in bytes.
    /// </summary>
    public class DataHeader : IDataHeader
    {
        internal const uint ParameterDataHeaderType = 1u;
        /// <summary>
        /// Three four-byte fields make 3 × 4 = 12 bytes.
        /// </summary>
        internal const uint HeaderSize = 12u;

        public uint HeaderType { get; private set; }
        public uint ParamDataOffset { get; set; }
        public long ParamDataOffsetPosition { get; set; }
        public uint DataSize { get; set; }
        public long DataSizePosition { get; set; }

        internal static DataHeader Read(BinaryReader reader)
        {
            var header = new DataHeader { HeaderType = reader.ReadUInt32() };
            header.ParamDataOffsetPosition = reader.BaseStream.Position;
            header.ParamDataOffset = reader.ReadUInt32();
            header.DataSizePosition = reader.BaseStream.Position;
            header.DataSize = reader.ReadUInt32();
            return header;
        }

        /// <summary>
        /// The data header right behind the file header; the entries follow it directly.
        /// </summary>
        internal static DataHeader Generate(IDevice device)
        {
            // The data starts right after both headers, so the offset is FileHeader.HeaderSize
            // plus 12, and DataSize stays 0 until UpdateDataSize sets it.
            return new DataHeader
            {
                HeaderType = ParameterDataHeaderType,
                ParamDataOffset = FileHeader.HeaderSize + HeaderSize
            };
        }

        internal static void Write(IDataHeader dataHeader, BinaryWriter writer)
        {
            writer.Write(dataHeader.HeaderType);
            dataHeader.ParamDataOffsetPosition = writer.BaseStream.Position;
            writer.Write(dataHeader.ParamDataOffset);
            dataHeader.DataSizePosition = writer.BaseStream.Position;
            writer.Write(dataHeader.DataSize);
        }

        internal static void UpdateDataSize(IDataHeader dataHeader, BinaryWriter writer, uint dataSize)
        {
            dataHeader.DataSize = dataSize;
            // The object and the bytes already written both get the new size, at the position that
            // Write recorded.
            FileHeader.Patch(writer, dataHeader.DataSizePosition, dataSize);
        }
    }
}
