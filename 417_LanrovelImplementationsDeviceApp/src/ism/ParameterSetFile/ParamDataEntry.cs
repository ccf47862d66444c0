/*
 * Converts parameter values to entries of the file's data part and back. Generate turns an index
 * parameter's device value into bytes, Write emits the 6-byte head followed by the value, and Read
 * takes one entry back. Read and Write both set Position to where the value bytes begin. A Size of
 * 0 is still stored with one padding byte, so each entry takes 6 + max(Size, 1) bytes.
 */
using System;
using System.IO;
using Lanrovel.Engineering.DeviceApplication.Contracts.Model.ism.ParameterSetFile;
using Lanrovel.Engineering.Parameter.Contracts.Model;

namespace Lanrovel.Implementations.DeviceApplication.ism.ParameterSetFile
{
    /// <summary>
    /// One entry of the parameter data: size (2 bytes), index (2), subindex (2), then the value
    /// bytes; an empty value still takes one zero byte.
    /// </summary>
    public class ParamDataEntry : IParamDataEntry
    {
        public long Position { get; set; }
        public ushort Size { get; private set; }
        public ushort Index { get; private set; }
        public ushort SubIndex { get; private set; }
        public byte[] Data { get; private set; }

        internal static ParamDataEntry Read(BinaryReader reader)
        {
            var entry = new ParamDataEntry { Size = reader.ReadUInt16(), Index = reader.ReadUInt16(), SubIndex = reader.ReadUInt16() };
            entry.Position = reader.BaseStream.Position;
            // With Size 0 one byte is read and discarded; with Size 4, four bytes are read.
            // ReadBytes may return fewer bytes at the end of the stream.
            byte[] bytes = reader.ReadBytes(entry.Size == 0 ? 1 : entry.Size);
            entry.Data = entry.Size == 0 ? new byte[0] : bytes;
            return entry;
        }

        /// <summary>
        /// The entry of the device value of an index parameter; null for other parameters and for
        /// values of a type the file cannot hold.
        /// </summary>
        internal static ParamDataEntry Generate(IParameterValue parameterValue)
        {
            // The cast yields null when the parameter or its Id is missing, or when the Id is not
            // an IndexId.
            var indexId = parameterValue.Parameter?.Id as IndexId;
            byte[] bytes = GetBytes(parameterValue.DeviceValue);
            if (indexId == null || bytes == null)
            {
                return null;
            }

            // Convert.ToUInt16 throws OverflowException for a value longer than 65535 bytes or for
            // an index or subindex outside the ushort range.
            return new ParamDataEntry { Size = Convert.ToUInt16(bytes.Length), Index = Convert.ToUInt16(indexId.Index), SubIndex = Convert.ToUInt16(indexId.SubIndex), Data = bytes };
        }

        internal static void Write(IParamDataEntry paramDataEntry, BinaryWriter writer)
        {
            writer.Write(paramDataEntry.Size);
            writer.Write(paramDataEntry.Index);
            writer.Write(paramDataEntry.SubIndex);
            paramDataEntry.Position = writer.BaseStream.Position;
            // Writes the single padding byte that Read skips when Size is 0.
            writer.Write(paramDataEntry.Size == 0 ? new byte[] { 0x00 } : paramDataEntry.Data);
        }

        private static byte[] GetBytes(object value)
        {
            // A bool becomes one byte. Wider numbers follow BitConverter's machine byte order; for
            // example, the int 1 becomes 01 00 00 00 on a little-endian machine.
            if (value is bool) return BitConverter.GetBytes((bool)value);
            if (value is byte) return new[] { (byte)value };
            // The unchecked cast keeps the bit pattern, so -1 becomes 0xFF.
            if (value is sbyte) return new[] { unchecked((byte)(sbyte)value) };
            if (value is short) return BitConverter.GetBytes((short)value);
            if (value is ushort) return BitConverter.GetBytes((ushort)value);
            if (value is int) return BitConverter.GetBytes((int)value);
            if (value is uint) return BitConverter.GetBytes((uint)value);
            if (value is long) return BitConverter.GetBytes((long)value);
            if (value is ulong) return BitConverter.GetBytes((ulong)value);
            if (value is float) return BitConverter.GetBytes((float)value);
            if (value is double) return BitConverter.GetBytes((double)value);
            var s = value as string;
            // Strings take one ISO-8859-1 byte per character, and byte arrays pass through
            // unchanged. Null and any other type (char, decimal, enums) give null, so Generate
            // returns no entry for them.
            return s != null ? ParameterSetFile.EncodingIso88591.GetBytes(s) : value as byte[];
        }
    }
}
