/*
 * Reads one unsigned 16-bit value from a binary stream and returns either that value or a single
 * bit of it.
 */
using System;
using System.IO;

namespace ELREVIA.TraceOnlineCommunication {
	class UShortReader : ValReaderBase, IValReader {
		public UShortReader(bool bBitAccess, int nBitOffset) : base(bBitAccess, nBitOffset) {
		}

		public object Read(BinaryReader binReader) {
		    // Consumes two little-endian bytes and throws EndOfStreamException if the stream ends
		    // first.
		    UInt16 nValue = binReader.ReadUInt16();
		    // With bit access on, the value is widened to UInt32 for BitHelper.GetBit; otherwise
		    // the UInt16 is returned boxed.
		    return m_bBitAccess ? PELTELOR.ElreVia.Utilities.BitHelper.GetBit((UInt32)nValue, m_nBitOffset) : (object)nValue;
        }
	}
}
