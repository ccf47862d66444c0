using System;
using System.Runtime.InteropServices;
using System.Diagnostics;
using System.Text;
using System.Drawing;

using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.VisualPaintCommands
{
	/// <summary>
	/// Helper class for byte stream read operations.
	/// </summary>
	public class ReadHelper
	{
		/// <summary>
		/// Creates a new read helper based on the given data array.
		/// </summary>
		public ReadHelper( byte[] data, bool bIntelByteOrder, uint dwLen ) : this( data, 0, bIntelByteOrder, dwLen )
		{
		}

		/// <summary>
		/// Creates a new read helper based on the given data array.
		/// </summary>
		public ReadHelper( byte[] data, int iStartIndex, bool bIntelByteOrder, uint dwLen )
		{
			// The array is kept by reference and read from iStartIndex; dwLen is only stored for
			// CommandLen and not used to limit reads.
			m_Data = data;
			m_iReadIndex = iStartIndex;
			_bIntelByteOrder = bIntelByteOrder;
			_dwLen = dwLen;
		}

		/// <summary>
		/// Reads a word (2 bytes) from the current read index.
		/// </summary>
		/// <returns>The word that was read</returns>
		public UInt16 ReadWord()
		{
            // Each read first moves the index up to the value's natural boundary, so the stream
            // must have been written with the same padding rules.
            AlignCorrectly(Marshal.SizeOf(typeof(UInt16)));
			// Bytes are put together little-endian and then swapped when the stream is not in
			// Intel order.
			UInt16 us = (UInt16)(m_Data[m_iReadIndex + 1] << 8 | m_Data[m_iReadIndex]);
			if( !_bIntelByteOrder )
				BitHelper.Swap( ref us ); // swap high byte with low byte
			m_iReadIndex += 2;
			return us;
		}

		public Int16 ReadShort()
		{
			return (Int16) ReadWord();
		}

		public int ReadInt()
		{
			return (int) ReadDWord();
		}

		/// <summary>
		/// Reads a byte from the read position.
		/// </summary>
		/// <returns>The byte that was read</returns>
		public byte ReadByte()
		{
			// Single bytes need no alignment and have no byte order.
			byte b = m_Data[m_iReadIndex];
			m_iReadIndex++;
			return b;
		}

		/// <summary>
		/// Reads a double word (4 bytes) from the current read index.
		/// </summary>
		/// <returns>The double word that was read</returns>
		public UInt32 ReadDWord()
		{
            AlignCorrectly(Marshal.SizeOf(typeof(UInt32)));
			// Built little-endian from four bytes. Example: 01 02 03 04 gives 0x04030201 before
			// any swap.
			UInt32 ul = (UInt32) m_Data[m_iReadIndex + 3] << 24 |
				(UInt32) m_Data[m_iReadIndex + 2] << 16 |
				(UInt32) m_Data[m_iReadIndex + 1] << 8 |
				m_Data[m_iReadIndex];
			if( !_bIntelByteOrder )
				BitHelper.Swap( ref ul ); // swap high word with low word, swap bytes within each word
			m_iReadIndex += 4;
			return ul;
		}

		/// <summary>
		/// Reads a long word (8 bytes) from the current read index.
		/// </summary>
		/// <returns>The long word that was read</returns>
		public UInt64 ReadLWord()
		{
            AlignCorrectly(Marshal.SizeOf(typeof(UInt64)));
			// BitConverter uses machine byte order, little-endian on the Windows platforms this
			// runs on, so only non-Intel streams need the swap.
			UInt64 ul = BitConverter.ToUInt64( m_Data, m_iReadIndex );
			if( !_bIntelByteOrder )
				BitHelper.Swap( ref ul ); // swap high dword with low dword, swap bytes within each word
			m_iReadIndex += 8;
			return ul;
		}

        /// <summary>
        /// Reads a REAL (4 bytes) from the current read index and assures that the order of bytes fits to those of the target (i.e. swap order for non-Intel).
        /// </summary>
        /// <returns>The REAL that was read</returns>
        public float ReadReal()
        {
            AlignCorrectly(Marshal.SizeOf(typeof(UInt32)));
            UInt32 ul = BitConverter.ToUInt32(m_Data, m_iReadIndex);
            if (!_bIntelByteOrder)
                BitHelper.Swap(ref ul); // swap high word with low word, swap bytes within each word
            // The swapped bits are turned back into bytes so they can be read as a float without
            // changing the bit pattern.
            float lr = BitConverter.ToSingle(BitConverter.GetBytes(ul), 0);
            m_iReadIndex += 4;
            return lr;
        }

        /// <summary>
        /// Reads a LREAL (8 bytes) from the current read index and assures that the order of bytes fits to those of the target (i.e. swap order for non-Intel).
        /// </summary>
        /// <returns>The LREAL that was read</returns>
        public double ReadLReal()
        {
            AlignCorrectly(Marshal.SizeOf(typeof(UInt64)));
            UInt64 ul = BitConverter.ToUInt64(m_Data, m_iReadIndex);
            if (!_bIntelByteOrder)
                BitHelper.Swap(ref ul); // swap high dword with low dword, swap bytes within each word
            double lr = BitConverter.ToDouble(BitConverter.GetBytes(ul), 0);
            m_iReadIndex += 8;
            return lr;
        }

		/// <summary>
		/// Reads a character string from the current read index.
		/// </summary>
		/// <param name="dwSize">Size of the character string in bytes</param>
		/// <returns>The string that was read</returns>
		public string ReadString( int dwSize , System.Text.Encoding enc )
		{
			// Fixed-size reads check the bounds first, so a bad size throws
			// ArgumentOutOfRangeException without moving the index.
			CheckAvailable( dwSize, "dwSize" );
			string result = enc.GetString( m_Data, m_iReadIndex, dwSize );
			m_iReadIndex += dwSize;
			return result;
		}

		/// <summary>
		/// Only the bytes are read here; decoding is put off until a renderer supplies the UTF-8
		/// setting.
		/// </summary>
		public RawStringHelper ReadRawString( int dwSize, bool bWstring )
		{
			return new RawStringHelper( ReadBytes( dwSize ), IntelByteOrder, bWstring );
		}

		internal byte[] ReadBytes(int dwSize)
		{
			CheckAvailable( dwSize, "dwSize" );
			byte[] readBytes = new byte[dwSize];
			Array.Copy( m_Data, m_iReadIndex, readBytes, 0, dwSize );
			m_iReadIndex += dwSize;
			return readBytes;
		}

		/// <summary>
		/// Reads a wide character string from the current read index.
		/// </summary>
		/// <param name="dwSize">Length of the wide character string to read (measured in characters, not bytes)</param>
		/// <returns>The string that was read</returns>
		public string ReadWString( int dwSize , System.Text.Encoding enc )
		{
			// The size is in characters; it is widened to long before doubling so a large count
			// can't overflow the check.
			CheckAvailable( (long) dwSize * 2, "dwSize" );
			string result = enc.GetString( m_Data, m_iReadIndex, dwSize * 2 );
			m_iReadIndex += dwSize * 2;
			return result;
		}

		/// <summary>
		/// Ignores a certain number of words and increments the read index accordingly.
		/// </summary>
		/// <param name="iCount"></param>
		public void IgnoreWords( int iCount )
		{
			IgnoreBytes( iCount * 2 );
		}

		/// <summary>
		/// Checks that the given number of bytes is available behind the current read index.
		/// </summary>
		private void CheckAvailable( long lCount, string stParamName )
		{
			if( lCount < 0 || lCount > (long) m_Data.Length - m_iReadIndex )
				throw new ArgumentOutOfRangeException( stParamName );
		}

		/// <summary>
		/// Ignores a certain number of bytes and increments the read index accordingly.
		/// </summary>
		/// <param name="iCount"></param>
		public void IgnoreBytes( int iCount )
		{
			// Skipping does no bounds check; a later read past the end fails with the array's own
			// exception.
			m_iReadIndex += iCount;
		}

		/// <summary>
		/// Ignores a certain number of double words and increments the read index accordingly.
		/// </summary>
		/// <param name="iCount"></param>
		public void IgnoreDWords( int iCount )
		{
			IgnoreBytes( iCount * 4 );
		}

		/// <summary>
		/// The used byte order.
		/// </summary>
		public bool IntelByteOrder
		{
			get { return _bIntelByteOrder; }
		}

		/// <summary>
		/// The total length of the command.
		/// </summary>
		public uint CommandLen
		{
			get { return _dwLen; }
		}

		/// <summary>
		/// Current position of the read index in the paint command.
		/// </summary>
		public int ReadIndex
		{
			get { return m_iReadIndex; }
		}

		/// <summary>
		/// Makes some alignment attempt if iAccessSize is greater than the access size of the allowed bytes.
		/// <para>This routine assumes that the iAccessSize given is the actual read size on the plc for the current read. 
		/// Thus, if this routine is called before performing the actual read, the allowed access size must be greater than the given value.</para>
		/// <para>DSP-manual specifies the allowed access size as the real size of the variable e.g. a WORD has 2 bytes.</para>
		/// </summary>
		/// <param name="iAccessSize">actual size of the data type to read. E.g. access wants to read a UINT then input 2 etc. So the input values would be 8,4,2,1 (standard Windows datatypes)</param>
		private void
		AlignCorrectly( int iAccessSize )
		{
			// Only 2, 4 and 8 are aligned; every other size, 1 included, leaves the index as it
			// is.
			if (
				!(
					iAccessSize == 8 ||
					iAccessSize == 4 ||
					iAccessSize == 2
				) ||
				((m_iReadIndex % iAccessSize) == 0)
			)
				return; // quit if parameter invalid or read index already aligned 

			// Moves to the next multiple. Example: index 6 with size 4 goes to 8.
			m_iReadIndex += iAccessSize - (m_iReadIndex % iAccessSize);
			
			Debug.Assert( (m_iReadIndex % iAccessSize) == 0 );	// assure that read index was aligned
		}

		public static Color FromDWord( UInt32 dwColor )
		{
			// The double word is read as 0xAARRGGBB; the top byte becomes alpha.
			return Color.FromArgb( (int) dwColor );
		}

		#region fields

		/// <summary>
		/// Current position of the read index in the paint command.
		/// </summary>
		private int m_iReadIndex;

		/// <summary>
		/// Byte array containing the bytes of the paint command.
		/// </summary>
		private byte[] m_Data;

		/// <summary>
		/// Shall the access to the data assume Intel byte order (e.g. Software) or not (e.g. PLC)?
		/// </summary>
		private bool _bIntelByteOrder;

		private uint _dwLen;

		#endregion

    }
}
