/*
 * Serializes the parts of a safety code image into tagged sections, and encodes how numeric and
 * time literals were written. Each SafetyCodeSectionWriter subclass keeps its data from
 * construction or from Add calls. Its WriteSection then emits, through the shared
 * SafetyCodeWriter, a StartSection with a section identifier, a count or fixed fields, the entries
 * and an EndSection. Writers that store strings ask a shared SafetyStringTableWriter for
 * references rather than writing text inline. SafetyValueEncoder turns a literal's text into two
 * integers. One is a value-info word that combines the base type, any explicit type prefix, the
 * number system or time units, and a leading-zero count. The other is a bitmask of underscore
 * positions.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.SafetyEditor.CodeFormat;
using PELTELOR.ElreVia.SafetyEditor.PinUtil;
using PELTELOR.ElreVia.SafetyEditor.SafetyChecker.Diagnostics;

namespace PELTELOR.ElreVia.Safety
{
    /// <summary>
    /// Collects declarations through AddDeclaration and writes them in insertion order, so every
    /// declaration must be added before WriteSection runs.
    /// </summary>
    internal class SafetyDeclarationTableWriter : SafetyCodeSectionWriter
    {
        /// <summary>
        /// Filled only through AddDeclaration; duplicates are kept and written once per add.
        /// </summary>
        List<Declaration2> _declarations = new List<Declaration2>();

        internal SafetyDeclarationTableWriter(SafetyCodeWriter scw)
            : base(scw)
        {
	    }

        public override void WriteSection()
        {
            // The section holds the entry count followed by one pair of references per
            // declaration.
            _scw.StartSection(0x15000000);
            _scw.WriteInt32(_declarations.Count);

            foreach( Declaration2 decl in _declarations)
            {
                _scw.WriteDeclarationTableEntry(decl.DeclCodeAndCommentRef, decl.TypeOrInitAndNameRef);
            }
            
            _scw.EndSection();
        }


        public void AddDeclaration(Declaration2 decl)
        {
            _declarations.Add(decl);
        }
    }

    /// <summary>
    /// Writes a single section containing only the task time passed in at construction, in
    /// milliseconds as the field name states.
    /// </summary>
    internal class SafetyTaskTimeWriter : SafetyCodeSectionWriter
    {
        int _nTaskTimeMSecs;

        internal SafetyTaskTimeWriter(SafetyCodeWriter scw,
                                      int              nTaskTimeMSecs)
            : base(scw)
        {
            _nTaskTimeMSecs = nTaskTimeMSecs;
        }

        public override void WriteSection()
        {
            _scw.StartSection(0x14000000);
            _scw.WriteInt32(_nTaskTimeMSecs);
            _scw.EndSection();
        }
    }

    /// <summary>
    /// Writes the target execution version followed by the checker limits and warning flags taken
    /// from the CheckerParams given at construction.
    /// </summary>
    internal class SafetyCheckerParamsWriter : SafetyCodeSectionWriter
    {
        CheckerParams _chkparms;

        internal SafetyCheckerParamsWriter(SafetyCodeWriter scw,
                                           CheckerParams    chkparms)
            : base(scw)
        {
            _chkparms = chkparms;
        }

        public override void WriteSection()
        {
            _scw.StartSection(0x30000000);
            // The enum is cast to int so it goes through the plain 32-bit writer ahead of the
            // other parameters.
            _scw.WriteInt32((int)_chkparms.TgtExecVersion);
            _scw.WriteCheckerParameters( (int)_chkparms.WarningFlags,
                                          _chkparms.MaxNumSignificantCharacters,
                                          _chkparms.MaxNumUserDeclarations,
                                          _chkparms.MaxNumNetworks,
                                          _chkparms.MaxNumCalls
                                        );

            _scw.EndSection();
        }
    }

    /// <summary>
    /// Writes one entry per application object, with its name, type, version and domain as
    /// string-table references plus its content CRC.
    /// </summary>
    internal class SafetyAppObjectListWriter : SafetyCodeSectionWriter
    {
        SafetyStringTableWriter _sstw;
        List<IObjectEntry> _objectList = new List<IObjectEntry>();

        internal SafetyAppObjectListWriter(SafetyCodeWriter scw,
                                          SafetyStringTableWriter sstw,
                                          List<IObjectEntry> objectList)
            : base(scw)
        {
            // The caller's list is kept as given, so objects added to it before WriteSection still
            // get written.
            _objectList = objectList;
            _sstw = sstw;
        }


        public override void WriteSection()
        {
            _scw.StartSection(0x46000000);

            _scw.WriteInt32(_objectList.Count);

            foreach (var t in _objectList)
			{
                // Each string field becomes the reference returned by the shared string table
                // writer, so that table must be written to the same output for the references to
                // resolve.
                _scw.WriteObjectEntry( _sstw.GetStringRef(t.Name),
                                       _sstw.GetStringRef(t.Type),
                                       _sstw.GetStringRef(t.Version),
                                       _sstw.GetStringRef(t.Domain),
                                       t.ContentCrc );
			}
            
            _scw.EndSection();
        }
    }

    /// <summary>
    /// Maps code offsets to element ids. Offsets are stored relative to StartPos, which lets the
    /// table refer to positions inside the code section rather than in the whole output.
    /// </summary>
    internal class SafetyElementIdTableWriter : SafetyCodeSectionWriter
    {
        /// <summary>
        /// Key is the offset relative to StartPos, value is the element id; each relative offset
        /// appears at most once.
        /// </summary>
        Dictionary<int, int> _codeOffsetToElementId = new Dictionary<int, int>();
        int _nStartPos = 0;

        internal SafetyElementIdTableWriter(SafetyCodeWriter scw)
            : base(scw)
        {
        }

        /// <summary>
        /// Read at every AddElementId call, so it must be set before ids are added; changing it
        /// later does not shift entries already stored.
        /// </summary>
        public int StartPos
        {
            get { return _nStartPos; }
            set { _nStartPos = value; }
        }

        public void AddElementId(int nOffset, int nId)
        {
            // Example: with StartPos 100, AddElementId(140, 7) stores key 40 with id 7.
            int nCodeOffset = nOffset - _nStartPos;

            // When an offset is added twice, the first id wins and later ones are dropped
            // silently.
            if (!_codeOffsetToElementId.ContainsKey(nCodeOffset))
            {
                _codeOffsetToElementId.Add(nCodeOffset, nId);
            }
        }

        public override void WriteSection()
        {
            _scw.StartSection(0x44000000);

            _scw.WriteInt32(_codeOffsetToElementId.Count);

            // Pairs are written in the dictionary's enumeration order, each as relative offset
            // then element id.
            foreach (KeyValuePair<int, int> kvp in _codeOffsetToElementId)
            {
                _scw.WriteInt32(kvp.Key);
                _scw.WriteInt32(kvp.Value);
            }

            _scw.EndSection();
        }
    }

    /// <summary>
    /// Writes each table entry's id together with its position in the array passed to the
    /// constructor.
    /// </summary>
    internal class SafetyVarIdTableWriter : SafetyCodeSectionWriter
    {
        List<ISafetyTableEntry> _tableEntries = new List<ISafetyTableEntry>();

        internal SafetyVarIdTableWriter(SafetyCodeWriter   scw,
                                         ISafetyTableEntry[] tableEntries)
            : base(scw)
        {
            // Copies the array into a new list, so later changes to the caller's array do not
            // change what gets written.
            _tableEntries = new List<ISafetyTableEntry>(tableEntries);
        }

        public override void WriteSection()
        {
            _scw.StartSection(0x45000000);

            _scw.WriteInt32(_tableEntries.Count);
            // The written index is the entry's position, so entry order in the array determines
            // the index each id gets.
            for( int i = 0 ; i < _tableEntries.Count ; i++)
            {
                _scw.WriteInt32(i);
                _scw.WriteInt32((int)_tableEntries[i].Id);
            }

            _scw.EndSection();
        }
    }

    /// <summary>
    /// Embeds a raw byte array as one section, with its length first so a reader knows how many
    /// bytes follow.
    /// </summary>
    internal class SafetyFileStreamWriter : SafetyCodeSectionWriter
    {
        byte[] _abFile;

        internal SafetyFileStreamWriter(SafetyCodeWriter scw,
                                         byte[] abFile)
            : base(scw)
        {
            _abFile = abFile;
        }

        public override void WriteSection()
        {
            _scw.StartSection(0x47000000);
            // The length prefix is the array length; an empty array gives a zero length and no
            // data.
            _scw.WriteInt32(_abFile.Length);
            _scw.WriteFileStream(_abFile);
            _scw.EndSection();
        }
    }

    /// <summary>
    /// Writes each logical device name together with the identification of the device it maps to,
    /// all as string-table references.
    /// </summary>
    internal class SafetyLogDevListWriter : SafetyCodeSectionWriter
    {
        SafetyStringTableWriter _sstw;
        Dictionary<string, IDeviceIdentification> _logDevs;

        internal SafetyLogDevListWriter(SafetyCodeWriter    scw,
                                         SafetyStringTableWriter sstw,
                                         Dictionary<string, IDeviceIdentification> logDevs)
            : base(scw)
        {
            _sstw = sstw;
            _logDevs = logDevs;
        }

        public override void WriteSection()
        {
            _scw.StartSection(0x48000000);
            _scw.WriteInt32(_logDevs.Count);

            // Each entry is four references, in this order: the dictionary key, the device type as
            // text, the id and the version.
            foreach (KeyValuePair<string, IDeviceIdentification> kvp in _logDevs)
            {
                _scw.WriteInt32(_sstw.GetStringRef(kvp.Key));
                _scw.WriteInt32(_sstw.GetStringRef(kvp.Value.Type.ToString()));
                _scw.WriteInt32(_sstw.GetStringRef(kvp.Value.Id));
                _scw.WriteInt32(_sstw.GetStringRef(kvp.Value.Version));
            }

            _scw.EndSection();
        }
    }

    /// <summary>
    /// Writes fixed pin information: the application pin CRC, the string id of the pin name, the
    /// pin revision, the download CRC and a date-time.
    /// </summary>
    internal class SafetyPinInfoWriter : SafetyCodeSectionWriter
    {
        uint _uAppPinCrc;
        int  _nStringIdPinName;
        uint _uPinRevision;
        uint _uDownloadCrc;
        DateTime _dt;

        internal SafetyPinInfoWriter(SafetyCodeWriter scw,
                                     uint uAppPinCrc,
                                     int nStringIdPinName,
                                     uint uPinRevision,
                                     uint uDownloadCrc,
                                     DateTime dt)
            : base(scw)
        {
            _uAppPinCrc  = uAppPinCrc;
            _nStringIdPinName = nStringIdPinName;
            _uPinRevision = uPinRevision;
            _uDownloadCrc = uDownloadCrc;
            _dt          = dt;
        }

        public override void WriteSection()
        {
            _scw.StartSection(0x4A000000);
            // The unsigned values are cast to int only to pass through WriteInt32; in the default
            // unchecked context the 32 bits stay the same and values above int.MaxValue read as
            // negative.
            _scw.WriteInt32((int)_uAppPinCrc);
            _scw.WriteInt32(_nStringIdPinName);
            _scw.WriteInt32((int)_uPinRevision);
            _scw.WriteInt32((int)_uDownloadCrc);
            _scw.WriteDateTime(_dt);
            _scw.EndSection();
        }
    }

    /// <summary>
    /// Turns constant literals into a value, a type name and two encoding words. SafetyValueChecker
    /// supplies the value and type, and EncodeLiteralFormat records how the text was written.
    /// </summary>
    public static class SafetyValueEncoder
    {
        /// <summary>
        /// The value and type name come from SafetyValueChecker, and the layout words are computed
        /// for the checker's BestType rather than the Type string.
        /// </summary>
        public static void DetermineConstant(string stValue, out int nValue, out string stType, out int nValueInfo, out int nLayoutInfo)
        {
            SafetyValueChecker svc = new SafetyValueChecker(stValue);
            nValue = svc.Value;
            stType = svc.Type;
            EncodeLiteralFormat(stValue, svc.BestType, out nValueInfo, out nLayoutInfo);
        }


        /// <summary>
        /// Checks a value against the range of a base type, treating the plain and SAFE forms the
        /// same. Example: 300 passes for WORD, INT, DWORD and DINT but fails for BYTE.
        /// </summary>
        public static bool IsValidValue(long lValue, CodeFormatBaseType baseType)
        {
            switch (baseType)
            {
                // Boolean values are only 0 or 1; 2 is rejected even though it fits in a byte.
                case CodeFormatBaseType.BOOL:
                case CodeFormatBaseType.SAFEBOOL:
                    return (0L == lValue || 1L == lValue);

                case CodeFormatBaseType.BYTE:
                case CodeFormatBaseType.SAFEBYTE:
                    return (lValue >= byte.MinValue && lValue <= byte.MaxValue);

                case CodeFormatBaseType.WORD:
                case CodeFormatBaseType.SAFEWORD:
                    return (lValue >= ushort.MinValue && lValue <= ushort.MaxValue);

                case CodeFormatBaseType.INT:
                case CodeFormatBaseType.SAFEINT:
                    return (lValue >= short.MinValue && lValue <= short.MaxValue);

                case CodeFormatBaseType.DWORD:
                case CodeFormatBaseType.SAFEDWORD:
                    return (lValue >= uint.MinValue && lValue <= uint.MaxValue);

                case CodeFormatBaseType.DINT:
                case CodeFormatBaseType.SAFEDINT:
                    return (lValue >= int.MinValue && lValue <= int.MaxValue);

                // Time values are unsigned 32-bit, so negative durations are rejected.
                case CodeFormatBaseType.TIME:
                case CodeFormatBaseType.SAFETIME:
                    return( lValue >= 0 && lValue <= uint.MaxValue );

                // Types without a listed range, UNKNOWN among them, never count as valid.
                default:
                    return false;

            }
        }

        /// <summary>
        /// Builds nValueInfo by OR-ing fields onto the base type: 0x10000 for an explicit type
        /// prefix, 0x100–0x300 for the number system or time-unit flags shifted into bits 8–12, and
        /// the leading-zero count in the top byte. nLayoutInfo marks where the underscores were.
        /// Example: "16#00_FF" as SAFEWORD gives (int)SAFEWORD | 0x200 | 0x02000000, and layout 4.
        /// </summary>
        public static void EncodeLiteralFormat(string stLiteral, CodeFormatBaseType type, out int nValueInfo, out int nLayoutInfo)
        {
            // When the literal is null, empty or of type UNKNOWN, the outputs stay as the base
            // type and zero layout.
            nValueInfo  = (int)type;

            nLayoutInfo = 0;

            if(stLiteral != null && string.Empty != stLiteral)
            {
                if(CodeFormatBaseType. UNKNOWN != type)
                {
                    // Only the first minus is removed, so the sign itself is not recorded in
                    // either output.
                    if(stLiteral.StartsWith("-")) // not really part of value literal, but in encoding point of view this sign prefix belongs to a value literal, 
                    {                       // so we can increase the coder efficiency here by neglecting this sign in every value literal coding
                        stLiteral = stLiteral.Substring(1);
                    }

                    // Underscores at the edges are trimmed before each prefix test, so a prefix
                    // can still be found after "_" padding.
                    string stLiteralBorderLessUnderscores = RemoveLeadingTrailingUnderscores(stLiteral);

                    //1: type prefix
                    string stLiteralNoTypePrefix;
                    // Time prefixes such as "t#" are stripped here but add no bit; only the
                    // integer-type prefixes set 0x10000.
                    nValueInfo |= DetermineTypePrefix(stLiteralBorderLessUnderscores, out stLiteralNoTypePrefix);

                    // Trimmed again because removing a prefix can leave an underscore at the new
                    // start.
                    string stLiteralNoLeadingTrailingUnderscoresNoTypePrefix = RemoveLeadingTrailingUnderscores(stLiteralNoTypePrefix);

                    //2: number format
                    string stLiteralNoTypePrefixNoNumberFormatPrefix;
                    // For boolean, time and unknown types this adds nothing, which leaves bits
                    // 8–12 free for the time-unit flags below.
                    nValueInfo |= DetermineNumberSystem(stLiteralNoLeadingTrailingUnderscoresNoTypePrefix, type, out stLiteralNoTypePrefixNoNumberFormatPrefix);

                    string stTmpStrip1 = RemoveLeadingTrailingUnderscores(stLiteralNoTypePrefixNoNumberFormatPrefix);

                    // Runs before the time literal's inner underscores are removed. Example:
                    // "T#1h_30m" reaches here as "1h_30m" and sets hour and minute, giving 0xC00.
                    if (CodeFormatBaseType.SAFETIME == type ||
                        CodeFormatBaseType.TIME == type)
                    {
                        nValueInfo |= DetermineTimeIdentifiers(stTmpStrip1);
                    }

                    //3: remove unneeded underscores
                    string stLiteralCleanedUp = RemoveUnsuitableUnderscores(stTmpStrip1, type);

                    //4: leading zeroes
                    nValueInfo |= DetermineLeadingZeroes(stLiteralCleanedUp, type);

                    //5: underscored characters
                    string stLiteralNoUnderscores;
                    // The layout bitmask is computed after RemoveUnsuitableUnderscores, so for
                    // boolean, time and unknown types it is always 0.
                    nLayoutInfo = DetermineUnderscorePattern(stLiteralCleanedUp, out stLiteralNoUnderscores);
                }
            }
        }


        /// <summary>
        /// Strips every underscore from both ends, so "__12_" becomes "12" and a string of only
        /// underscores becomes empty.
        /// </summary>
        static string RemoveLeadingTrailingUnderscores(string stLiteral)
        {
            string stLiteralCopy = stLiteral;

            while (stLiteralCopy.StartsWith("_")) // remove leading underscores
            {
                stLiteralCopy = stLiteralCopy.Remove(0, 1);
            }

            while (stLiteralCopy.EndsWith("_")) // remove trailing underscores
            {
                stLiteralCopy = stLiteralCopy.Remove(stLiteralCopy.Length - 1, 1);
            }

            return stLiteralCopy;
        }

        /// <summary>
        /// For UNKNOWN, SAFEBOOL, TIME and SAFETIME every underscore is removed. For the other
        /// types the literal comes back unchanged, so its underscores can be recorded as layout.
        /// </summary>
        static string RemoveUnsuitableUnderscores(string stLiteral, CodeFormatBaseType type)
        {
            string stLiteralCopy = stLiteral;

            List<int> nUnderscorePositions = new List<int>();

            for (int i = 0; i < stLiteral.Length; i++)
            {
                if ('_' == stLiteral[i])
                {
                    if (CodeFormatBaseType.UNKNOWN == type || // direct representation
                        CodeFormatBaseType.SAFEBOOL == type ||
                        CodeFormatBaseType.TIME == type ||
                        CodeFormatBaseType.SAFETIME == type)
                    {
                        nUnderscorePositions.Add(i);
                    }
                }
            }

            // Positions are removed from last to first, so each earlier removal does not shift the
            // indexes still to be processed.
            for (int i = nUnderscorePositions.Count - 1; i >= 0; i--)
            {
                stLiteralCopy = stLiteralCopy.Remove(nUnderscorePositions[i], 1);
            }

            return stLiteralCopy;
        }
        

        /// <summary>
        /// Sets bit i for each underscore at index i of the literal it receives, and returns the
        /// text with all underscores removed. Example: "00_FF" gives 4 and "00FF".
        /// </summary>
        static int DetermineUnderscorePattern(string stLiteral, out string stLiteralWithoutUnderscores)
        {
            stLiteralWithoutUnderscores = stLiteral;

            int nValueInfo = 0;

            if(-1 != stLiteral.IndexOf("_"))
            {
                for (int i = 0; i < stLiteral.Length; i++)
                {
                    if ('_' == stLiteral[i])
                    {
                        nValueInfo |= (1 << i);
                    }
                }

                while (-1 != stLiteralWithoutUnderscores.IndexOf("_"))
                {
                    int nPos = stLiteralWithoutUnderscores.IndexOf("_");
                    stLiteralWithoutUnderscores = stLiteralWithoutUnderscores.Remove(nPos, 1);
                }
            }

            return nValueInfo;
        }

        /// <summary>
        /// Returns 0x300 for a "2#" prefix, 0x200 for "16#" and 0x100 for anything else. The prefix
        /// test ignores case, and the matched prefix is removed from the returned text.
        /// </summary>
        static int DetermineNumberSystem(string stLiteral, CodeFormatBaseType type, out string stLiteralNoPrefix)
        {
            stLiteralNoPrefix = stLiteral;

            int nValueInfo = 0;

            if (CodeFormatBaseType.SAFEBOOL == type ||  // no need to specify number system
                CodeFormatBaseType.SAFETIME == type ||
                CodeFormatBaseType.UNKNOWN  == type ||
                CodeFormatBaseType.TIME     == type)
            {
                // already default
            }
            else
            {
                // Any other radix prefix falls through to decimal, and its text is left in place.
                if(stLiteral.ToLowerInvariant().StartsWith("2#"))
                {
                    nValueInfo = 0x300; // binary
                    stLiteralNoPrefix = stLiteral.Substring(2);
                }
                else if(stLiteral.ToLowerInvariant().StartsWith("16#"))
                {
                    nValueInfo = 0x200; // hexadecimal
                    stLiteralNoPrefix = stLiteral.Substring(3);
                }
                else
                {
                    nValueInfo = 0x100; // decimal
                }
            }

            return nValueInfo;
        }

        /// <summary>
        /// Recognizes the integer type prefixes and the time prefixes without regard to case, and
        /// cuts the text up to the first '#'.
        /// </summary>
        static int DetermineTypePrefix(string stLiteral, out string stLiteralWithoutPrefix)
        {
            int nValueInfo = 0;

            if (stLiteral.ToLowerInvariant().StartsWith("bool#") ||
                stLiteral.ToLowerInvariant().StartsWith("byte#") ||
                stLiteral.ToLowerInvariant().StartsWith("word#") ||
                stLiteral.ToLowerInvariant().StartsWith("dword#") ||
                stLiteral.ToLowerInvariant().StartsWith("int#") ||
                stLiteral.ToLowerInvariant().StartsWith("dint#"))
            {
                nValueInfo = 0x10000; // explicit type prefix
                stLiteralWithoutPrefix = stLiteral.Substring(stLiteral.IndexOf("#") + 1);
            }
            else if (stLiteral.ToLowerInvariant().StartsWith("time#") ||
                     stLiteral.ToLowerInvariant().StartsWith("t#"))
            {
                // A time prefix is removed, but the returned value stays 0.
                stLiteralWithoutPrefix = stLiteral.Substring(stLiteral.IndexOf("#") + 1);
            }
            else
            {
                stLiteralWithoutPrefix = stLiteral;
            }

            return nValueInfo;
        }

        /// <summary>
        /// Counts leading '0' characters but never the last character, so "0" gives 0 and "007"
        /// gives 2. The count is shifted into bits 24–31; only its low 8 bits survive the mask.
        /// </summary>
        static int DetermineLeadingZeroes(string stLiteral, CodeFormatBaseType type)
        {
            int nLeadingZeroes = 0;

            if(stLiteral != string.Empty)
            {
                // Stops at the first character that is not '0', including an underscore; for
                // "00_FF" the count is 2.
                for (int i = 0; i < stLiteral.Length - 1; i++) // loop to the second last => leave one leading zero alone if present
                {
                    if ('0' != stLiteral[i])
                    {
                        break;
                    }
                    else
                    {
                        ++nLeadingZeroes;
                    }
                }
            }

            int nLeadingZeroesEncoded = (int)(0xff000000 & (nLeadingZeroes << 24));

            return nLeadingZeroesEncoded;
        }

        /// <summary>
        /// Sets one flag per unit found (day 0x10, hour 0x08, minute 0x04, second 0x02, millisecond
        /// 0x01) and shifts the result left by 8. Each search runs on the text after the previous
        /// unit, which keeps the units in order.
        /// </summary>
        static int DetermineTimeIdentifiers(string stLiteral)
        {
            int nTimeIdentifiers = 0;

            string stLiteralCopy = stLiteral.ToLowerInvariant();

            int nPos = stLiteralCopy.IndexOf("d");
            if (-1 != nPos)
            {
                nTimeIdentifiers |= 0x10; // day
                // Cutting after each found unit keeps a later search from matching letters that
                // belong to earlier units.
                stLiteralCopy = stLiteralCopy.Substring(nPos + 1);
            }

            nPos = stLiteralCopy.IndexOf("h");
            if (-1 != nPos)
            {
                nTimeIdentifiers |= 0x08; // hour
                stLiteralCopy = stLiteralCopy.Substring(nPos + 1);
            }

            nPos = stLiteralCopy.IndexOf("m");
            // An "m" followed by "s" is part of "ms", so it is not counted as minutes. Example:
            // "500ms" sets only the millisecond flag.
            if (-1 != nPos && ( nPos == stLiteralCopy.Length-1 || stLiteralCopy[nPos+1] != 's'))
            {
                nTimeIdentifiers |= 0x04; // minute
                stLiteralCopy = stLiteralCopy.Substring(nPos + 1);
            }

            nPos = stLiteralCopy.IndexOf("s");
            // An "s" preceded by "m" also belongs to "ms" and is left to the millisecond check
            // below.
            if (-1 != nPos && stLiteralCopy[nPos-1] != 'm')
            {
                nTimeIdentifiers |= 0x02; // second
                stLiteralCopy = stLiteralCopy.Substring(nPos + 1);
            }

            nPos = stLiteralCopy.IndexOf("ms");
            if (-1 != nPos)
            {
                nTimeIdentifiers |= 0x01; // millisecond
            }

            // encode into bit positions 8 to 12
            int nRetVal = nTimeIdentifiers << 8;

            return nRetVal;
        }
    }
}
