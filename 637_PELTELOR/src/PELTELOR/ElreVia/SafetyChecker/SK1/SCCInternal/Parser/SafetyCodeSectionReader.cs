/*
 * Section-level readers built on ObjectStreamReader. Each section starts with a tag word, whose
 * top byte identifies it, and a length word that also counts the 8 header bytes, followed by
 * content in whole words. The base class finds the wanted section and skips commented-out, unknown
 * and incompatible-variant sections. After a subclass has read the content, CloseSection consumes
 * any remainder so the stream lands on the next section. When the readers share a stream reader,
 * they must be called in the order the sections appear; the meta-info reader needs a filled string
 * table reader to resolve its names.
 */
using System;
using System.Text;
using System.Collections.Generic;

using static PELTELOR.ElreVia.SafetyChecker.SK1.SCCInternal.CrcHandling;
using _3S.ElreVia.SafetyChecker.SK1.SCCInternal.Diagnosis;
using _3S.ElreVia.SafetyChecker.CodeChecker;

using AP.Util;

namespace PELTELOR.ElreVia.SafetyChecker.SK1.SCCInternal.Parser
{
	[ConditionalActivateMessages("AP.Safety")]
	internal abstract class AbstractSafetyCodeSectionReader
	// contains everything but the code section which will exist only once here
	{
		private const int SECT_HEADER_SIZE = 8;

		private ObjectStreamReader _scr;

		private int _actualTag;
		private long _lPosStartOfSection;
		private int _nExpectedSectLength;

		protected AbstractSafetyCodeSectionReader(ObjectStreamReader scr)
		{
			_scr = scr;
		}

		protected int ReadInt32()
		{
			int retval = _scr.ReadInt32();
			return retval;
		}

		protected uint ReadUInt32()
		{
			uint retval = _scr.ReadUInt32();
			return retval;
		}

		protected byte[] Read(int nLen)
		{
			byte[] retval = _scr.Read(nLen);
			return retval;
		}

		protected void CheckUnknownCode(CodesClass cc, object enumval)
		{
			if (!FormatRules.GenericIsKnownCode(enumval))
			{
				_scr.FormatChecker.ReportUnknownCodeInSection(_actualTag, cc);
			}
		}

		protected void ReportUnknownCode(CodesClass cc)
		{
			_scr.FormatChecker.ReportUnknownCodeInSection(_actualTag, cc);
		}

		protected void CheckExtendedCheckerParams(CheckerParams chkparms)
		{
			_scr.FormatChecker.CheckExtendedCheckerParams(_actualTag, chkparms);
		}

		protected void ReportSpecificMalformatAndContinue(Encode enc, string stInfo)
		{
			_scr.FormatChecker.ReportMalformatAndContinue(enc, stInfo);
		}

		/// <summary>
		/// Returns false without consuming anything when no word is left or the next section is a
		/// known but different one, which leaves it for another reader. Commented-out, unknown-tag
		/// and incompatible-variant sections are consumed whole, and the search recurses to the
		/// section after. On success the content size leaves out the header, so a length word of 24
		/// gives 16.
		/// </summary>
		protected bool ReadOptionalSectionHead(CodeSectionTags expectedTag, out int nContentSizeRESULT)
		{
			if (!_scr.CheckAvailableInObject(4, false))
			{
				nContentSizeRESULT = 0;
				return false;
			}

			_lPosStartOfSection = _scr.Position;
			_actualTag = _scr.PeekInt32();

			uint utag = (uint)(_actualTag & unchecked((int)0xFF000000));

			// The commented-out bit lies in the tag's top byte, so it is tested before any tag
			// comparison.
			if (ObjectStreamReader.CheckForOutCommentedFlag(_actualTag))
			{
				// outcommented flag is not recognized by this compiler version, but section is known
				MyReadPeekedSectionHead();
				MySkipToEndOfSection();
				return ReadOptionalSectionHead(expectedTag, out nContentSizeRESULT);
			}
			else if (((uint)expectedTag) != (_actualTag & 0xFF000000))
			{
				if (!FormatRules.GenericIsKnownCode((CodeSectionTags)utag))
				{
					_scr.FormatChecker.ReportUnknownCodeInSection(_actualTag, CodesClass.SectionTags);
					MyReadPeekedSectionHead();
					MySkipToEndOfSection();
					return ReadOptionalSectionHead(expectedTag, out nContentSizeRESULT);
				}
				else
				{
					// we do not read (the tag) but take it as granted that this is not our section to read
					nContentSizeRESULT = 0;
					return false;
				}
			}
			else
			{
				MyReadPeekedSectionHead();

				if (_scr.FormatChecker.CheckAlternativeSectionVariant(_actualTag))
				{
					MySkipToEndOfSection();
					return ReadOptionalSectionHead(expectedTag, out nContentSizeRESULT);
				}

				nContentSizeRESULT = _nExpectedSectLength - SECT_HEADER_SIZE; // subtracting size of (tag + length)
				return true;
			}
		}

		protected bool ReadMandatorySectionHead(CodeSectionTags expectedTag, out int nContentSizeRESULT)
		{
			if (!ReadOptionalSectionHead(expectedTag, out nContentSizeRESULT))
			{
				_scr.FormatChecker.ReportMalformatAndContinue(Encode.ParseMissesSection, expectedTag.ToString());
				return false;
			}

			return true;
		}

		/// <summary>
		/// The tag now goes through ReadPeeked, so it enters the CRC. Checking up front that the
		/// remaining length minus 8 bytes are available means a later skip cannot run past the
		/// object or the stream.
		/// </summary>
		private void MyReadPeekedSectionHead()
		{
			_scr.ReadPeeked(_actualTag);
			_nExpectedSectLength = _scr.ReadInt32();

			if ((_nExpectedSectLength % 4) != 0)
			{
				// error in encoder
				throw new ReportAndAbortException("PSERR2_ObjectEncodingXY", 0, 8);
			}
			if (_nExpectedSectLength < SECT_HEADER_SIZE)
			{
				// error in encoder
				throw new ReportAndAbortException("PSERR2_ObjectEncodingXY", 0, 8);
			}
			_scr.CheckAvailableInObject(_nExpectedSectLength - 4 - 4, true);
		}

		protected bool CloseSection()
		{
			long lProcessedLength = _scr.Position - _lPosStartOfSection;

			if (_scr.FormatChecker.CheckSectionExcess(_actualTag, lProcessedLength, _nExpectedSectLength))
			{
				MySkipToEndOfSection();
				return false;
			}

			return true;
		}

		/// <summary>
		/// Skips by reading whole words, so the skipped content still enters the object CRC. This
		/// relies on the length being a multiple of 4, which was checked when the head was read.
		/// </summary>
		private void MySkipToEndOfSection()
		{
			while (_scr.Position - _lPosStartOfSection < _nExpectedSectLength)
			{
				_scr.ReadInt32();
			}
		}

		internal void ReadExcessSections(bool bKnownObjectType)
		{
			if (bKnownObjectType)
			{
				// discard first unknown section...
				int dummyLen;
				// With MASK as the expected tag, commented-out and unknown sections are consumed
				// and reported as usual. The call then stops, without reading, at the first known
				// section that does not match.
				ReadOptionalSectionHead(CodeSectionTags.MASK, out dummyLen);

				if (!_scr.CheckAvailableInObject(1, false))
				{
					return;
				}

				// Anything left after that is an unexpected section: it is reported once with its
				// first word, and then the remaining words are drained through ReadInt32 up to the
				// object end, still feeding the CRC.
				int nPeek = _scr.PeekInt32();
				_scr.FormatChecker.ReportMalformatAndContinue(Encode.ParseSectionUnexpected, nPeek.ToString());

				while (_scr.CheckAvailableInObject(4, false))
				{
					_scr.ReadInt32();
				}
			}
			else
			{
				while (_scr.CheckAvailableInObject(4, false))
				{
					_scr.ReadInt32();
				}
			}
		}
	}


