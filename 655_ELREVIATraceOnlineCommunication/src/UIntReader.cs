/*
 * Reads four bytes as an unsigned integer and returns it boxed or reduced to one bit.
 */
using PELTELOR.ElreVia.Utilities;
using System.IO;

namespace ELREVIA.TraceOnlineCommunication
{
	internal class UIntReader : ValReaderBase, IValReader
	{
		public UIntReader(bool bBitAccess, int nBitOffset)
			: base(bBitAccess, nBitOffset) { }
		public object Read(BinaryReader binReader)
		{
			// If fewer than four bytes remain, this throws EndOfStreamException.
			uint rawValue = binReader.ReadUInt32();
			return m_bBitAccess ? (object)BitHelper.GetBit(rawValue, m_nBitOffset) : rawValue;
		}
	}
}
