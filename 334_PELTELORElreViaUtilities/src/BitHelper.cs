using System.Runtime.InteropServices;

namespace PELTELOR.ElreVia.Utilities
{
	/// <summary>
	/// Reads and sets single bits of integral values (the trace readers of part 655 extract
	/// bit-addressed values with it; part 098 sets the core bits of its task groups).
	/// </summary>
	public static class BitHelper
	{
		/// <summary>Bit nBit of the value, counted from the least significant bit.</summary>
		public static bool GetBit(long nValue, int nBit)
		{
			return GetBit((ulong)nValue, nBit);
		}

		/// <summary>Bit nBit of the value, counted from the least significant bit.</summary>
		public static bool GetBit(ulong ulValue, int nBit)
		{
			return ((ulValue >> nBit) & 1UL) != 0;
		}

		/// <summary>Sets or clears bit nBit of the value, counted from the least significant bit.</summary>
		public static void SetBit(ref uint uiValue, int nBit, bool bSet)
		{
			if (bSet)
				uiValue |= 1u << nBit;
			else
				uiValue &= ~(1u << nBit);
		}

		public static byte LoByte(ushort usValue) => (byte)(usValue & 0xFF);

		public static byte HiByte(ushort usValue) => (byte)(usValue >> 8);

		public static ushort LoWord(uint uiValue) => (ushort)(uiValue & 0xFFFF);

		public static ushort HiWord(uint uiValue) => (ushort)(uiValue >> 16);

		/// <summary>Reverses the byte order of the value (the hex file writes big-endian targets with it).</summary>
		public static void Swap(ref ushort usValue)
		{
			usValue = (ushort)((usValue << 8) | (usValue >> 8));
		}

		public static void Swap(ref uint uiValue)
		{
			uiValue = (uiValue << 24) | ((uiValue & 0xFF00) << 8) | ((uiValue >> 8) & 0xFF00) | (uiValue >> 24);
		}

		// Named by the paint commands' reader (667) for 64-bit values.
		public static void Swap(ref ulong ulValue)
		{
			uint lo = (uint)ulValue, hi = (uint)(ulValue >> 32);
			Swap(ref lo);
			Swap(ref hi);
			ulValue = ((ulong)lo << 32) | hi;
		}
	}

	/// <summary>
	/// One 64-bit storage seen as its parts, so a value's bit pattern is read as another type
	/// (part 655 sends a float's bits as an unsigned integer).
	/// </summary>
	[StructLayout(LayoutKind.Explicit)]
	public struct Int64Union
	{
		[FieldOffset(0)]
		public float m_float;

		[FieldOffset(0)]
		public uint m_uint0;

		[FieldOffset(0)]
		public long m_long;

		[FieldOffset(0)]
		public int m_int0;

		[FieldOffset(4)]
		public int m_int1;

		[FieldOffset(0)]
		public ulong m_ulong;

		[FieldOffset(4)]
		public ushort m_ushort2;

		// Read by the code generators (268, 264): the parts of a double and of two floats.
		[FieldOffset(0)]
		public double m_double;

		[FieldOffset(4)]
		public float m_float1;

		[FieldOffset(4)]
		public uint m_uint1;

		/// <summary>Writes the 8 bytes, least significant first, into bytes.</summary>
		public void GetBytes(byte[] bytes)
		{
			for (int i = 0; i < 8; i++)
				bytes[i] = (byte)(m_ulong >> (8 * i));
		}

		/// <summary>A union with all bits zero.</summary>
		public static Int64Union Empty()
		{
			return new Int64Union();
		}
	}
}
