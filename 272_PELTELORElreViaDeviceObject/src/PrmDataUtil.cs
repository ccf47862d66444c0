namespace PELTELOR.ElreVia.DeviceObject
{
	/// <summary>
	/// Reads and writes values at bit positions in a parameter's data image: bit 0 is the lowest bit
	/// of byte 0, values little endian (written from its callers, the CIP editor 034 and 035).
	/// </summary>
	public static class PrmDataUtil
	{
		/// <summary>Copies the lowest nBitSize bits of value into data from bit nBitOffset on.</summary>
		public static void SetValue(byte[] data, int nBitOffset, byte[] value, int nBitSize)
		{
			for (int i = 0; i < nBitSize; i++)
			{
				bool bSet = i / 8 < value.Length && (value[i / 8] & (1 << (i % 8))) != 0;
				int nBit = nBitOffset + i;
				if (bSet)
					data[nBit / 8] |= (byte)(1 << (nBit % 8));
				else
					data[nBit / 8] &= (byte)~(1 << (nBit % 8));
			}
		}

		/// <summary>The nBitSize bits of data from bit nBitOffset on, in (nBitSize + 7) / 8 bytes.</summary>
		public static byte[] GetValue(byte[] data, int nBitOffset, int nBitSize)
		{
			var value = new byte[(nBitSize + 7) / 8];
			for (int i = 0; i < nBitSize; i++)
			{
				int nBit = nBitOffset + i;
				if ((data[nBit / 8] & (1 << (nBit % 8))) != 0)
					value[i / 8] |= (byte)(1 << (i % 8));
			}
			return value;
		}

		public static void SetLongValue(byte[] data, int nBitOffset, long lValue, int nBitSize)
		{
			SetValue(data, nBitOffset, System.BitConverter.GetBytes(lValue), nBitSize);
		}
	}
}
