/*
 * Holds one copy request: source and destination instance and offset, plus a byte count.
 */
namespace PELTELOR.ElreVia.Ethercat
{
    internal class CopyFSoEData
    {
        public uint uiSrcInstance;
        public uint uiSrcOffset;
        public uint uiDstInstance;
        public uint uiDstOffset;
        public uint uiByteLength;
    }
}
