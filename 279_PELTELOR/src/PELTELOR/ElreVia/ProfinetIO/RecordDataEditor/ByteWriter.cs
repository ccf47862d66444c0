/*
 * Collects numbers as big-endian bytes in a memory stream. ToArray returns them and disposes the
 * stream, so it ends the writer's use.
 */
using System;
using System.IO;

namespace PELTELOR.ElreVia.ProfinetIO.RecordDataEditor
{
	internal class ByteWriter
	{
		readonly MemoryStream memStream = new MemoryStream();
		internal void WriteNumber(IConvertible numericValue)
		{
			byte[] array = ValueEncoder.GetBytes(numericValue);
			if (BitConverter.IsLittleEndian)
			{
				Array.Reverse(array);
			}
			this.memStream.Write(array, 0, array.Length);
		}

		internal byte[] ToArray()
		{
			var outArray = memStream.ToArray();
			memStream.Dispose();
			return outArray;
		}
	}
}
