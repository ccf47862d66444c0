/*
 * Reads one byte and returns it, or only the bit chosen by the base settings.
 */
using PELTELOR.ElreVia.Utilities;
using System.IO;

namespace ELREVIA.TraceOnlineCommunication
{
	internal class ByteReader : ValReaderBase, IValReader
	{
		public ByteReader(bool bBitAccess, int nBitOffset)
			: base(bBitAccess, nBitOffset) { }
		public object Read(BinaryReader binReader)
		{
			byte rawValue = binReader.ReadByte();
			// Casting to object gives both branches of the conditional one common type.
			return m_bBitAccess ? (object)BitHelper.GetBit(rawValue, m_nBitOffset) : rawValue;
		}
	}
}
