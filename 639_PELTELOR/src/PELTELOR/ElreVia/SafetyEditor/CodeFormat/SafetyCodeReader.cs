using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Text;
using System.IO;

using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.SafetyEditor.InternalCrc;
using PELTELOR.ElreVia.Safety;

namespace PELTELOR.ElreVia.SafetyEditor.CodeFormat
{
	#region class SafetyCodeReader

	[TypeGuid("{E41087E6-C3AF-46CC-88B9-F886F483B5C8}")]
	[ConditionalActivateMessages("AP.Safety")]
	internal class SafetyCodeReader : _3S.ElreVia.SafetyEditor.CodeFormat.ISafetyCodeReader 
	{
		private const int SIZE_OF_DWORD = 4;
		private const int BY_ONE_BYTE = 8;
		private const int BY_TWO_BYTES = 16;
		private const int BY_THREE_BYTES = 24;
		private const int BY_FOUR_BYTES = 32;
		/// <summary>
		/// Object length is the third little-endian dword of an object, at byte 8.
		/// </summary>
		private const long OBJECT_LENGTH_OFFSET = 8;

		private MemoryStream _ms = null;
		private long _lMaxBufferSize = 0;
		private long _lPosStartOfSection = -1;
		private long _lSectionLength = -1;
		private bool _bReady = false;

		#region constructors & destructor

		#region public constructors
		public SafetyCodeReader () : base()
		{
		}

		public SafetyCodeReader (byte[] code)
		{
			this.Initialize(code);
		}
		#endregion

		public void Initialize (byte[] code)
		{
			// Only a buffer whose trailing four-byte CRC matches its content is accepted; this
			// also rejects buffers shorter than four bytes.
			if ((null == code) || !CheckByteArrayAgainstIncludedCrc(code))
			{
				throw new ArgumentOutOfRangeException("code");
			}
			_ms = new MemoryStream(code);
			// The last four bytes hold the CRC, so every read bound stops in front of them.
			_lMaxBufferSize = _ms.Length - 4;
			_lPosStartOfSection = 0;
			_lSectionLength = 0;
			_bReady = true;
		}

		#region private constructors

        #endregion
		#endregion
		
		#region methods

		/// <summary>
		/// Checks if reader was initialized.
		/// </summary>
		/// <exception cref="CodeFormatException">Thrown if reader was not initialized</exception>
		private void CheckIfReady ()
		{
			if (!_bReady)
			{
				throw new CodeFormatException();
			}
		}
		
		/// <summary>
		/// Checks, if there are enough bytes left in the stream.
		/// The check is performed in respect of the last four bytes, that contain the crc.
		/// </summary>
		/// <param name="lLength">Determines how many bytes are wanted</param>
		/// <exception cref="CodeFormatException">Thrown if byte count is too small</exception>
		/// <remarks>
		/// Just checks the maximum size against the position, so it is not guaranteed,
		/// that the read operation will succeed.
		/// </remarks>
		private void CheckIfBufferSufficient (long lLength)
		{
			// Checks against the start of the CRC; a read that ends exactly there is still
			// allowed.
			if ((_ms.Position + lLength) > _lMaxBufferSize)
			{
				throw new CodeFormatException();
			}
		}
		
		/// <summary>
		/// Checks, if the number of read bytes would be in a valid range.
		/// </summary>
		/// <param name="lLength">Number of bytes to be read</param>
		/// <exception cref="CodeFormatException">Thrown if new position is out of range.</exception>
		private void CheckIfSectionLengthSufficient(long lLength)
		{
			if ((_ms.Position + lLength) > (_lPosStartOfSection + _lSectionLength))
			{
				throw new CodeFormatException();
			}
		}

