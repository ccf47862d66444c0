/*
 * Parses a service reply: a fixed header followed by a sequence of tags, each made of an MBUI id,
 * an MBUI content length and the content. ServiceReader reads and checks the header in its
 * constructor, positions the stream at the content and then enumerates the top-level tags itself.
 * Each ServiceTagReader is either a data tag with bounds-checked typed reads or, when bit 0x80 of
 * its id is set, a complex tag that enumerates its subtags the same way. All readers share the
 * root's single stream position, so moving to the next tag first skips the unread rest of the
 * current one, and a tag's data must be read before its enumerator advances. Disposing the root
 * can close the stream and makes the tags' reads and GetEnumerator throw.
 */
using System;
using System.Diagnostics;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;

using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.OnlineManager
{
	/// <summary>
	/// Being its own enumerator, GetEnumerator hands out this same object without rewinding; a
	/// second pass continues from the current position rather than starting over, and Reset is not
	/// supported.
	/// </summary>
	public class ServiceReader: IServiceReader, IServiceTagEnumerator, IEnumerable<IServiceTagReader>, IEnumerator<IServiceTagReader>
	{
		readonly Stream _reply;
		readonly bool _bDoNotCloseBaseStream;
		bool _bDisposed;
		TargetByteOrder _byteOrder;
		readonly Swapper _swapper;
		readonly ServiceHeader _header;
		/// <summary>
		/// Null until the first successful MoveNext; when MoveNext returns false it keeps the last
		/// tag.
		/// </summary>
		ServiceTagReader _currentTag;

		public IServiceTagEnumerator GetEnumerator()
		{
			if ( _bDisposed )
				throw new ObjectDisposedException( GetType().FullName );
			return this;
		}

		public byte[] GetContent()
		{
			if ( _bDisposed )
				throw new ObjectDisposedException( GetType().FullName );
			// Everything from the current position to the stream end, e.g. right after
			// construction on a 116-byte stream with content offset 16 this returns 100 bytes.
			int l = (int)_reply.Length - (int)_reply.Position;
			byte[] pb = new byte[l];
			_reply.Read( pb, 0, l );
			return pb;
		}

		public TargetByteOrder ByteOrder
		{
			get { return _byteOrder; }
			set { _byteOrder = value; }

		}

		public IServiceHeader Header
		{
			get
			{
				if ( _bDisposed )
					throw new ObjectDisposedException( GetType().FullName );
				return _header;
			}
		}

		public void Close()
		{
			((IDisposable)this).Dispose();
		}

		public void Dispose()
		{
			Dispose( true );
			GC.SuppressFinalize( this );
		}

		public IServiceTagReader Current
		{
			get
			{
				if ( _currentTag == null )
					throw new InvalidOperationException();
				return _currentTag;
			}
		}

		/// <summary>
		/// Top-level tags are bounded by the stream length, not by the header's content length. An
		/// EndOfBufferException, such as from a next tag whose id or length runs past the end, ends
		/// the enumeration with false instead of propagating.
		/// </summary>
		public bool MoveNext()
		{
			try
			{
				// Finishing the previous tag first moves the shared stream past any bytes the
				// caller left unread, so the next tag header is read from the right place.
				if ( _currentTag != null )
					_currentTag.Finish();

				if ( Position < _reply.Length )
				{
					_currentTag = new ServiceTagReader( this, (int)_reply.Length );
					return true;
				}
				else
					return false;
			}
			catch ( EndOfBufferException )
			{
				return false;
			}
		}

		public ServiceReader( Stream reply, TargetByteOrder byteOrder ): this( reply, byteOrder, false ) {}

		/// <summary>
		/// Scratch buffer for the typed reads; eight bytes covers the widest value, a 64-bit
		/// integer, and each caller takes its bytes before the next read.
		/// </summary>
		readonly byte[] _byTemp = new byte[8];

		public ServiceReader( Stream reply, TargetByteOrder byteOrder, bool bDoNotCloseBaseStream )
		{
			// The struct serves as the field holder and, through its marshalled size, as the
			// minimum package length checked below.
			SERVICEHEADER header = new SERVICEHEADER();
			int nHeaderSize = Marshal.SizeOf( header );
			_byteOrder = byteOrder;
			_reply  = reply;
			// The typed reads assemble bytes low byte first and then pass every value through this
			// swapper, built with a flag that is true for HighLow.
			_swapper = new Swapper( byteOrder == TargetByteOrder.HighLow ); // HighLow is Big Endian
			_bDoNotCloseBaseStream = bDoNotCloseBaseStream;
			try
			{
				if ( (int)_reply.Length < nHeaderSize )
				{
					throw new OnlineManagerException( Strings.PackageTooSmall );
				}
				// Wire order: protocol id, header length, command group and subcommand as 16-bit
				// values, then session id and content length as 32-bit values, 16 bytes in all.
				header.usProtocolId = ReadUInt16();
				header.usHeaderLength = ReadUInt16();
				header.usCmdGroup = ReadUInt16();
				header.usSubCmd = ReadUInt16();
				header.uiSessionId = ReadUInt32();
				header.uiContentLength = ReadUInt32();
				_header = new ServiceHeader(header);
				// A content length above int.MaxValue turns negative through ServiceHeader's int
				// cast and is rejected here. The content must also fit: a header length of 12
				// gives content offset 16, so a content length of 100 needs a stream of at least
				// 116 bytes.
				if ( _header.ContentLength < 0 || _reply.Length < (long)_header.ContentOffset + _header.ContentLength )
				{
					throw new OnlineManagerException( Strings.InvalidResultPackage );
				}
				SkipTo( _header.ContentOffset );
			}
			catch ( Exception exc )
			{
				// Every failure above, including the PackageTooSmall check and read errors,
				// reaches the caller as InvalidResultPackage; the original exception goes only to
				// debug output.
				Debug.WriteLine( exc );
				throw new OnlineManagerException( Strings.InvalidResultPackage );
			}
		}

		internal bool HasBeenDisposed
		{
			get { return _bDisposed; }
		}

		/// <summary>
		/// Only the first call acts. The stream is closed only on explicit disposal and only when
		/// this reader owns it; the finalizer path leaves it alone.
		/// </summary>
		protected virtual void Dispose( bool disposing )
		{
			if ( !_bDisposed )
			{
				if ( disposing && !_bDoNotCloseBaseStream )
					_reply.Close();
				_bDisposed = true;
			}
		}

		~ServiceReader()
		{
			Dispose( false );
		}

		internal byte ReadByte()
		{
			ReadBytesToTemp( 1 );
			return _byTemp[0];
		}

		internal ushort ReadUInt16()
		{
			ReadBytesToTemp( 2 );
			// E.g. bytes 0x12, 0x34 give 0x3412 before the swapper is applied.
			ushort us = (ushort)(_byTemp[0] | _byTemp[1] << 8);
			return _swapper.Swap( us );
		}

		internal short ReadInt16()
		{
			return (short)ReadUInt16();
		}

		internal uint ReadUInt32()
		{
			ReadBytesToTemp( 4 );
			uint ui = _byTemp[0]
			          | (uint)_byTemp[1] << 8
			          | (uint)_byTemp[2] << 16
			          | (uint)_byTemp[3] << 24;
			return _swapper.Swap( ui );
		}

		internal int ReadInt32()
		{
			return (int)ReadUInt32();
		}

		internal ulong ReadUInt64()
		{
			ReadBytesToTemp( 8 );
			ulong ul = _byTemp[0]
			           | (ulong)_byTemp[1] << 8
			           | (ulong)_byTemp[2] << 16
			           | (ulong)_byTemp[3] << 24
			           | (ulong)_byTemp[4] << 32
			           | (ulong)_byTemp[5] << 40
			           | (ulong)_byTemp[6] << 48
			           | (ulong)_byTemp[7] << 56;
			return _swapper.Swap( ul );
		}

		internal long ReadInt64()
		{
			return (long)ReadUInt64();
		}

		/// <summary>
		/// Fills the whole buffer with one Read call or throws; a stream that returns fewer bytes
		/// than asked for is treated as ended.
		/// </summary>
		internal void ReadBytes( byte[] buffer )
		{
			if ( _reply.Read( buffer, 0, buffer.Length ) < buffer.Length )
				throw new EndOfBufferException( "Cannot read beyond the end of the buffer" );
		}

		/// <summary>
		/// Seekable streams jump to the absolute position; other streams read and discard the bytes
		/// between the current position and the target in one Read call.
		/// </summary>
		internal void SkipTo( int nNewPosition )
		{
			if ( _reply.CanSeek )
			{
				_reply.Seek( nNewPosition, SeekOrigin.Begin );
				return;
			}
			int nBytes = nNewPosition - (int)_reply.Position;
			byte[] bytes = new byte[nBytes];
			_reply.Read( bytes, 0, nBytes );
		}

		/// <summary>
		/// The single cursor that every tag reader of this reply reads from and compares its end
		/// position against.
		/// </summary>
		internal int Position
		{
			get { return (int)_reply.Position; }
		}

		private void ReadBytesToTemp( int nCount )
		{
			if ( _reply.Read( _byTemp, 0, nCount ) < nCount )
				throw new EndOfBufferException( "Cannot read beyond the end of the tag" );
		}

		#region The tags as an enumerable: the reader enumerates its tags itself

		/// <summary>
		/// Both enumerable views cast this same object, so foreach and direct MoveNext calls share
		/// one cursor.
		/// </summary>
		IEnumerator<IServiceTagReader> IEnumerable<IServiceTagReader>.GetEnumerator() => (IEnumerator<IServiceTagReader>)GetEnumerator();

		IEnumerator IEnumerable.GetEnumerator() => (IEnumerator)GetEnumerator();

		object IEnumerator.Current => Current;

		void IEnumerator.Reset() => throw new NotSupportedException();

		#endregion
	}
	/// <summary>
	/// Read-only view of the parsed header struct; the 32-bit session id and content length are
	/// cast to int, so values above int.MaxValue come out negative.
	/// </summary>
	public class ServiceHeader: IServiceHeader
	{
		SERVICEHEADER _header;

		public int Command
		{
			get { return _header.usSubCmd; }
		}

		public int DeviceSessionId
		{
			get { return (int)_header.uiSessionId; }
		}

		public int Length
		{
			get { return _header.usHeaderLength; }
		}

		public int ContentLength
		{
			get { return (int)_header.uiContentLength; }
		}

		public long CommandGroup
		{
			get { return _header.usCmdGroup; }
		}

		public int HeaderTag
		{
			get { return _header.usProtocolId; }
		}

		internal ServiceHeader( SERVICEHEADER header )
		{
			_header = header;
		}

		/// <summary>
		/// E.g. a Length of 12 gives offset 16, which is where the six fields read by the
		/// ServiceReader constructor end.
		/// </summary>
		internal int ContentOffset
		{
			get { return Length + 4; }
		}
	}
	/// <summary>
	/// Holds only its id, content length and end position; every read goes through _root and moves
	/// the shared stream position.
	/// </summary>
	public class ServiceTagReader: IServiceTagReader, IServiceTagEnumerator, IEnumerable<IServiceTagReader>, IEnumerator<IServiceTagReader>
	{
		public IServiceTagEnumerator GetEnumerator()
		{
			if ( _root.HasBeenDisposed )
				throw new ObjectDisposedException( GetType().FullName, "This object may not be used after the servicereader that created this object has been disposed of" );
			if ( IsDataTag )
				throw new TagTypeException( "Cannot enumerate subtags on a data tag", (int)_uiTagId );
			return this;
		}

		public int TagId
		{
			get { return (int)_uiTagId; }
		}

		/// <summary>
		/// Clamps the request to what is left in this tag, e.g. asking for 10 bytes with 4 left
		/// returns 4 bytes.
		/// </summary>
		public byte[] ReadBytes( int nMaxBytes )
		{
			if ( _root.HasBeenDisposed )
				throw new ObjectDisposedException( GetType().FullName, "This object may not be used after the servicereader that created this object has been disposed of" );
		   if ( !IsDataTag )
				throw new TagTypeException( "Cannot read from a complex tag", (int)_uiTagId );
			
			int nByteCount = Math.Min( nMaxBytes, _nEndOfTag - _root.Position );
			byte[] bytes = new byte[nByteCount];
			_root.ReadBytes( bytes );
			return bytes;
		}

		public byte[] ReadBytes()
		{
			return ReadBytes( _nEndOfTag - _root.Position );
		}

		public bool IsDataTag
		{
			// E.g. id 0x81 is a complex tag and 0x01 is a data tag.
			get { return (_uiTagId & 0x80) == 0; }
		}

		public bool EndOfContent
		{
			get { return _root.Position >= _nEndOfTag; }
		}

		public ushort ReadUShort()
		{
			if ( _root.HasBeenDisposed)
				throw new ObjectDisposedException( GetType().FullName, "This object may not be used after the servicereader that created this object has been disposed of" );
			if ( !IsDataTag )
				throw new TagTypeException( "Cannot read from a complex tag", (int)_uiTagId );
			// Checked against this tag's end rather than the stream's, so a read never runs into
			// the next tag; the other typed reads do the same with their own widths.
			if ( _root.Position + 2 > _nEndOfTag )
				throw new EndOfBufferException( "Cannot read beyond the end of the tag" );
			return _root.ReadUInt16();
		}

		public short ReadShort()
		{
			if ( _root.HasBeenDisposed)
				throw new ObjectDisposedException( GetType().FullName, "This object may not be used after the servicereader that created this object has been disposed of" );
			if ( !IsDataTag )
				throw new TagTypeException( "Cannot read from a complex tag", (int)_uiTagId );
			if ( _root.Position + 2 > _nEndOfTag )
				throw new EndOfBufferException( "Cannot read beyond the end of the tag" );
			return _root.ReadInt16();
		}

		public byte ReadByte()
		{
			if ( _root.HasBeenDisposed)
				throw new ObjectDisposedException( GetType().FullName, "This object may not be used after the servicereader that created this object has been disposed of" );
		   if ( !IsDataTag )
				throw new TagTypeException( "Cannot read from a complex tag", (int)_uiTagId );
			if ( _root.Position + 1 > _nEndOfTag )
				throw new EndOfBufferException( "Cannot read beyond the end of the tag" );
			return _root.ReadByte();
		}
 
		/// <summary>
		/// Decodes one byte at a time through a Decoder, which keeps partial multi-byte sequences
		/// between calls, and reads until the tag end. Each byte goes through ReadByte, so a
		/// complex tag or a disposed reader throws there.
		/// </summary>
		public string ReadString( Encoding encoding )
		{
			Decoder decoder = encoding.GetDecoder();
			LStringBuilder strbuffer = new LStringBuilder();
			char[] chOutput = new char[1];
			byte[] bytes = new byte[1];
			int charsDecoded;
			while (_root.Position < _nEndOfTag)
			{
				bytes[0] = ReadByte();
				charsDecoded = decoder.GetCharCount(bytes, 0, 1);
				if (charsDecoded > chOutput.Length)
				{
					chOutput = new char[charsDecoded];				
				}

				charsDecoded = decoder.GetChars(bytes, 0, 1, chOutput, 0);
				for(int j = 0; j < charsDecoded; j++)
				{
					// The break only leaves the loop over the characters decoded from this byte;
					// the outer loop keeps reading to the tag end, so characters after a NUL are
					// still appended.
					if (chOutput[j] == '\0')
					{
						break;
					}
					strbuffer.Append(chOutput[j]);
				}
			}
			
			return strbuffer.ToString();
		}

		public uint ReadUInt()
		{
			if ( _root.HasBeenDisposed)
				throw new ObjectDisposedException( GetType().FullName, "This object may not be used after the servicereader that created this object has been disposed of" );
			if ( !IsDataTag )
				throw new TagTypeException( "Cannot read from a complex tag", (int)_uiTagId );
			if ( _root.Position + 4 > _nEndOfTag )
				throw new EndOfBufferException( "Cannot read beyond the end of the tag" );
			return _root.ReadUInt32();
		}

		public int ReadInt()
		{
			if ( _root.HasBeenDisposed)
				throw new ObjectDisposedException( GetType().FullName, "This object may not be used after the servicereader that created this object has been disposed of" );
			if ( !IsDataTag )
				throw new TagTypeException( "Cannot read from a complex tag", (int)_uiTagId );
			if ( _root.Position + 4 > _nEndOfTag )
				throw new EndOfBufferException( "Cannot read beyond the end of the tag" );
			return _root.ReadInt32();
		}

		public long ReadLong()
		{
			if ( _root.HasBeenDisposed)
				throw new ObjectDisposedException( GetType().FullName, "This object may not be used after the servicereader that created this object has been disposed of" );
			if ( !IsDataTag )
				throw new TagTypeException( "Cannot read from a complex tag", (int)_uiTagId );
			if ( _root.Position + 8 > _nEndOfTag )
				throw new EndOfBufferException( "Cannot read beyond the end of the tag" );
			return _root.ReadInt64();
		}

		public ulong ReadULong()
		{
			if ( _root.HasBeenDisposed)
				throw new ObjectDisposedException( GetType().FullName, "This object may not be used after the servicereader that created this object has been disposed of" );
			if ( !IsDataTag )
				throw new TagTypeException( "Cannot read from a complex tag", (int)_uiTagId );
			if ( _root.Position + 8 > _nEndOfTag )
				throw new EndOfBufferException( "Cannot read beyond the end of the tag" );
			return _root.ReadUInt64();
		}

		public int UnreadContentSize
		{
			get
			{
				if ( !IsDataTag )
					throw new TagTypeException( "Cannot read from a complex tag", (int)_uiTagId );
				// E.g. a content length of 8 with 2 bytes already read gives 6.
				return _nEndOfTag -_root.Position;
			}
		}
	
		public int ContentSize 
		{
			get 
			{
				if ( !IsDataTag )
					throw new TagTypeException( "Cannot read from a complex tag", (int)_uiTagId );
				return _nContentLength;
			}
		}

		public IServiceTagReader Current
		{
			get
			{
				if ( IsDataTag )
					throw new TagTypeException( "Cannot enumerate subtags on a data tag", (int)_uiTagId );
				if ( _currentTag == null )
					throw new InvalidOperationException();
				return _currentTag;
			}
		}

		#region IEnumerator Members

		/// <summary>
		/// Subtags are bounded by this tag's end; once that end is reached _currentTag is cleared,
		/// so Current then throws.
		/// </summary>
		public bool MoveNext()
		{
			if ( IsDataTag )
				throw new TagTypeException( "Cannot enumerate subtags on a data tag", (int)_uiTagId );

			if ( _currentTag != null )
				_currentTag.Finish();

			if ( _root.Position >= _nEndOfTag )
			{
				_currentTag = null;
				return false;
			}
			else
			{
				_currentTag = new ServiceTagReader( _root, _nEndOfTag );
				return true;
			}
		}
		#endregion

		#region internals
		readonly uint _uiTagId;
		readonly int _nContentLength;
		readonly int _nEndOfTag;
		ServiceTagReader _currentTag;
		readonly ServiceReader _root;

		/// <summary>
		/// Reads the id and the length as MBUIs from the current position, and neither may run past
		/// nEndPosition, the parent's end. A length over int.MaxValue turns negative through the
		/// cast. Either that or a length beyond the bytes left throws, e.g. with 5 bytes left after
		/// the length field, a length of 6 is rejected.
		/// </summary>
		internal ServiceTagReader( ServiceReader root, int nEndPosition )
		{
			_root = root;
			_uiTagId = ReadMbui( nEndPosition );
			_nContentLength = (int)ReadMbui( nEndPosition );
			if ( _nContentLength < 0 || _nContentLength > nEndPosition - _root.Position )
				throw new EndOfBufferException( Strings.InvalidResultStructure );
			_nEndOfTag = _root.Position + _nContentLength;
		}

		/// <summary>
		/// Skips whatever the caller left unread, including any unread subtags, so the parent's
		/// next read starts at the following sibling.
		/// </summary>
		internal void Finish()
		{
			_root.SkipTo( _nEndOfTag );
		}

		/// <summary>
		/// Seven bits per byte, least significant group first, with bit 0x80 marking that another
		/// byte follows, e.g. 0x96 0x01 gives 22 + 1 × 128 = 150.
		/// </summary>
		protected uint ReadMbui( int nEndPosition)
		{
			byte byBits;
			uint uiResult = 0;
			int nShift = 0;
			do
			{
				if (_root.Position >= nEndPosition)
					throw new EndOfBufferException( Strings.InvalidResultStructure );
				byBits = _root.ReadByte();
				uiResult  |= (uint)((byBits & 0x7f) << nShift);
				nShift += 7;
			} while ( (byBits & 0x80) != 0 );
			return uiResult;
		}
		#endregion	
		

		#region The tags as an enumerable: the reader enumerates its tags itself

		IEnumerator<IServiceTagReader> IEnumerable<IServiceTagReader>.GetEnumerator() => (IEnumerator<IServiceTagReader>)GetEnumerator();

		IEnumerator IEnumerable.GetEnumerator() => (IEnumerator)GetEnumerator();

		object IEnumerator.Current => Current;

		void IEnumerator.Reset() => throw new NotSupportedException();

		/// <summary>A tag holds nothing to release; its reader owns the stream.</summary>
		void IDisposable.Dispose()
		{
		}

		#endregion
	}
}