	[ConditionalActivateMessages("AP.Safety")]
	internal class SafetyExcessSectionsReader : AbstractSafetyCodeSectionReader
	{
		internal SafetyExcessSectionsReader(ObjectStreamReader scr)
			: base(scr)
		{ }
	}

	[ConditionalActivateMessages("AP.Safety")]
	internal class SafetyCodeSectionReader : AbstractSafetyCodeSectionReader
	{
		internal SafetyCodeSectionReader(ObjectStreamReader scr)
			: base(scr)
		{ }

		internal List<Instruction> ReadSection(CodeSectionTags codetag)
		{
			int nContentSize;

			if (!ReadMandatorySectionHead(codetag, out nContentSize))
			{
				return null;
			}

			List<Instruction> code = new List<Instruction>();

			// Each instruction is one 32-bit word, so a content size of 16 yields 4 lines.
			long lNoOfLines = (nContentSize / 4);

			for (int i = 0; i < lNoOfLines; i++)
			{
				code.Add(MyReadCodeLine());
			}

			CloseSection();
			return code;
		}

		private Instruction MyReadCodeLine()
		{
			uint line = this.ReadUInt32();
			// Fields are masked but not shifted, so the opcode enum must hold top-byte values and
			// operand1 stays a multiple of 0x10000. For example, 0x05120034 gives opcode
			// 0x05000000, operand1 0x00120000 and operand2 0x34.
			uint raw_opcode = (line & 0xFF000000U);
			uint operand1 = (line & 0x00FF0000U);
			uint operand2 = (line & 0x0000FFFFU);
			Instruction inst = new Instruction((SafetyOpCodes)raw_opcode, operand1, (int)operand2);

			// Commented-out lines are still returned in place but skip the opcode check, so an
			// unknown opcode in them is never reported.
			if (!inst.OutCommented)
			{
				if (!FormatRules.IsKnownOpCode(inst.Opcode))
				{
					ReportUnknownCode(CodesClass.Opcodes);
				}
			}
			else
			{
				// this case (outcommented) is handled because line by line processing is needed
				//  in any case in time normal processing order:
				//   scope processing needs access to code to reject scope vars which
				//   are never used
				//   maintaining this order allows a more efficient handling than having to
				//   reorganize a line list while reading
			}

			return inst;
		}
	}


