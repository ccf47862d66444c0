using System.Runtime.InteropServices;

namespace PELTELOR.ElreVia.Utilities
{
	/// <summary>
	/// One 32-bit storage seen as its parts (the code generators 268 and 264 write immediates and
	/// float constants with it, least significant byte first).
	/// </summary>
	[StructLayout(LayoutKind.Explicit)]
	public struct Int32Union
	{
		[FieldOffset(0)]
		public int m_int;

		[FieldOffset(0)]
		public uint m_uint;

		[FieldOffset(0)]
		public float m_float;

		/// <summary>Writes the 4 bytes, least significant first, into bytes at nOffset.</summary>
		public void ToArray(int nOffset, byte[] bytes)
		{
			for (int i = 0; i < 4; i++)
				bytes[nOffset + i] = (byte)(m_uint >> (8 * i));
		}

		/// <summary>Writes the 4 bytes, least significant first, into bytes.</summary>
		public void GetBytes(byte[] bytes)
		{
			ToArray(0, bytes);
		}
	}

	/// <summary>One 16-bit storage seen as its parts.</summary>
	[StructLayout(LayoutKind.Explicit)]
	public struct Int16Union
	{
		[FieldOffset(0)]
		public ushort m_ushort;

		/// <summary>Writes the 2 bytes, least significant first, into bytes at nOffset.</summary>
		public void ToArray(int nOffset, byte[] bytes)
		{
			bytes[nOffset] = (byte)m_ushort;
			bytes[nOffset + 1] = (byte)(m_ushort >> 8);
		}
	}

	/// <summary>
	/// The four bytes of an int in this machine's byte order (the 386 code generator's disassembler (268) reads a
	/// code offset from the bytes of a load instruction with it).
	/// </summary>
	[StructLayout(LayoutKind.Explicit)]
	public struct IntegerUnion
	{
		[FieldOffset(0)] public int m_int0;
		[FieldOffset(0)] public byte m_byte0;
		[FieldOffset(1)] public byte m_byte1;
		[FieldOffset(2)] public byte m_byte2;
		[FieldOffset(3)] public byte m_byte3;
	}
}
