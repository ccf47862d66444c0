/*
 * Consumes eight bytes as a little-endian Int64; with bit access on, it returns only the bit at
 * the configured offset.
 */
using PELTELOR.ElreVia.Utilities;
using System.IO;

namespace ELREVIA.TraceOnlineCommunication
{
	internal class LongReader : ValReaderBase, IValReader
	{
		public LongReader(bool bBitAccess, int nBitOffset)
			: base(bBitAccess, nBitOffset) { }
		public object Read(BinaryReader binReader)
		{
			long rawValue = binReader.ReadInt64();
			return m_bBitAccess ? (object)BitHelper.GetBit(rawValue, m_nBitOffset) : rawValue;
		}
	}
}