	[ConditionalActivateMessages("AP.Safety")]
	internal class SafetyMetaInfoReader : AbstractSafetyCodeSectionReader
	{
		private ObjectMetaInfo _objMetaInfo;

		private int _nStringIdName = -1;
		private int _nStringIdVersion = -1;
		private int _nStringIdComment = -1;
		private int _nStringIdCreator = -1;

		internal SafetyMetaInfoReader(ObjectStreamReader scr)
			: base(scr)
		{ }

		/// <summary>
		/// A missing header is reported as malformed by ReadMandatorySectionHead and then aborts
		/// here. The seven words are read in a fixed order. The string ids are only stored, because
		/// they can be resolved only after the string table is read; the raw type word is returned
		/// to the caller.
		/// </summary>
		internal int ReadSection()
		{
			int nSectionLength;
			if (!ReadMandatorySectionHead(CodeSectionTags.ObjectHeader, out nSectionLength))
			{
				throw new ReportAndAbortException("PSERR2_ObjectEncodingXY", 1, (int)CodeSectionTags.ObjectHeader);
			}

			_objMetaInfo = new ObjectMetaInfo();
			int nType = ReadInt32();
			_nStringIdName = ReadInt32();
			_objMetaInfo.SetObjectProperties(ReadInt32());
			uint ouuidLow = ReadUInt32();
			_nStringIdVersion = ReadInt32();
			_nStringIdComment = ReadInt32();
			_nStringIdCreator = ReadInt32();

			CheckUnknownCode(CodesClass.ObjectTypes, _objMetaInfo.Type);
			CheckUnknownCode(CodesClass.ObjectProperties, _objMetaInfo.Useage);
			CheckUnknownCode(CodesClass.ObjectProperties, _objMetaInfo.Level);

			CloseSection();
			return nType;
		}

		/// <summary>
		/// Call this only after ReadSection and after sstr has read its section. An id missing from
		/// both string maps throws ObjectEncodingException.
		/// </summary>
		internal ObjectMetaInfo GetMetaInfoObject(SafetyStringTableReader sstr)
		{
			_objMetaInfo.ObjectName = sstr.GetString(_nStringIdName);
			_objMetaInfo.ObjectVersionString = sstr.GetString(_nStringIdVersion);
			_objMetaInfo.ObjectComment = sstr.GetString(_nStringIdComment);
			_objMetaInfo.CreatorDisplay = sstr.GetString(_nStringIdCreator);
			return _objMetaInfo;
		}
	}


	[ConditionalActivateMessages("AP.Safety")]
	internal class SafetyStringTableReader : AbstractSafetyCodeSectionReader, IStringTable
	{
		/// <summary>
		/// Plain strings and composite dotted names live in separate maps keyed by a 16-bit id;
		/// lookups try the plain map first.
		/// </summary>
		Dictionary<int, string> _stringTable2 = new Dictionary<int, string>();
		Dictionary<int, string> _compoAccessTable = new Dictionary<int, string>();

		private const char CH_FILL = (char)0;
		private const string ST_DOT = ".";

