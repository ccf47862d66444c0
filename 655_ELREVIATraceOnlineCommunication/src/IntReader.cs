/*
 * Consumes four bytes as a little-endian Int32 and returns either that value or the one bit at the
 * configured offset.
 */
using PELTELOR.ElreVia.Utilities;
using System.IO;

namespace ELREVIA.TraceOnlineCommunication
{
	internal class IntReader : ValReaderBase, IValReader
	{
		public IntReader(bool bBitAccess, int nBitOffset)
			: base(bBitAccess, nBitOffset) { }
		public object Read(BinaryReader binReader)
		{
			int rawValue = binReader.ReadInt32();
			return m_bBitAccess ? (object)BitHelper.GetBit(rawValue, m_nBitOffset) : rawValue;
		}
	}
}
