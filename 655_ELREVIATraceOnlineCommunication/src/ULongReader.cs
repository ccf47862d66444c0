/*
 * Reads eight bytes as an unsigned 64-bit value; with bit access on, the result is replaced by the
 * bit at the offset.
 */
using PELTELOR.ElreVia.Utilities;
using System.IO;

namespace ELREVIA.TraceOnlineCommunication
{
	internal class ULongReader : ValReaderBase, IValReader
	{
		public ULongReader(bool bBitAccess, int nBitOffset)
			: base(bBitAccess, nBitOffset) { }
		public object Read(BinaryReader binReader)
		{
			ulong rawValue = binReader.ReadUInt64();
			return m_bBitAccess ? (object)BitHelper.GetBit(rawValue, m_nBitOffset) : rawValue;
		}
	}
}
