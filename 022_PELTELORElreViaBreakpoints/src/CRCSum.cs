namespace PELTELOR.ElreVia.Breakpoints
{
    /// <summary>
    /// CRC Tab object
    /// </summary>
    internal class CRCTable
    {
        /// <summary>
        /// Default Constructor
        /// </summary>
        internal CRCTable()
        {
            CRC32Init();
        }


        /// <summary>
        /// Element of a CRC Table
        /// </summary>
        public uint this[uint i] => CRCTab[i];

        /// <summary>
        /// CRC init function
        /// </summary>
        private void CRC32Init()
        {
            // Builds the table for the reflected CRC-32 form of this polynomial: each index is
            // bit-reversed, run through eight MSB-first shifts, then reversed again.
            uint CRC32Polynom = 0x04C11DB7;

            for (uint i = 0; i < 256; i++)
            {
                var p = Reverse(i, 8) << 24;
                for (var j = 0; j < 8; j++)
                {
                    if ((p & 0x80000000) != 0)
                    {
                        p = (p << 1) ^ CRC32Polynom;
                    }
                    else
                    {
                        p <<= 1;
                    }
                }
                // The table is static, so every new CRCTable instance fills the same shared array
                // again with the same values.
                CRCTab[i] = Reverse(p, 32);
            }
        }

        /// <summary>
        /// Function returns the input value bit-reversed
        /// </summary>
        /// <param name="uiValue">Value to reverse</param>
        /// <param name="iBits">Number of bits</param>
        /// <returns></returns>
        private static uint Reverse(uint uiValue, int iBits)
        {
            uint uiReturnValue = 0;
            for (int i = 0; i < iBits; i++)
            {
                uiReturnValue = (uiReturnValue << 1) | ((uiValue >> (i)) & 0x01);
            }
            return uiReturnValue;
        }

        /// <summary>
        /// CRC32 Table
        /// </summary>
        private static readonly uint[] CRCTab = new uint[256];
    }

    /// <summary>
    /// CRC Sum class to compute the crc 32 value for a given array of ints.
    /// </summary>
    public class CRCSum
    {

        /// <summary>
        /// Compute the CRC32 ChkSum
        /// </summary>
        /// <param name="bBuffer">buffer which should be updated</param>
        /// <param name="iSize">size of the data</param>
        /// <returns></returns>
        public uint CRC32Finish() => CRC32Finish(null, 0);

        public uint CRC32Finish(byte[] bBuffer, int iSize)
        {
            CRC32Update(bBuffer, iSize);
            // Invert all the bits
            uiCRCSum ^= 0xFFFFFFFF;
            return uiCRCSum;
        }

        /// <summary>
        /// Update the CRC32 Chk Sum
        /// </summary>
        /// <param name="bBuffer">The buffer which should be updated</param>
        /// <param name="iSize">Size of the buffer</param>
        public void CRC32Update(byte[] bBuffer, int iSize)
        {
            var p = 0;
            // Processes the first iSize bytes; iSize must not exceed the buffer length, and zero
            // or a negative value leaves the sum unchanged.
            while (iSize-- > 0)
            {
                uiCRCSum = (uiCRCSum >> 8) ^ _crcTable[(uiCRCSum & 0xFF) ^ bBuffer[p]];
                p++;
            }
        }


        /// <summary>
        /// CRC Sum
        /// </summary>
        private uint uiCRCSum = 0xFFFFFFFF;

        /// <summary>
        /// CRC Tabellen Object
        /// </summary>
        private static readonly CRCTable _crcTable = new();
    }
}
