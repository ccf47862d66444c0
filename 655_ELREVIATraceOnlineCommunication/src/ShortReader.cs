/*
 * Consumes two little-endian bytes as an Int16, returning it boxed, or only the offset bit when
 * bit access is set.
 */
using PELTELOR.ElreVia.Utilities;
using System.IO;

namespace ELREVIA.TraceOnlineCommunication
{
	internal class ShortReader : ValReaderBase, IValReader
	{
		public ShortReader(bool bBitAccess, int nBitOffset)
			: base(bBitAccess, nBitOffset) { }
		public object Read(BinaryReader binReader)
		{
			short rawValue = binReader.ReadInt16();
			return m_bBitAccess ? (object)BitHelper.GetBit(rawValue, m_nBitOffset) : rawValue;
		}
	}
}
