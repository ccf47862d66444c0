/*
 * Bounded reader over one code image that walks it object by object, each object ending in a
 * 32-bit CRC. Every word or byte block actually consumed is fed to a per-object CRC handler, while
 * PeekInt32 looks ahead without touching either the CRC or the position. The required order per
 * object is SetObjectLength, then reads that stay within that length, then ReadAndCheckObjectCrc
 * exactly at the end, which resets the bounds for the next object. Bound violations abort through
 * ReportAndAbortException, and calls out of order raise InternalLogicErrorException.
 */
using System.IO;
using static PELTELOR.ElreVia.SafetyChecker.SK1.SCCInternal.CrcHandling;
using _3S.ElreVia.SafetyChecker.SK1.SCCInternal.Diagnosis;
using _3S.ElreVia.SafetyChecker.CodeChecker;

using AP.Util;

namespace PELTELOR.ElreVia.SafetyChecker.SK1.SCCInternal.Parser
{
	[ConditionalActivateMessages("AP.Safety")]
    internal class ObjectStreamReader
    {
		private ObjectFormatChecker _formatcheck;

		private MemoryStream _ms;
		private BinaryReader _rd;
		private ObjectCrcHandler _crcHandler;

		private const long NO_POS = -1;
		private long _lCurObjectBeginPos = 0;
		private long _lCurObjectEndPos = NO_POS;

		internal ObjectStreamReader(byte[] code, long lObjBegin, CrcHandling crcHandler, Reporter rep, CodeObjectPositions cop)
		{
			_formatcheck = new ObjectFormatChecker(rep, cop);

			_crcHandler = crcHandler.NewObjectCrcHandler();

			_lCurObjectBeginPos = lObjBegin;

			_ms = new MemoryStream(code);
			_ms.Position = lObjBegin;
			_rd = new BinaryReader(_ms);
		}

		internal ObjectFormatChecker FormatChecker { get { return _formatcheck; } }

		internal void ReadAndCheckObjectCrc()
		{
			if (_ms.Position + 4 > _ms.Length)
			{
				throw new ReportAndAbortException("PSERR2_ObjectEncodingXY", 0, 1);
			}

			// normally there should not appear such positional errors, because
			//  - length errors (pushing reading behind end of object) are caught by CheckAvailableInObject
			//  - reading behind end of section is caught by CloseSection
			//   => the crc is at the correct position
			//  - reading at next section is caught by ReadSection

			if (_ms.Position < _lCurObjectEndPos)
			{
				throw new InternalLogicErrorException();
			}
			else if (_ms.Position > _lCurObjectEndPos)
			{
				throw new InternalLogicErrorException();
			}

			// The CRC word is read straight from the BinaryReader, so it is not added to the
			// running CRC. The next object begins right after it: begin 100 with length 40 puts
			// the CRC at 140 and the next object at 144.
			int crc = _rd.ReadInt32();

			_lCurObjectEndPos = NO_POS;
			_lCurObjectBeginPos = _ms.Position;

			uint ucrc = (uint)crc;

			if (!_crcHandler.CheckObjectCrc(ucrc))
			{
				throw new ReportAndAbortException("PSERR1_ObjectCorrupted");
			}
		}

		internal void SetObjectLength(int nObjectLength)
		{
			// Only one length per object: it can be set again only after ReadAndCheckObjectCrc has
			// cleared it.
			if (_lCurObjectEndPos != NO_POS)
			{
				throw new InternalLogicErrorException();
			}

			if ((nObjectLength % 4) != 0)
			{
				throw new ReportAndAbortException("PSERR2_ObjectEncodingXY", 0, 7);
			}

			_lCurObjectEndPos = _lCurObjectBeginPos + nObjectLength;
		}

		internal long Position { get { return _ms.Position; } }
		
		internal bool CheckAvailableInObject(int nBytes, bool bThrow)
		{
			// The stream end is checked first, then the object end, but the object bound applies
			// only once SetObjectLength has run. Passing bThrow as false turns both failures into
			// a plain false, for probing.
			if (_ms.Position + nBytes > _ms.Length)
			{
				if (bThrow)
				{
					throw new ReportAndAbortException("PSERR2_ObjectEncodingXY", 0, 1);
				}
				else
				{
					return false;
				}
			}
			else if (_lCurObjectEndPos != NO_POS && _ms.Position + nBytes > _lCurObjectEndPos)
			{
				if (bThrow)
				{
					throw new ReportAndAbortException("PSERR2_ObjectEncodingXY", 0, 2);
				}
				else
				{
					return false;
				}
			}
			else
			{
				return true;
			}
		}

		internal int PeekInt32()
		{
			CheckAvailableInObject(4, true);
			long lPos = _ms.Position;
			int nPeeked = _rd.ReadInt32();
			_ms.Position = lPos;
			return nPeeked;
		}

		internal void ReadPeeked(int nPeeked)
		{
			int t = ReadInt32();
			if (t != nPeeked)
			{
				// shouldn't happen: just peeked was verified before calling this
				throw new InternalLogicErrorException();
			}
		}

		internal int ReadInt32()
		{
			CheckAvailableInObject(4, true);
			int retval = _rd.ReadInt32();
			_crcHandler.Add(retval);
			return retval;
		}

		internal uint ReadUInt32()
		{
			CheckAvailableInObject(4, true);
			uint retval = _rd.ReadUInt32();
			// The bits are reinterpreted unchanged, so the CRC sees the same value ReadInt32 would
			// add.
			int correspondingInt32 = (int)retval;
			_crcHandler.Add(correspondingInt32);
			return retval;
		}

		internal byte[] Read(int nLen)
		{
			CheckAvailableInObject(nLen, true);
			byte[] arrRead;

			if ((nLen % 4) != 0)
			{
				// must not happen because of prior checks of those lengths
				throw new ReportAndAbortException("PSERR2_ObjectEncodingXY", 0, 9);
			}

			arrRead = new byte[nLen];
			_rd.Read(arrRead, 0, nLen);

			_crcHandler.Add(arrRead);
			return arrRead;
		}

		internal static bool CheckForOutCommentedFlag(int nToCheck)
		{
			return ((nToCheck & 0x80000000) != 0);
		}

	}
}
