/*
 * Computes a reflected CRC-32 with polynomial 0x04C11DB7, a start value of all ones and a final
 * XOR with all ones. A 256-entry table shared by all instances is built once by the static
 * constructor, and each instance keeps only its running register. The CRC32Update overloads split
 * ints, longs, chars, enums and bools into bytes, most significant byte first, and every one of
 * them ends in the single-byte overload. The result therefore depends on both the values fed and
 * their order.
 */
using PELTELOR.ElreVia.Core.LanguageModel;

namespace ELREVIA.OpcUaSymbolPublishing.Commands.Common
{
    /// <summary>
    /// Helper Class to compute crcSum.
    /// </summary>
    internal sealed class CrcSum32
    {
        private const uint UI_POLYNOMIAL = 0x04C11DB7;
        private uint _uiCRCSum = 0xFFFFFFFF;

        /// <summary>
        /// Entry n holds the register change for a low byte of n, already in the LSB-first form
        /// that the single-byte update indexes.
        /// </summary>
        private static readonly uint[] CRCTable = new uint[256];

        static CrcSum32()
        {
            CRCTable = new uint[256];
            CRC32Init();
        }

        private static void CRC32Init()
        {
            uint uiReg;

            for (uint i = 0; i < 256; i++)
            {
                // Reversing the byte and placing it in the top 8 bits lets the MSB-first loop use
                // the plain polynomial. Reversing the 32-bit result afterwards gives the LSB-first
                // table entry.
                uiReg = (Reverse(i, 8) << 24);
                for (int j = 0; j < 8; j++)
                {
                    if ((uiReg & 0x80000000) != 0)
                    {
                        uiReg = (uiReg << 1) ^ UI_POLYNOMIAL;
                    }
                    else
                    {
                        uiReg = (uiReg << 1);
                    }
                }
                CRCTable[i] = Reverse(uiReg, 32);
            }
        }

        public CrcSum32()
        {
            _uiCRCSum = 0xFFFFFFFF;
        }

        /// <summary>
        /// Mirrors the low iBits bits and drops any higher bits, so Reverse(0x01, 8) is 0x80 and
        /// Reverse(0x03, 8) is 0xC0.
        /// </summary>
        private static uint Reverse(uint uiValue, int iBits)
        {
            uint uiReverse = 0;

            for (int i = 0; i < iBits; i += 1)
            {
                uiReverse <<= 1;
                uiReverse |= ((uiValue >> i) & 1);
            }

            return uiReverse;
        }

        /// <summary>
        /// The XOR applies only to the returned value, so reading it does not end the computation.
        /// A fresh instance reports 0xFFFFFFFF ^ 0xFFFFFFFF = 0.
        /// </summary>
        public uint CurrentSum { get { return _uiCRCSum ^ 0xFFFFFFFF; } }

        //update crc32
        //buffer..........buffer to update
        //iSize...........size of buffer
        public void CRC32Update(byte[] bBuffer, int offset, int iSize)
        {
            // Covers indices offset to offset+iSize-1, and an iSize of zero or less changes
            // nothing. An index past the array end throws after the bytes before it are already
            // folded in.
            for (int i = offset, j = offset + iSize; i < j; i += 1)
            {
                CRC32Update(bBuffer[i]);
            }
        }

        //update crc32
        //buffer..........buffer to update
        //iSize...........size of buffer
        public void CRC32Update(byte[] bBuffer, int iSize)
        {
            CRC32Update(bBuffer, 0, iSize);
        }

        //update crc32
        //buffer..........buffer to update
        public void CRC32Update(byte[] buffer)
        {
            CRC32Update(buffer, 0, buffer.Length);
        }

        //update crc32
        //bValues..........value to update
        public void CRC32Update(byte bvalue)
        {
            // The low register byte XOR the input picks the table entry. For example, on a fresh
            // register 0xFFFFFFFF, input 0xFF gives index 0, and entry 0 is 0, so the register
            // becomes 0x00FFFFFF.
            _uiCRCSum = ((_uiCRCSum >> 8) ^ CRCTable[(_uiCRCSum & 0xFF) ^ bvalue]);
        }

        //update crc32
        //iValues..........32-bit-value to update
        public void CRC32Update(int value)
        {
            // For example, 0x01020304 feeds 0x01, 0x02, 0x03, 0x04. The mask keeps sign extension
            // out, so -1 feeds four 0xFF bytes.
            CRC32Update((byte)((value >> 24) & 0xFF));
            CRC32Update((byte)((value >> 16) & 0xFF));
            CRC32Update((byte)((value >> 8) & 0xFF));
            CRC32Update((byte)((value >> 0) & 0xFF));
        }

        // update crc32
        // character..........unicode-char to update
        public void CRC32Update(char character)
        {
            // For example, 'A' (0x0041) feeds 0x00 then 0x41, so the sum differs from one over
            // ASCII bytes of the same text.
            CRC32Update((byte)((character >> 8) & 0xFF));
            CRC32Update((byte)((character >> 0) & 0xFF));
        }

        // update crc32
        // str..........string to update
        public void CRC32Update(string str)
        {
            string tmp = str;

            foreach (char achar in tmp)
            {
                CRC32Update(achar);
            }
        }

        //update crc32
        //iValue..........64-bit-value to update
        /// <summary>
        /// Adds the value of an enumeration (as a long), as the callers pass type and access kinds.
        /// </summary>
        public void CRC32Update(System.Enum value)
        {
            // Every enum adds eight bytes whatever its underlying type, so a value of 3 feeds
            // seven 0x00 bytes and then 0x03.
            CRC32Update(System.Convert.ToInt64(value));
        }

        public void CRC32Update(long value)
        {
            CRC32Update((byte)((value >> 56) & 0xFF));
            CRC32Update((byte)((value >> 48) & 0xFF));
            CRC32Update((byte)((value >> 40) & 0xFF));
            CRC32Update((byte)((value >> 32) & 0xFF));

            CRC32Update((byte)((value >> 24) & 0xFF));
            CRC32Update((byte)((value >> 16) & 0xFF));
            CRC32Update((byte)((value >> 8) & 0xFF));
            CRC32Update((byte)((value >> 0) & 0xFF));
        }

        //update crc32
        //uiValue..........64-bit-value to update
        public void CRC32Update(ulong value)
        {
            CRC32Update((byte)((value >> 56) & 0xFF));
            CRC32Update((byte)((value >> 48) & 0xFF));
            CRC32Update((byte)((value >> 40) & 0xFF));
            CRC32Update((byte)((value >> 32) & 0xFF));

            CRC32Update((byte)((value >> 24) & 0xFF));
            CRC32Update((byte)((value >> 16) & 0xFF));
            CRC32Update((byte)((value >> 8) & 0xFF));
            CRC32Update((byte)((value >> 0) & 0xFF));
        }

        //update crc32
        //bValue..........bool-value to update
        public void CRC32Update(bool value)
        {
            // A bool counts as one byte, 1 or 0.
            CRC32Update(value == true ? (byte)1 : (byte)0);
        }
    }
}