		/// <summary>
		/// Create array of binaries, which each represent a code of one object.
		/// </summary>
		/// <param name="code">Binary array that contains one or more binaries, where each 
		/// represents a code of one object</param>
		/// <returns>List of binaries containing the object code</returns>
		/// <exception cref="CodeFormatException">Thrown if an error in the binaries' structure
		/// is found. In such a case you should assume, that the individual splitting is flawed.</exception>
		internal static List<byte[]> SplitCodeIntoSingleObjects(byte[] code)
		{
			if (null == code)
			{
				throw new ArgumentNullException("code");
			}
			List<byte[]> listBinaries = new List<byte[]>();

			using (MemoryStream ms = new MemoryStream(code))
			{
				long lStart = 0;
				long lObjectLength = 0;
				// Each object starts with three dwords, the third being its length without the
				// trailing CRC, so an object takes length + 4 bytes. A single trailing byte is
				// ignored.
				while (ms.Position < (ms.Length - 1))
				{
					lStart = ms.Position;
					ReadInt32Impl(ms);
					ReadInt32Impl(ms);
					lObjectLength = ReadInt32Impl(ms);
					// A length that overruns the buffer makes ConstrainedCopy throw instead of
					// producing a short object.
					byte[] ab = new byte[lObjectLength + 4];
					Array.ConstrainedCopy(code, (int)lStart, ab, 0, ab.Length);
					
					if (!CheckByteArrayAgainstIncludedCrc(ab))
					{
						throw new ArgumentOutOfRangeException("code");
					}
					
					listBinaries.Add(ab);
					// Moves on by the declared length rather than by what was read, so the next
					// object starts right after this CRC.
					ms.Position = lStart + lObjectLength + 4;
				}
			}
			return listBinaries;
		}
		
		internal static bool CheckByteArrayAgainstIncludedCrc(byte[] dataAndCrc)
		{
			if ((null == dataAndCrc) || (dataAndCrc.Length < 4))
			{
				throw new ArgumentNullException("dataAndCrc");
			}
			
			uint uIncludedCrc = GetIncludedCrcFromByteArray(dataAndCrc);
			byte[] abData = new byte[dataAndCrc.Length - 4];
			Array.ConstrainedCopy(dataAndCrc, 0, abData, 0, abData.Length);

			SafetyCrcCalculator sc = new SafetyCrcCalculator();
			uint uCrc = sc.CalculateEther32Crc(0, abData);

			return (uCrc == uIncludedCrc);
		}
	
		private static uint GetIncludedCrcFromByteArray(byte[] dataAndCrc)
		{
			Debug.Assert((null != dataAndCrc) && (!(dataAndCrc.Length < 4)));
			byte[] abCrc = new byte[4];
			Array.ConstrainedCopy(dataAndCrc, dataAndCrc.Length - 4, abCrc, 0, 4);
			return ConvertByteArrayToUIntCrc(abCrc);
		}
		
		private static uint ConvertByteArrayToUIntCrc(byte[] abCrc)
		{
			Debug.Assert((null != abCrc) && (4 == abCrc.Length));
			// The CRC is stored little-endian: bytes 78 56 34 12 give 0x12345678.
			return (uint)((abCrc[0])|(abCrc[1]<<8)|(abCrc[2]<<16)|(abCrc[3]<<24));
		}
		#endregion

		#region properties and fields
		#region internal properties

		/// <summary>
		/// Read current position
		/// </summary>
		/// <remarks>
		/// Only for testing purpose.
		/// </remarks>
		internal int Position
		{
			get
			{
				if (null == _ms)
				{
					return -1;
				}
				else
				{
					Debug.Assert(_ms.Position <= 0x7fffffff);
					return (int)(_ms.Position);
				}
			}
		}
		#endregion
		#endregion
		#region ISafetyCodeReader Members

		/// <summary>
		/// Jump to start of next code section.
		/// </summary>
		public int ReadSectionTag()
		{
			CheckIfReady();
			CheckIfBufferSufficient(BY_ONE_BYTE);

			// Any unread rest of the current section is skipped; having read past its end means
			// the format is broken.
			if (_ms.Position < (_lPosStartOfSection+_lSectionLength))
			{
				_ms.Position = (_lPosStartOfSection+_lSectionLength);
			}
			else if (_ms.Position > (_lPosStartOfSection+_lSectionLength))
			{
				throw new CodeFormatException();
			}
			else
			{
				CodeFormatHelper.DoNothingButRespectCodingRules();
			}

			_lPosStartOfSection = _ms.Position;
			int nSectionTag = ReadInt32();
			// The length dword is only peeked at, so it is still the next value read after the
			// tag.
			_lSectionLength = PeekNextDword();
			return nSectionTag;
		}

