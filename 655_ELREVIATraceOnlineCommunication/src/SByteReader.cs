/*
 * Reads one signed byte, advancing the stream by one; the boxed sbyte comes back unless bit access
 * selects a single bit.
 */
using PELTELOR.ElreVia.Utilities;
using System.IO;

namespace ELREVIA.TraceOnlineCommunication
{
	internal class SByteReader : ValReaderBase, IValReader
	{
		public SByteReader(bool bBitAccess, int nBitOffset)
			: base(bBitAccess, nBitOffset) { }
		public object Read(BinaryReader binReader)
		{
			sbyte rawValue = binReader.ReadSByte();
			return m_bBitAccess ? (object)BitHelper.GetBit(rawValue, m_nBitOffset) : rawValue;
		}
	}
}
