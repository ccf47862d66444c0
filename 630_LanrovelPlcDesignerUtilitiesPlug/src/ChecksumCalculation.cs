using System.Collections.Generic;
using System.IO;

namespace Lanrovel.PlcDesigner.Utilities.Plugin
{
    /// <summary>
    /// CRC-32 (polynomial 0xEDB88320). Several inputs are taken as one stream, in list order.
    /// </summary>
    internal static class ChecksumCalculation
    {
        private static readonly uint[] Table = CreateTable();

        internal static uint Checksum32Bit(byte[] byteArray)
        {
            return Checksum32Bit(new List<byte[]> { byteArray });
        }

        internal static uint Checksum32Bit(List<byte[]> byteArrays)
        {
            uint crc = 0xFFFFFFFF;
            foreach (byte[] bytes in byteArrays)
            {
                crc = Update(crc, bytes, bytes.Length);
            }
            return ~crc;
        }

        internal static uint Checksum32Bit(FileInfo fi)
        {
            return Checksum32Bit(new List<FileInfo> { fi });
        }

        internal static uint Checksum32Bit(List<FileInfo> fileList)
        {
            uint crc = 0xFFFFFFFF;
            byte[] buffer = new byte[81920];
            foreach (FileInfo fi in fileList)
            {
                using (FileStream stream = fi.OpenRead())
                {
                    int read;
                    while ((read = stream.Read(buffer, 0, buffer.Length)) > 0)
                    {
                        crc = Update(crc, buffer, read);
                    }
                }
            }
            return ~crc;
        }

        private static uint Update(uint crc, byte[] bytes, int count)
        {
            for (int i = 0; i < count; i++)
            {
                crc = Table[(crc ^ bytes[i]) & 0xFF] ^ (crc >> 8);
            }
            return crc;
        }

        private static uint[] CreateTable()
        {
            uint[] table = new uint[256];
            for (uint n = 0; n < 256; n++)
            {
                uint c = n;
                for (int k = 0; k < 8; k++)
                {
                    c = (c & 1) != 0 ? 0xEDB88320 ^ (c >> 1) : c >> 1;
                }
                table[n] = c;
            }
            return table;
        }
    }
}
