/*
 * Wraps a BinaryReader to read bytes and unsigned integers in a chosen byte order, with explicit
 * seeking. For big-endian values, the bytes are reversed and then passed to BitConverter, which
 * decodes in the host's byte order. On a little-endian host, bytes 00 00 01 02 therefore read as
 * 258.
 */
using System;
using System.IO;

namespace Lanrovel.Implementations.DeviceApplication.ism.IoLinkDataFile
{
    public class IoLinkDataFileReader
    {
        private readonly BinaryReader binaryReader;

        public IoLinkDataFileReader(Stream inputStream)
        {
            // Rewinds the stream, so the stream must be seekable. Every record offset used by
            // callers is counted from byte 0.
            inputStream.Position = 0;
            binaryReader = new BinaryReader(inputStream);
        }

        // Read UInt32, reversing the bytes for Big-Endian
        public uint ReadUInt32(ByteOrder byteOrder)
        {
            // Near the end of the stream fewer than 4 bytes come back, and BitConverter then
            // throws ArgumentException.
            byte[] bytes = binaryReader.ReadBytes(4);
            if (byteOrder == ByteOrder.BigEndian)
            {
                Array.Reverse(bytes);
            }

            return BitConverter.ToUInt32(bytes, 0);
        }

        // Read UInt16, reversing the bytes for Big-Endian
        public ushort ReadUInt16(ByteOrder byteOrder)
        {
            byte[] bytes = binaryReader.ReadBytes(2);

            if (byteOrder == ByteOrder.BigEndian)
            {
                Array.Reverse(bytes);
            }

            return BitConverter.ToUInt16(bytes, 0);
        }

        // Read byte
        public byte ReadByte()
        {
            // Throws EndOfStreamException when no byte is left.
            return binaryReader.ReadByte();
        }

        // Read byte[], reversing the bytes for Big-Endian
        public byte[] ReadBytes(int count, ByteOrder byteOrder)
        {
            byte[] bytes = binaryReader.ReadBytes(count);

            if (byteOrder == ByteOrder.BigEndian)
            {
                Array.Reverse(bytes);
            }

            return bytes;
        }

        public void SetPosition(int position)
        {
            binaryReader.BaseStream.Position = position;
        }

        public void Close()
        {
            // Closing the BinaryReader also closes the underlying stream.
            binaryReader?.Close();
        }

        public long Position => binaryReader.BaseStream.Position;
    }
}