		private int PeekNextDword()
		{
			CheckIfReady();
			CheckIfBufferSufficient(SIZE_OF_DWORD);

			long lPosTemp = _ms.Position;
			long lSectionLength = ReadInt32();
			_ms.Position = lPosTemp;
			return (int)lSectionLength;
		}
		/// <summary>
		/// Reads the "object length" of an object.
		/// </summary>
		/// <remarks>
		/// Must be called with the stream just at the position after the first BOOL flag!
		/// Must be the first call after a call of <see cref="ReadSectionTag"/>
		/// </remarks>
		public int ReadObjectLength()
		{
			CheckIfReady();
			CheckIfBufferSufficient(SIZE_OF_DWORD);
			CheckIfSectionLengthSufficient(SIZE_OF_DWORD);
			
			// Valid only right after the first section tag, when the stream is at byte 8;
			// properties follow at 16 and the content CRC at 0x14.
			if (_ms.Position != OBJECT_LENGTH_OFFSET)
			{
				throw new CodeFormatException();
			}
			
			return ReadInt32();
		}

		/// <summary>
		/// Reads the object properties of an object.
		/// </summary>
		/// <remarks>
		/// Must be called with the stream just at the position after the first BOOL flag!
		/// Must be the first call after a call of <see cref="ReadObjectLength"/>
		/// </remarks>
		public int ReadObjectProperties()
		{
			CheckIfReady();
			CheckIfBufferSufficient(SIZE_OF_DWORD);
			CheckIfSectionLengthSufficient(SIZE_OF_DWORD);
			
			if (_ms.Position != (BY_TWO_BYTES))
			{
				throw new CodeFormatException();
			}
			
			return ReadInt32();
		}

		/// <summary>
		/// Reads the content CRC of an object.
		/// </summary>
		/// <remarks>
		/// Must be called with the stream just at the position after the first BOOL flag!
		/// Must be the first call after a call of <see cref="ReadObjectProperties"/>
		/// </remarks>
		public int ReadContentCrc()
		{
			CheckIfReady();
			CheckIfBufferSufficient(SIZE_OF_DWORD);
			CheckIfSectionLengthSufficient(SIZE_OF_DWORD);
			
			if (_ms.Position != (0x14))
			{
				throw new CodeFormatException();
			}

			return ReadInt32();
		}
		
		/// <summary>
		/// Reads the overall CRC of an object.
		/// </summary>
		/// <remarks>
		/// Can be called at any position, the stream position is restored afterwards.
		/// </remarks>
		public int ReadOverallCrc()
		{
			CheckIfReady();
			long lPosTemp = _ms.Position;
			try
			{
				// The overall CRC is the last dword, and the stored object length must equal its
				// offset, that is the buffer length minus four.
				_ms.Position = _lMaxBufferSize;
				int nOverallCrc = ReadInt32();
				_ms.Position = OBJECT_LENGTH_OFFSET;
				int nObjectLength = ReadInt32();
				if (_lMaxBufferSize != nObjectLength)
				{
					throw new CodeFormatException();
				}
				return nOverallCrc;
			}
			finally
			{
				// The caller's position is restored even when the check throws.
				_ms.Position = lPosTemp;
			}
		}

