using System;

namespace PELTELOR.ElreVia.Ethercat
{
    /// <summary>
    /// CRC-16 error-detecting code with a selectable polynom
    /// </summary>
    public class Crc16Ccitt
    {
        internal const int POLYNOM_EL6900 = 0x4EAB;
        internal const int POLYNOM_EL6910 = 0x1011B;

        /// <param name="byBuffer">the data to compute the checksum for</param>
        /// <param name="nPolynom">the polynom used for CRC calculation</param>
        /// <param name="nInitialValue">2bytes start value</param>
        /// <param name="nLength">number of bytes inside byBuffer data</param>
        public byte[] ComputeChecksumBytes(byte[] byBuffer, int nPolynom, int nInitialValue, int nLength)
        {
            _nPolynom = nPolynom;

            _nCRC16 = nInitialValue;

            // Only the first nLength bytes are used, so nLength must not exceed byBuffer.Length.
            for (int i = 0; i < nLength; i++)
            {
                Update(byBuffer[i]);
            }

            // The result is the low 16 bits in BitConverter byte order, which is little-endian on
            // usual Windows hosts.
            return (BitConverter.GetBytes((ushort)_nCRC16));
        }


        internal void Update(byte by)
        {
            for (int i = 0; i < 8; i++)
            {
                // Bits are fed MSB first. When the data bit differs from CRC bit 15, the shifted
                // register is XORed with the polynom.
                bool iBit = ((by >> (7 - i) & 1) == 1);
                bool cBit = ((_nCRC16 >> 15 & 1) == 1);
                _nCRC16 <<= 1;
                if (cBit ^ iBit)
                {
                    _nCRC16 ^= _nPolynom;
                }
            }

            // The shifts run in an int, so the result is truncated back to 16 bits after each
            // byte.
            _nCRC16 &= 65535;
        }


        private int _nCRC16;
        private int _nPolynom;


    }
}
