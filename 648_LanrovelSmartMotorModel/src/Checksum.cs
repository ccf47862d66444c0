namespace Lanrovel.SmartMotor.Model
{
    /// <summary>
    /// CRC-32 (polynomial 0xEDB88320, start value 0xFFFFFFFF, no final inversion) of the parameter
    /// set data. A block followed by its checksum in little-endian order gives a remainder of 0, and
    /// a checksum can be continued with the result of the previous block.
    /// </summary>
    internal static class Checksum
    {
        private static readonly uint[] CrcTable = CreateTable();

        public static uint GetCrcChecksum(byte[] data)
        {
            return GetCrcChecksum(data, 0, data.Length, uint.MaxValue);
        }

        public static uint GetCrcChecksum(byte[] data, uint checksum)
        {
            return GetCrcChecksum(data, 0, data.Length, checksum);
        }

        public static uint GetCrcChecksum(byte[] data, int offset, int count)
        {
            return GetCrcChecksum(data, offset, count, uint.MaxValue);
        }

        private static uint GetCrcChecksum(byte[] data, int offset, int count, uint crc)
        {
            for (int index = offset; index < offset + count; index++)
            {
                crc = CrcTable[(crc ^ data[index]) & 0xFF] ^ (crc >> 8);
            }

            return crc;
        }

        private static uint[] CreateTable()
        {
            var table = new uint[256];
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
