/*
 * Holds the four-byte software revision found inside record IM0. It is a character prefix followed
 * by three numeric bytes, which Read takes in that order.
 */
using PELTELOR.ElreVia.ProfinetIO.Scan;
using System;
using System.Text;

namespace PELTELOR.ElreVia.ProfinetIO.PNStructures
{
    class IM_Software_Revision
    {
        public char SWRevisionPrefix
        {
            get => _SWRevisionPrefix;
            set => _SWRevisionPrefix = value;
        }
        private char _SWRevisionPrefix;    //IM_SWRevision_Prefix, Valid values are: V for official version, P for prototype version, D for test versions

        public byte IM_SWRevision_Functional_Enhancement
        {
            get => _IM_SWRevision_Functional_Enhancement;
            set => _IM_SWRevision_Functional_Enhancement= value;
        }
        private byte _IM_SWRevision_Functional_Enhancement;       //Range is 0 to 99       

        public byte IM_SWRevision_Bug_Fix
        {
            get => _IM_SWRevision_Bug_Fix;
            set => _IM_SWRevision_Bug_Fix = value;
        }
        private byte _IM_SWRevision_Bug_Fix;      //Range is 0 to 99

        public byte IM_SWRevision_Internal_Change
        {
            get => _IM_SWRevision_Internal_Change;
            set => _IM_SWRevision_Internal_Change = value;
        }
        private byte _IM_SWRevision_Internal_Change;      //Range is 0 to 99

        /// <summary>
        /// Copies the three revision bytes without checks, so values outside the 0 to 99 ranges
        /// noted on the fields pass through unchanged.
        /// </summary>
        internal static IM_Software_Revision Read(ByteData byteData)
        {
            IM_Software_Revision version = new IM_Software_Revision();

            // The single byte is decoded as ASCII and its first character kept. With the default
            // ASCII encoding, a byte above 0x7F decodes to '?'.
            version.SWRevisionPrefix = Encoding.ASCII.GetString(byteData.ReadBytes(1))[0];
            version.IM_SWRevision_Functional_Enhancement = byteData.ReadByte();
            version.IM_SWRevision_Bug_Fix = byteData.ReadByte();
            version.IM_SWRevision_Internal_Change = byteData.ReadByte();

            return version;
        }
    }
}