		public void ReadStringEntry(out int nStringId, out int nEntryLength, out bool bIsComponent)
		{
			CheckIfReady();
			CheckIfBufferSufficient(SIZE_OF_DWORD);
			CheckIfSectionLengthSufficient(SIZE_OF_DWORD);

			long lPosTemp = _ms.Position;
			
			int nDWord = ReadInt32();
			
			bIsComponent = ((nDWord & 0x80000000) != 0);
			// Bits 16 to 25 give the entry length in bytes, bit 31 the component flag and the low
			// 16 bits the id; ids from 0x8100 up are rejected.
			nEntryLength = (nDWord & 0x03ff0000)>>BY_TWO_BYTES;
			nStringId = nDWord & 0x0000ffff;
			
			if (nStringId >= 0x8100)
			{	// too big
				// Every rejection rewinds to the entry start, so a failed read consumes nothing.
				_ms.Position = lPosTemp;
				throw new CodeFormatException();
			}
			if ((bIsComponent) && (8 != nEntryLength))
			{
				_ms.Position = lPosTemp;
				throw new CodeFormatException();
			}
			if ((0 != (nEntryLength % 4)))
			{
				_ms.Position = lPosTemp;
				throw new CodeFormatException();
			}
		}

		public void ReadComponent(out int nCompoXId, out int nCompoYId)
		{
			CheckIfReady();
			CheckIfBufferSufficient(SIZE_OF_DWORD);
			CheckIfSectionLengthSufficient(SIZE_OF_DWORD);

			int nDWord = ReadInt32();

			nCompoXId = (nDWord >> BY_TWO_BYTES) & 0xffff;
			nCompoYId = nDWord & 0xffff;
		}
		
		public string ReadString(int nLength)
		{
			// The length must be a multiple of four, so in practice it is at most 1016 bytes.
			if ((nLength < 0) || (nLength > 1019) || (0 != (nLength % 4)))
			{
				throw new ArgumentOutOfRangeException("nLength");
			}

			CheckIfReady();
			CheckIfBufferSufficient(nLength);
			CheckIfSectionLengthSufficient(nLength);

			byte[] abString = new byte[nLength];
			_ms.Read(abString, 0, nLength);
			string stTemp = Encoding.UTF8.GetString(abString);
			// Trailing NUL padding is trimmed; NULs inside the string are kept.
			while (((stTemp.Length > 0) && (stTemp[stTemp.Length-1] == '\x0')))
			{
				stTemp = stTemp.Substring(0, stTemp.Length -1);
			}
			return stTemp;
		}
		
		public void ReadValueEntry(out int nValueId, out int nBinaryValue, out int nValueInfo
			, out int nLayoutInfo)
		{
			CheckIfReady();
			CheckIfBufferSufficient(4*SIZE_OF_DWORD);
			CheckIfSectionLengthSufficient(4*SIZE_OF_DWORD);
			
			nValueId = ReadInt32();
			nBinaryValue = ReadInt32();
			nValueInfo = ReadInt32();
			nLayoutInfo = ReadInt32();
		}
		
		public void ReadDeclarationEntry (out int nDeclCodeAndCommentRef, out int nTypeOrInitAndNameRef)
		{
			CheckIfReady();
			CheckIfBufferSufficient(2*SIZE_OF_DWORD);
			CheckIfSectionLengthSufficient(2*SIZE_OF_DWORD);
			
			nDeclCodeAndCommentRef = ReadInt32();
			nTypeOrInitAndNameRef = ReadInt32();
		}

		public void ReadCheckerParameters (out int nWarningFlags, out int nMaxNumSignificantCharacters
			, out int nMaxNumUserDeclarations, out int nMaxNumNetworks
			, out int nMaxNumCalls)
		{
			CheckIfReady();
			CheckIfBufferSufficient(5*SIZE_OF_DWORD);
			CheckIfSectionLengthSufficient(5*SIZE_OF_DWORD);
			nWarningFlags = ReadInt32();
			nMaxNumSignificantCharacters = ReadInt32();
			nMaxNumUserDeclarations = ReadInt32();
			nMaxNumNetworks = ReadInt32();
			nMaxNumCalls = ReadInt32();
		}
		
		public void ReadObjectEntry (out int nNameRef, out int nTypeRef, out int nVersionRef
			, out int nDomainRef, out uint uContentCrc)
		{
			CheckIfReady();
			CheckIfBufferSufficient(5*SIZE_OF_DWORD);
			CheckIfSectionLengthSufficient(5*SIZE_OF_DWORD);
			nNameRef = ReadInt32();
			nTypeRef = ReadInt32();
			nVersionRef = ReadInt32();
			nDomainRef = ReadInt32();
			uContentCrc = (uint)ReadInt32();
		}
		
