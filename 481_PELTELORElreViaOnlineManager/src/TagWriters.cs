/*
 * Computes and writes the header of a tag being built: a tag id and a content size, each stored as
 * an MBUI with a reserved byte width. The widths are chosen so that header length and content size
 * meet a ContentAlignment given by Modulus and Remainder. Initialize pads the size field, and
 * ChangeContentSize widens or shortens it in Modulus steps as content changes, returning the
 * resulting change in whole-tag size. AvailableContentBytes turns free tag bytes into usable
 * content bytes. WriteTo emits both MBUIs at their reserved widths. Util reverses the byte order
 * of 16, 32 and 64-bit values.
 */
using System;
using System.IO;

using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.OnlineManager
{
	class TagHeader
	{
		int _nContentSize;
		int _nLengthOfContentSize;
		uint _nTagId;
		int _nLengthOfTagId;
		ContentAlignment _align;

		internal TagHeader( uint nTagId, ContentAlignment align )
		{
			Initialize( nTagId, align );
		}

		/// <summary>
		/// Returns how much the whole tag grows. This is the content change plus Modulus for each
		/// step the size MBUI has to lengthen, or minus Modulus when it can shorten.
		/// </summary>
		internal int ChangeContentSize( int nDiff )
		{
			_nContentSize += nDiff;
			
			int nStuffingDiff;

			// E.g. Modulus 1, a 1-byte size field and content growing by 100 to 200: 200 exceeds
			// 127, so the field becomes 2 bytes and the result is 101.
			if ( _nContentSize > s_anLengthBounds[_nLengthOfContentSize] )
			{
				nStuffingDiff = nDiff;
				while ( _nContentSize > s_anLengthBounds[_nLengthOfContentSize] )
				{
					_nLengthOfContentSize += _align.Modulus; // extend the MBUI with some zero MSBs to align size and content
					nStuffingDiff += _align.Modulus;
				}
			}
			else if ( _nLengthOfContentSize > _align.Modulus && _nContentSize <= s_anLengthBounds[_nLengthOfContentSize - _align.Modulus] )
			{
				// Shrinks by one Modulus step per call and never below Modulus bytes, e.g. Modulus
				// 1, a 2-byte field and content falling to 100 give a 1-byte field and a result of
				// nDiff - 1.
				_nLengthOfContentSize -= _align.Modulus; // shorten the MBUI to only those bytes that are necessary to hold all the size bits
				nStuffingDiff = nDiff - _align.Modulus;
			}
			else
				nStuffingDiff = nDiff;
			
			return nStuffingDiff;
		}
	
		internal bool IsContentAligned
		{
			// E.g. with Modulus 4 and Remainder 2, a content size of 6 is aligned and 7 is not.
			get { return ( _nContentSize + _align.Remainder ) % _align.Modulus == 0; }
		}

		/// <summary>
		/// Rounds the reachable content size down to alignment, then reserves room for the size
		/// field to widen. E.g. Modulus 1, content 100, a 1-byte field and 50 free bytes: 150
		/// overflows 127 by 23, so 49 is returned, leaving one byte for the longer field.
		/// </summary>
		internal int AvailableContentBytes( int nAvailableTagBytes )
		{
			int nContentBytes = _nContentSize + nAvailableTagBytes;
			nContentBytes -= ( nContentBytes + _align.Remainder ) % _align.Modulus;
			
			if ( nContentBytes < 0 )
			{
				nContentBytes = 0;
				nAvailableTagBytes = 0;
			}
			else
				nAvailableTagBytes = nContentBytes - _nContentSize;

			int nOverflow = nContentBytes - s_anLengthBounds[_nLengthOfContentSize];
			if ( nOverflow <= 0 )
				return nAvailableTagBytes;

			// An overflow smaller than Modulus is cut from the content so the field keeps its
			// width; a larger one gives up one Modulus step for a wider field.
			if ( nOverflow < _align.Modulus )
				return nAvailableTagBytes - nOverflow;

			return nAvailableTagBytes - _align.Modulus;
		}

		internal int TagSize
		{
			get { return _nLengthOfContentSize + _nLengthOfTagId + _nContentSize; }
		}

		internal int ContentSize
		{
			get { return _nContentSize; }
		}

		internal void WriteTo( BinaryWriter writer )
		{
			WriteMbui( _nTagId, _nLengthOfTagId, writer );
			WriteMbui( (uint)_nContentSize, _nLengthOfContentSize, writer );
		}

		internal void Initialize( uint nTagId, ContentAlignment align )
		{
			_nContentSize = 0;
			_nLengthOfContentSize = 0;
			_nTagId = nTagId;
			_align = align;

			_nLengthOfTagId = GetLengthAsMbui( nTagId );

			// Starts from the id plus a 1-byte size field and pads up to the next length whose
			// remainder modulo Modulus equals Remainder; the padding goes into the size field.
			// E.g. id 0x81 takes 2 bytes, giving a header of 3; with Modulus 4 and Remainder 0 it
			// is padded to 4, so the size field gets 2 bytes.
			int nLengthOfHeader = _nLengthOfTagId + 1;
			int nRemainder = nLengthOfHeader % align.Modulus;
			if ( nRemainder < align.Remainder )
				nLengthOfHeader += align.Remainder - nRemainder;
			else if ( nRemainder > align.Remainder )
				nLengthOfHeader += align.Modulus - ( nRemainder - align.Remainder );

			_nLengthOfContentSize = nLengthOfHeader - _nLengthOfTagId;
		}

		/// <summary>
		/// Largest value an MBUI of index-many bytes can hold, at 7 bits per byte; from 5 bytes on
		/// it is capped at int.MaxValue because the content size is an int.
		/// </summary>
		private static readonly int[] s_anLengthBounds = new int[] { 0, 127, 16383, 2097151, 268435455, 2147483647, 2147483647, 2147483647, 2147483647 };

		/// <summary>
		/// Returns at least one byte, even for 0, e.g. 127 needs 1 byte and 128 needs 2.
		/// </summary>
		private int GetLengthAsMbui( uint uiValue )
		{
			int nByteCount = 0;
			do
			{
				uiValue >>= 7;
				nByteCount++;
			}
			while ( uiValue > 0 );
			return nByteCount;
		}

		/// <summary>
		/// Writes exactly nLength bytes, setting 0x80 on all but the last, so a small value can be
		/// padded: 5 at length 2 gives 0x85 0x00, which ReadMbui reads back as 5. A value too large
		/// for the length throws after its bytes have been written.
		/// </summary>
		private void WriteMbui( uint uiValue, int nLength, BinaryWriter writer )
		{
			if ( nLength == 0 )
				throw new ArgumentException( "Expected value greater then zero", "nLength" );
			uint uiRest = uiValue;
			for ( int n = 0; n < nLength - 1; n++ )
			{
				writer.Write( (byte)( (uiRest & 0x7f ) | 0x80 ) );
				uiRest >>= 7;
			}
			writer.Write( (byte)( uiRest & 0x7f ) );
			if ( ( uiRest >> 7 ) != 0 )
				throw new ArgumentException( string.Format( "0x{0:X} cannot be written as an MBUI with {1} bytes", uiValue, nLength ), "nLength" );
		}
	}
	/// <summary>
	/// E.g. 0x1234 becomes 0x3412 and 0x11223344 becomes 0x44332211; the signed overloads swap the
	/// same bits through the unsigned ones.
	/// </summary>
	internal static class Util
	{
		internal static short Swap( short s )
		{
			return (short)Swap( (ushort)s );
		}

		internal static ushort Swap( ushort us )
		{
			return (ushort)(
				( ( us & 0x00ff) << 8 ) |
					( ( us >> 8 ) & 0x00ff ) );
		}

		internal static int Swap( int n )
		{
			return (int)Swap( (uint)n );
		}

		internal static uint Swap( uint ui )
		{
			uint uiResult = 0;
			for ( int n = 0; n < 4; n++ )
			{
				uiResult <<= 8;
				uiResult |= ui & 0xff;
				ui >>= 8;
			}
			return uiResult;
		}

		internal static long Swap( long l )
		{
			return (long)Swap( (ulong)l );
		}

		internal static ulong Swap( ulong ul )
		{
			ulong ulResult = 0;
			for ( int n = 0; n < 8; n++ )
			{
				ulResult <<= 8;
				ulResult |= ul & 0xff;
				ul >>= 8;
			}
			return ulResult;
		}
	}
}
