/*
 * Builds a 256-entry lookup table for a byte-at-a-time 32-bit CRC and exposes it by index; CRCSum
 * reads it as table[(crc & 0xFF) ^ byte].
 */
namespace PELTELOR.ElreVia.GVLObject
{
    class CRCTable
    {
        /// <summary>
        /// The array is static, so each constructor call refills the same shared table.
        /// </summary>
        static uint[] CRCTab = new uint[ELREVIA_CHECKSUM_TABLELEN];
        const int ELREVIA_CHECKSUM_TABLELEN = 256;

        internal CRCTable()
        {
            CRC32Init();
        }

        void CRC32Init()
        {
            const uint polynomial = 0x04c11db7;
            
            for (uint i = 0; i < ELREVIA_CHECKSUM_TABLELEN; i++)
            {
                // Each entry reflects the index, runs eight MSB-first shift-and-XOR steps, then
                // reflects the 32-bit result, giving the LSB-first form CRCSum uses.
                var uiRes = Reverse(i, 8) << 24;
                for (int j = 0; j < 8; j++)
                {
                    if ((uiRes & 0x80000000) != 0)
                    {
                        uiRes = (uiRes << 1) ^ polynomial;
                    }
                    else
                    {
                        uiRes <<= 1;
                    }
                }
                CRCTab[i] = Reverse(uiRes, 32);
            }
        }

        /// <summary>
        /// Reverses the low iBits bits, e.g. Reverse(1, 8) is 0x80.
        /// </summary>
        static uint Reverse(uint uiValue, int iBits)
        {
            uint uiEBS = 0;
            for (int i = 0; i < iBits; i++)
            {
                uiEBS = ((uiEBS << 1) | ((uiValue >> i) & 0x0001));
            }
            return uiEBS;
        }

        public uint this[uint i]
        {
            get
            {
                return CRCTab[i];
            }
            set 
            {
                CRCTab[i] = value;
            }
        }
    }
}
