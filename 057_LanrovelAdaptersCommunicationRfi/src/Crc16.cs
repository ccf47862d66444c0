/*
 * Computes a 16-bit CRC over a byte array bit by bit: the register starts at 0xFFFF, shifts right,
 * XORs 0x8408 when a 1 drops out, and is inverted at the end.
 */
using System;

namespace Lanrovel.Adapters.Communication.Rfid.Common
{
    public static class Crc16
    {
        public static byte[] CalcChecksum(byte[] data)
        {
            ushort crc = 0xFFFF;
            for(int i = 0; i < data.Length; i++)
            {
                crc ^= data[i];
                for(int j = 0; j < 8; j++)
                {
                    if((crc & 1) != 0)
                    {
                        crc = (ushort)((crc >> 1) ^ 0x8408);
                    }
                    else
                    {
                        crc = (ushort)(crc >> 1);
                    }
                }
            }
            crc = (ushort)~crc;
            // Byte order follows the platform's endianness.
            return BitConverter.GetBytes(crc);
        }
    }
}