		internal SafetyStringTableReader(ObjectStreamReader scr)
			: base(scr)
		{
			// Preloaded ids count as present, so a section entry that reuses one is reported as a
			// duplicate and replaces the preloaded text.
			_stringTable2.Add(0xFFFF, String.Empty);

			// SK1.StringsBin has type string codes which are newly to be loaded
			// and which are preloaded here:

			_stringTable2.Add(0x8101, TypeClass.SAFEBOOL.ToString());
			_stringTable2.Add(0x8161, TypeClass.SAFEBYTE.ToString());
			_stringTable2.Add(0x8191, TypeClass.SAFEINT.ToString());
			_stringTable2.Add(0x8181, TypeClass.SAFEWORD.ToString());
			_stringTable2.Add(0x81A1, TypeClass.SAFEDWORD.ToString());
			_stringTable2.Add(0x81B3, TypeClass.SAFEDINT.ToString());
			_stringTable2.Add(0x81A5, TypeClass.SAFETIME.ToString());

			_stringTable2.Add(0x8100, TypeClass.BOOL.ToString());
			_stringTable2.Add(0x8160, TypeClass.BYTE.ToString());
			_stringTable2.Add(0x8190, TypeClass.INT.ToString());
			_stringTable2.Add(0x8180, TypeClass.WORD.ToString());
			_stringTable2.Add(0x81A0, TypeClass.DWORD.ToString());
			_stringTable2.Add(0x81B2, TypeClass.DINT.ToString());
			_stringTable2.Add(0x81A4, TypeClass.TIME.ToString());
		}

		internal void ReadSection(CodeSectionTags tag)
		{
			int nContentSize;

			if (!ReadMandatorySectionHead(tag, out nContentSize))
			{
				return;
			}

			// The entry count comes from the data; a count of zero or less reads nothing, and
			// CloseSection then handles any leftover words.
			int nNoOfEntries = this.ReadInt32();

			for (int i = 0; i < nNoOfEntries; i++)
			{
				MyReadStringEntry();
			}

			CloseSection();
		}

		private void MyReadStringEntry()
		{
			int nInfo = this.ReadInt32();
			// The top bit marks a composite entry, bits 16 to 25 give the entry size in bytes
			// including this word, and the low 16 bits are the id. For example, 0x000C0010 is a
			// plain entry with id 0x10 whose text takes 8 bytes.
			bool bCompoAccessFlag = ((nInfo & unchecked((int)0x80000000)) != 0);
			int nContentSize = ((nInfo & 0x03FF0000) >> 16);
			int nId = nInfo & 0x0000FFFF;

			// A duplicate is reported and the old entry is removed from whichever map holds it, so
			// the newest entry wins and the id ends up in only one map.
			if (_compoAccessTable.ContainsKey(nId))
			{
				// report error:  duplicate id
				ReportSpecificMalformatAndContinue(Encode.ParseDupIdTableEntry, nId.ToString());
				// make the replacement robust against another duplicate: delete
				// the old entry, and then add (else case):
				_compoAccessTable.Remove(nId);
			}
			else
			{
				// first occurence of id all is fine
			}
			if (_stringTable2.ContainsKey(nId))
			{
				// report error:  duplicate id
				ReportSpecificMalformatAndContinue(Encode.ParseDupIdTableEntry, nId.ToString());
				// make the replacement robust against another duplicate: delete
				// the old entry, and then add (else case):
				_stringTable2.Remove(nId);
			}
			else
			{
				// first occurence of id all is fine
			}

			if (bCompoAccessFlag)
			{
				// The two halves are ids that GetString must already resolve, so they have to be
				// preloaded or defined earlier in the section, or the read throws.
				int nCompoPart = this.ReadInt32();
				int nNamePart1 = ((nCompoPart >> 16) & 0x0000FFFF);
				int nNamePart2 = (nCompoPart & 0x0000FFFF);

				string name = this.GetString(nNamePart1) + ST_DOT + this.GetString(nNamePart2);

				_compoAccessTable[nId] = name;
			}
			else
			{
				string st = this.ReadString(nContentSize - 4);
				_stringTable2.Add(nId, st);
			}
		}

		private string ReadString(int nContentSize)
		{
			byte[] ar = this.Read(nContentSize);

			// A default UTF8Encoding replaces invalid byte sequences instead of throwing. Trailing
			// NUL padding is then stripped, so text made only of padding becomes empty.
			Encoding utf8 = new UTF8Encoding();
			string st = utf8.GetString(ar);

			if (st.Length > 0)
			{
				while (st.Length > 0 && st[st.Length - 1] == CH_FILL)
				{
					st = st.Substring(0, st.Length - 1);
				}
			}

			return st;
		}

		public string GetString(int nStringId)
		{
			if (_stringTable2.ContainsKey(nStringId))
			{
				return _stringTable2[nStringId];
			}
			else if (_compoAccessTable.ContainsKey(nStringId))
			{
				return _compoAccessTable[nStringId];
			}
			else
			{
				throw new ObjectEncodingException(Encode.UndefinedStringId, nStringId);
			}
		}
	}
}
