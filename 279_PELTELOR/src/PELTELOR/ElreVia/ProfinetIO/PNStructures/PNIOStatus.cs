/*
 * Wraps a 32-bit status value and splits it into four bytes, most significant first. For example,
 * 0x12345678 gives ErrorCode 0x12, ErrorDecode 0x34, ErrorCode1 0x56 and ErrorCode2 0x78.
 */
namespace PELTELOR.ElreVia.ProfinetIO.PNStructures
{
    class PNIOStatus
    {
        internal uint pnioStatus;
        internal PNIOStatus(uint pnioStatus)
        {
            this.pnioStatus = pnioStatus;
        }

        internal byte ErrorCode
        {
            get { return (byte)((pnioStatus >> 24) & 0xFF); }
        }
        internal byte ErrorDecode
        {
            get { return (byte)((pnioStatus >> 16) & 0xFF); }
        }
        internal byte ErrorCode1
        {
            get { return (byte)((pnioStatus >> 8) & 0xFF); }
        }
        internal byte ErrorCode2
        {
            get { return (byte)(pnioStatus & 0xFF); }
        }
    }
}
