/*
 * Computes a running bitwise CRC over a byte stream, either 16 or 32 bits wide as fixed at
 * construction, using the polynomials below with no final XOR. Every AddData overload reduces its
 * value to bytes and folds them one by one into a single register, so callers must add data in an
 * agreed order. Strings are added as UTF-8, and integers in BitConverter order, optionally
 * reversed for big-endian. The result is read through the property that matches the chosen width;
 * the other one fails its assertion.
 */
using System;
using System.Text;

namespace PELTELOR.ElreVia.SafetyGSDMLConverter.SK1
{
    [ConditionalActivateMessages("AP.Safety")]
    internal class ProfiSafeCRCCalculator
    {
        /// <summary>
        /// Polynomials are applied most-significant-bit first, with no bit reflection.
        /// </summary>
        public const ushort CRC_POLYNOM16 = 0x4EAB;
        public const uint CRC_POLYNOM32 = 0xF4ACFB13;

        #region Members

        /// <summary>
        /// Running CRC register, seeded by the constructor; in 16-bit mode only its low 16 bits
        /// carry meaning once data has been added.
        /// </summary>
        uint _uiCrc;
        readonly bool _bigEndian = false;
        private readonly bool _b32bit = false;

        #endregion

        #region Constructors

        internal ProfiSafeCRCCalculator(uint uiCrc, bool b32bit, bool bigEndian)
        {
            this._uiCrc = uiCrc;
            this._bigEndian = bigEndian;
            this._b32bit = b32bit;
        }

        /// <summary>
        /// Shorthand for a 16-bit CRC with integers added in BitConverter's native byte order.
        /// </summary>
        internal ProfiSafeCRCCalculator(uint uiCrc)
            : this(uiCrc, false, false)
        {
        }

        #endregion

        #region Properties

        public UInt32 Crc32
        {
            get
            {
                ExceptionFactory.Assert(_b32bit);
                return this._uiCrc;
            }
        }

        public UInt16 Crc16
        {
            get
            {
                ExceptionFactory.Assert(!_b32bit);
                // Keeps only the low 16 bits, which drops any upper bits left in the seed when no
                // data has been added.
                return (UInt16)this._uiCrc;
            }
        }

        #endregion

        #region Methods

        internal void AddData(string stValue)
        {
            // The UTF-8 byte count can exceed the character count for non-ASCII text, and every
            // byte is hashed.
            Byte[] abyBuffer = Encoding.UTF8.GetBytes(stValue);
            AddData(abyBuffer);
        }

        internal void AddData(Byte byData)
        {
            this._uiCrc = CalcCRC(this._uiCrc, byData);
        }

        internal void AddData(Byte[] abyData)
        {
            foreach (Byte byData in abyData)
            {
                this._uiCrc = CalcCRC(this._uiCrc, byData);
            }
        }

        internal void AddData(UInt16 sValue)
        {
            // BitConverter produces host byte order; reversing it on a little-endian host gives
            // the most significant byte first.
            Byte[] arBytes = BitConverter.GetBytes(sValue);

            if (this._bigEndian)
            {
                Array.Reverse(arBytes);
            }
            else
            {
                TestHelper.DoNothingButRespectCodingRules();
            }

            this.AddData(arBytes);
        }

        internal void AddData(UInt32 uiValue)
        {
            Byte[] arBytes = BitConverter.GetBytes(uiValue);

            if (this._bigEndian)
            {
                Array.Reverse(arBytes);
            }
            else
            {
                TestHelper.DoNothingButRespectCodingRules();
            }

            this.AddData(arBytes);
        }

        #endregion

        #region Helpers

        
        /// <summary>
        /// Dispatches each byte to the routine for the width chosen at construction.
        /// </summary>
        private uint CalcCRC(uint uiCrc, byte byData)
        {
            if (this._b32bit)
            {
                return CalcCRC32(uiCrc, byData);
            }
            else
            {
                // The cast discards any bits above 16 before the 16-bit routine runs.
                return CalcCRC16((ushort)uiCrc, byData);
            }
        }

        private UInt32 CalcCRC32(UInt32 uiCrc, Byte byData)
        {
            // Processes the byte most significant bit first: when the register's top bit differs
            // from the data's top bit, the register is shifted and XORed with the polynomial,
            // otherwise it is only shifted. From register 0 with data 0x80, the first step gives
            // 0x4EAB in 16-bit mode, while a zero byte into a zero register leaves it zero.
            for (int nBit = 1; nBit <= 8; nBit++)
            {
                if (((uiCrc & 0x8000_0000) == 0x8000_0000) != ((byData & 0x80) == 0x80))
                {
                    uiCrc = (uiCrc << 1) ^ CRC_POLYNOM32;
                }
                else
                {
                    uiCrc = uiCrc << 1;
                }
                // Shifting the data brings its next bit into the top position for the next
                // comparison.
                byData = (Byte)(byData << 1);
            }
            return uiCrc;
        }

        private UInt16 CalcCRC16(UInt16 usCrc, Byte byData)
        {
            for (int nBit = 1; nBit <= 8; nBit++)
            {
                if (((usCrc & 0x8000) == 0x8000) != ((byData & 0x80) == 0x80))
                {
                    // The cast drops the bit shifted out of position 15, which keeps the register
                    // at 16 bits.
                    usCrc = (UInt16)((usCrc << 1) ^ CRC_POLYNOM16);
                }
                else
                {
                    usCrc = (UInt16)(usCrc << 1);
                }
                byData = (Byte)(byData << 1);
            }
            return usCrc;
        }


        #endregion
    }
}
