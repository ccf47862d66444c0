/*
 * Holds the two-byte IM version that IM0 reads, major byte first, then minor.
 */
using PELTELOR.ElreVia.ProfinetIO.Scan;

namespace PELTELOR.ElreVia.ProfinetIO.PNStructures
{
    class IM_Version
    {
        public byte IM_Version_Major
        {
            get => _IM_Version_Major;
            set => _IM_Version_Major= value;
        }
        private byte _IM_Version_Major;      //Major version of the IM revision

        public byte IM_Version_Minor
        {
            get => _IM_Version_Minor;
            set => _IM_Version_Minor = value;
        }
        private byte _IM_Version_Minor;      //Minor version of the IM revision


        /// <summary>
        /// Consumes exactly two bytes from the shared reader, so the caller's next read starts
        /// right after the minor version.
        /// </summary>
        internal static IM_Version Read(ByteData byteData)
        {
            IM_Version version = new IM_Version();

            version.IM_Version_Major = byteData.ReadByte();

            version.IM_Version_Minor = byteData.ReadByte();

            return version;
        }
    }
}
