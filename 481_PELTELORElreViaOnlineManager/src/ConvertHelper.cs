using System;
using System.Collections.Generic;
using System.Text;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.OnlineManager
{
    class ConvertHelper
    {
        private readonly Boolean _bPritatro;

        /// <summary>
        /// constructor
        /// </summary>
        /// <param name="bPritatro">true if the platform is a pritatro</param>
        public ConvertHelper(Boolean bPritatro)
        {
            _bPritatro = bPritatro;
        }

        /// <summary>
        /// Converts the id (e.g. "00 01 00 04") to a number (e.g. 65540).
        /// </summary>
        /// <param name="stId">The id.</param>
        /// <returns>Returns the number representation.</returns>
        public uint ConvertIdToNumber(string stId)
        {
            // Spaces are removed and the hex digits parsed, for example "00 01 00 04" gives
            // 0x00010004 = 65540. An all-zero id trims to an empty string and gives zero.
            string stHex = stId.Replace(" ", String.Empty).TrimStart(new char[] { '0' });
            if (stHex.Length == 0)
                return 0;
            return Convert.ToUInt32(stHex,16);
        }

        /// <summary>
        /// Converts the version (e.g. "V 3.5.0.0") to a number (e.g. 59768832).
        /// </summary>
        /// <param name="stVersion">The version.</param>
        /// <returns>Returns the number representation.</returns>
        public static uint ConvertVersionToNumber(string stVersion)
        {
            uint uiVersionNumber;

            try
            {
                if (stVersion.StartsWith("V"))
                    stVersion = stVersion.Remove(0, 1);

                string[] sVersionArea = stVersion.Split('.');
                byte b1 = byte.Parse(sVersionArea[0]);
                byte b2 = byte.Parse(sVersionArea[1]);
                byte b3 = byte.Parse(sVersionArea[2]);
                byte b4 = byte.Parse(sVersionArea[3]);
                uiVersionNumber = ((uint)b1 << 24) | ((uint)b2 << 16) | ((uint)b3 << 8) | (uint)b4;
            }
            catch
            {
                uiVersionNumber = 0;
            }


            return uiVersionNumber;

        }

        /// <summary>
        /// Converts an uint32_t to the byte order of the given platform and write it to 
        /// the <code>BinaryWriter</code>.
        /// </summary>
        /// <param name="writer">The specified writer.</param>
        /// <param name="uiValue">The uint32_t value.</param>
        public void WriteUint32(System.IO.BinaryWriter writer, uint uiValue)
        {
            writer.Write(ConvertUint32(uiValue));
        }

        /// <summary>
        /// Converts an uin16_t to the byte order of the given platform and write it to 
        /// the <code>BinaryWriter</code>.
        /// </summary>
        /// <param name="writer">The specified writer.</param>
        /// <param name="usValue">The uint16_t value.</param>
        public void WriteUint16(System.IO.BinaryWriter writer, ushort usValue)
        {
            writer.Write(ConvertUint16(usValue));
        }

        /// <summary>
        /// Converts an uint32_t to the byte order of the given platform
        /// </summary>
        /// <returns>Returns the byte array with the uint32_t value.</returns>
        public byte[] ConvertUint32(uint uiValue)
        {
            Swapper ds = new Swapper(_bPritatro);
            // The value is swapped before BitConverter, whose output follows the host byte order,
            // so the bytes come out in the target's order.
            uiValue = ds.Swap(uiValue);
            return BitConverter.GetBytes(uiValue);
        }

        /// <summary>
        /// Converts an uint16_t to the byte order of the given platform
        /// </summary>
        /// <returns>Returns the byte array with the uint16_t value.</returns>
        public byte[] ConvertUint16(ushort usValue)
        {
            Swapper ds = new Swapper(_bPritatro);
            usValue = ds.Swap(usValue);
            return BitConverter.GetBytes(usValue);
        }

        /// <summary>
        /// Swaps the byte array.
        /// </summary>
        /// <param name="abByte">The ab byte.</param>
        /// <returns>Returns the swapped byte array.</returns>
        public static byte[] SwapByteArray(byte[] abByte)
        {
            byte[] abByteSwapped = new byte[abByte.Length];

            int iLow = 0;
            int iHigh = abByte.Length - 1;
            // Reverses the bytes into a new array and leaves the input unchanged; an empty array
            // gives an empty array.
            while (iLow < abByte.Length)
            {
                abByteSwapped[iHigh] = abByte[iLow]; 
                iLow++;
                iHigh--;
            }

            return abByteSwapped;
        }

    }
}