		public void ReadCodeLine (out int nCode, out int nArg)
		{
			CheckIfReady();
			CheckIfBufferSufficient(SIZE_OF_DWORD);
			CheckIfSectionLengthSufficient(SIZE_OF_DWORD);
			
			int nDWord = ReadInt32();
			SplitOneThree(nDWord, out nCode, out nArg);
		}
		
		public byte[] ReadFileStream (int nEffectiveLength, int nPaddingBytes)
		{
			CheckIfReady();
			// The bound checks run before the argument checks, so a negative length can pass them
			// and then fail below with ArgumentOutOfRangeException.
			CheckIfBufferSufficient(nEffectiveLength+nPaddingBytes);
			CheckIfSectionLengthSufficient(nEffectiveLength+nPaddingBytes);

			if ((nPaddingBytes < 0) || (nPaddingBytes > 3))
			{
				throw new ArgumentOutOfRangeException("nPaddingBytes");
			}
			
			// Padding must bring the end onto a four-byte boundary; zero padding is allowed at any
			// position.
			if ((nPaddingBytes > 0) && (0 != ((_ms.Position+nEffectiveLength+nPaddingBytes)%4)))
			{
				throw new ArgumentOutOfRangeException("nPaddingBytes");
			}

			if ((nEffectiveLength < 0))
			{
				throw new ArgumentOutOfRangeException("nEffectiveLength");
			}
			
			byte[] abFileStream = new byte[nEffectiveLength];
			_ms.Read(abFileStream, 0, nEffectiveLength);
			_ms.Position += nPaddingBytes;
			return abFileStream;
		}
		
		public DateTime ReadDateTime ()
		{
			CheckIfReady();
			CheckIfBufferSufficient(2*SIZE_OF_DWORD);
			CheckIfSectionLengthSufficient(2*SIZE_OF_DWORD);
			
			long lPosTemp = _ms.Position;
			
			// The high dword comes first. The low dword is masked so its sign bit does not spill
			// into the upper half.
			long lTimeHi = (((long)ReadInt32())<<BY_FOUR_BYTES)&unchecked((long)0xffffffff00000000L);
			long lTimeLow = ReadInt32()&0x00000000ffffffffL;
			try
			{
				// An invalid binary DateTime rewinds both dwords and is reported as a format
				// error.
				return DateTime.FromBinary(lTimeHi+lTimeLow);
			}
			catch (ArgumentException)
			{
				_ms.Position = lPosTemp;
				throw new CodeFormatException();
			}
		}

		public void JumpToStartOfSection()
		{
			CheckIfReady();
			// Only allowed once per section: the length is cleared, so a second call throws until
			// ReadSectionTag runs again.
			if (0 == _lSectionLength)
			{
				throw new CodeFormatException();
			}
			_ms.Position = _lPosStartOfSection;
			_lSectionLength = 0;
		}

		#endregion
		#region private methods

		public int ReadInt32()
		{
			CheckIfReady();
			// Checks only that the position has not passed the CRC start, not that four more bytes
			// are there.
			CheckIfBufferSufficient(0);
			return ReadInt32Impl(_ms);
		}

		private static int ReadInt32Impl(MemoryStream ms)
		{
			// Little-endian. At the end of the stream ReadByte returns -1, which turns the whole
			// result into -1.
			return (ms.ReadByte()|(ms.ReadByte()<<BY_ONE_BYTE)|(ms.ReadByte()<<BY_TWO_BYTES)
				|(ms.ReadByte()<<BY_THREE_BYTES));
		}
		
		private static void SplitOneThree(int nDWord, out int nOne, out int nThree)
		{
			// The top byte is the op code and the low three bytes its argument: 0x12ABCDEF gives
			// 0x12 and 0xABCDEF.
			nOne = (nDWord>>BY_THREE_BYTES)&0xff;
			nThree = nDWord & 0x00ffffff;
		}
		#endregion
	}
	#endregion
}
