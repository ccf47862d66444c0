/*
 * Provides one reader class per section of a safety code stream. Every reader shares a
 * SafetyCodeReader, checks its section tag and fills its own table or fields from the stream. A
 * section marked non-mandatory can be skipped: the stream is rewound to the section start and the
 * reader's data stays empty or default. Readers that resolve string ids while reading, such as the
 * object-list reader, need the string table to be read first. The meta-info reader keeps raw ids
 * and resolves them only on request. Lookups of an unknown id mostly throw SafetyException, while
 * the variable and element id tables return -1.
 */
using System.Collections.Generic;
using System.Text;
using PELTELOR.ElreVia.SafetyEditor.CodeFormat;
using System.Diagnostics.CodeAnalysis;
using PELTELOR.ElreVia.SafetyEditor.PinUtil;
using System;

namespace PELTELOR.ElreVia.Safety
{
    [SuppressMessage("AP.Naming", "AbstractClassName")]
    abstract class SafetyCodeSectionReader
    {
        [SuppressMessage ("AP.Patterns", "AvoidNonPrivateInstanceFields")]
        protected SafetyCodeReader _scr;

        public abstract void ReadSection();

        /// <summary>
        /// Mandatory by default; callers turn this off through MandatorySection for sections that
        /// may be absent.
        /// </summary>
        private bool _bMandatory = true;
        
        internal SafetyCodeSectionReader(SafetyCodeReader scr)
        {
            _scr = scr;
        }

        /// <summary>
        /// Read section tag and throw exception if internal format error occurred.
        /// </summary>
        protected virtual bool ReadSectionTag(CodeFormatSectionTags expectedTag)
        {
            int nActualTag = _scr.ReadSectionTag();
            // The tag's section number is in its top byte and is compared with the low byte of the
            // expected enum value.
            if ((((int)expectedTag) & 0xFF) != ((nActualTag >> 24) & 0xFF))
            {
                if (_bMandatory)
                {
                    throw new SafetyException(StringsSafety.InternalErrorOccured);
                }
                // A missing optional section rewinds the stream so that the next reader sees the
                // same tag.
                _scr.JumpToStartOfSection();
                return false;
            }
            // The section size is read and discarded; readers rely on their own entry counts
            // instead.
            _scr.ReadInt32(); // Overall size of this section
            return true;
        }

        protected virtual int ReadFileStreamSectionTag()
        {
            int nActualTag = _scr.ReadSectionTag();
            // This check uses a fixed section number instead of an enum tag and throws even when
            // the section is not mandatory.
            if (71 != ((nActualTag >> 24) & 0xFF))
            {
                throw new SafetyException(StringsSafety.InternalErrorOccured);
            }
            int nOverallLength = _scr.ReadInt32(); // Overall size of this section

            return nOverallLength;
        }

        public bool MandatorySection
        {
            get { return _bMandatory; }
            set { _bMandatory = value; }
        }
    }

    class SafetyMetaInfoReader : SafetyCodeSectionReader
    {
        private ObjectMetaInfo _objMetaInfo;
        private int _nOverallLength;

        internal SafetyMetaInfoReader(SafetyCodeReader scr)
            : base(scr)
        {
        }

        public override void ReadSection()
        {
            if (!ReadSectionTag(CodeFormatSectionTags.ObjectHeader))
            {
                return;
            }

            // A fresh object is created on each successful read. GetMetaInfoObject needs this, so
            // it fails if the header section was skipped.
            _objMetaInfo = new ObjectMetaInfo(string.Empty);

            _nOverallLength = _scr.ReadObjectLength();
            _nStringIdName = _scr.ReadInt32();
            _objMetaInfo.ObjectProperties = _scr.ReadObjectProperties();
            _objMetaInfo.ContentCRC = (uint)_scr.ReadContentCrc();
            // The fields must be read in this exact order to match the stream layout.
            _nStringIdVersion = _scr.ReadInt32();
            _nStringIdComment = _scr.ReadInt32();
            _nStringIdFormat = _scr.ReadInt32();
        }

        private int _nStringIdName;
        private int _nStringIdVersion;
        private int _nStringIdComment;
        private int _nStringIdFormat;

        /// <summary>
        /// Resolves the string ids saved by ReadSection, so the string table may be read before or
        /// after the header. Each call writes the strings into the same object again.
        /// </summary>
        public ObjectMetaInfo GetMetaInfoObject(SafetyStringTableReader sstr)
        {
            _objMetaInfo.ObjectName = sstr.GetString(_nStringIdName);
            _objMetaInfo.ObjectVersionString = sstr.GetString(_nStringIdVersion);
            _objMetaInfo.ObjectComment = sstr.GetString(_nStringIdComment);
            _objMetaInfo.FormatDisplay = sstr.GetString(_nStringIdFormat);
            return _objMetaInfo;
        }

        public int OverallLength
        {
            get { return _nOverallLength; }
        }
    }

    class SafetyStringTableReader : SafetyCodeSectionReader
    {
        /// <summary>
        /// Plain strings keyed by id, preloaded with fixed ids for the built-in type names.
        /// </summary>
        private Dictionary<int, string> _stringTable2 = new Dictionary<int, string>();
        /// <summary>
        /// Composite 'component.property' identifiers, kept apart from plain strings but reachable
        /// through the same GetString.
        /// </summary>
        private Dictionary<int, string> _compoAccessTable = new Dictionary<int, string>();
        private CodeFormatSectionTags _section;

        internal SafetyStringTableReader(SafetyCodeReader scr, CodeFormatSectionTags section)
            : base(scr)
        {
            _section = section;
            // Fill string table with fix entries
            _stringTable2.Add(65535, string.Empty);
            _stringTable2.Add(33025, SafetyTypes.stSAFEBOOL);
            _stringTable2.Add(33121, SafetyTypes.stSAFEBYTE);
            _stringTable2.Add(33169, SafetyTypes.stSAFEINT);
            _stringTable2.Add(33153, SafetyTypes.stSAFEWORD);
            _stringTable2.Add(33185, SafetyTypes.stSAFEDWORD);
            _stringTable2.Add(33203, SafetyTypes.stSAFEDINT);
            _stringTable2.Add(33189, SafetyTypes.stSAFETIME);
            _stringTable2.Add(33024, SafetyTypes.stBOOL);
            _stringTable2.Add(33120, SafetyTypes.stBYTE);
            _stringTable2.Add(33168, SafetyTypes.stINT);
            _stringTable2.Add(33152, SafetyTypes.stWORD);
            _stringTable2.Add(33184, SafetyTypes.stDWORD);
            _stringTable2.Add(33202, SafetyTypes.stDINT);
            _stringTable2.Add(33188, SafetyTypes.stTIME);
            _stringTable2.Add(33039, "ILLEGAL");
        }

        public override void ReadSection()
        {
            if (!ReadSectionTag(_section))
            {
                return;
            }
            ReadSectionImpl();
        }

        private void ReadSectionImpl()
        {
            int nCount = _scr.ReadInt32();

            int nAddMsgId;
            int nDynamicTextMsgId;
            bool bMsgIdToHide;

            for (int i = 0; i < nCount; i++)
            {
                // For a hidden entry the string is a component access built from two ids;
                // otherwise the entry is followed by literal text.
                _scr.ReadStringEntry(out nAddMsgId, out nDynamicTextMsgId, out bMsgIdToHide);
                if (bMsgIdToHide)
                {
                    int nStringIndex, nPropertyIndex;
                    _scr.ReadComponent(out nStringIndex, out nPropertyIndex);
                    // Both parts are looked up right away, so they must be fixed ids or strings
                    // read earlier in this section. Otherwise GetString throws.
                    string stIdentifier = GetString (nStringIndex) + "." + GetString (nPropertyIndex);
                    // Indexer assignment, so a repeated id silently replaces the earlier
                    // composite.
                    _compoAccessTable[nAddMsgId] = stIdentifier;
                }
                else
                {
                    // The text length is the entry's size value minus 4.
                    string stString = _scr.ReadString(nDynamicTextMsgId - 4);
                    // Add throws ArgumentException on a repeated id, including one that collides
                    // with a preloaded fixed id.
                    _stringTable2.Add(nAddMsgId, stString);
                }
            }
        }

        public string GetString(int nStringId)
        {
            // Plain strings are checked first, so an id in both tables resolves to the plain
            // string.
            if (_stringTable2.ContainsKey(nStringId))
            {
                return _stringTable2[nStringId];
            }
            else if (_compoAccessTable.ContainsKey(nStringId))
            {
                return _compoAccessTable[nStringId];
            }
            throw new SafetyException(StringsSafety.InternalErrorOccured);
        }

        public bool HasStringRef(int stringId)
        {
            return _stringTable2.ContainsKey(stringId) || _compoAccessTable.ContainsKey(stringId);
        }

    }


    class SafetyViewOnlyStringTableReader : SafetyCodeSectionReader
    {
        private Dictionary<int, string> _strings = new Dictionary<int, string>();
        private CodeFormatSectionTags _section;

        internal SafetyViewOnlyStringTableReader(SafetyCodeReader scr)
            : base(scr)
        {
            _section = CodeFormatSectionTags.ViewOnlyStringTable;
        }

        public override void ReadSection()
        {
            if (!ReadSectionTag(_section))
            {
                return;
            }
            ReadSectionImpl();
        }


        private void ReadSectionImpl()
        {
            int nCount = _scr.ReadInt32();
            // Reading the section again replaces the previous contents, unlike the main string
            // table.
            _strings.Clear();

            int nAddMsgId;
            int nDynamicTextMsgId;
            bool bMsgIdToHide;

            for (int i = 0; i < nCount; i++)
            {
                _scr.ReadStringEntry(out nAddMsgId, out nDynamicTextMsgId, out bMsgIdToHide);
                // Every entry is read as literal text; the hidden flag is ignored here.
                string stString = _scr.ReadString(nDynamicTextMsgId - 4);
                _strings.Add(nAddMsgId, stString);
            }
        }

        public string GetStringAt(int index)
        {
            if (_strings.ContainsKey(index))
            {
                return _strings[index];
            }
            throw new SafetyException(StringsSafety.InternalErrorOccured);
        }

        public bool HasIndex(int index)
        {
            return _strings.ContainsKey(index);
        }
    }


    class SafetyValueTableReader : SafetyCodeSectionReader
    {
        private Dictionary<int, Constant> _valueTable = new Dictionary<int, Constant>();

        internal SafetyValueTableReader(SafetyCodeReader scr)
            : base(scr)
        {
        }

        public override void ReadSection()
        {
            if (!ReadSectionTag(CodeFormatSectionTags.ValueTable))
            {
                return;
            }
            int nCount = _scr.ReadInt32();

            for (int i = 0; i < nCount; i++)
            {
                Constant val = new Constant();
                int nValueId;
                _scr.ReadValueEntry(
                    out nValueId,
                    out val.nBinaryVal,
                    out val.nValueInfo,
                    out val.nLayoutInfo);
                // A repeated value id throws ArgumentException from Add.
                _valueTable.Add(nValueId, val);
            }
        }

        public int GetValueBinary(int nValueId)
        {
            if (_valueTable.ContainsKey(nValueId))
            {
                return _valueTable[nValueId].nBinaryVal;
            }
            throw new SafetyException(StringsSafety.InternalErrorOccured);
        }

        public string GetValueStringRepresentation(int nValueId)
        {
            if (_valueTable.ContainsKey(nValueId))
            {
                Constant constant = _valueTable[nValueId];

                // Formatting is fully delegated to the decoder, which receives the raw binary,
                // value-info and layout fields together.
                string stConstLiteralValue = SafetyValueDecoder.DecodeLiteralFormat(
                    constant.nBinaryVal,
                    constant.nValueInfo,
                    constant.nLayoutInfo);

                return stConstLiteralValue;
            }
            throw new SafetyException(StringsSafety.InternalErrorOccured);
        }

        public string GetTypeOfValue(int nValueId)
        {
            Constant constant;

            if (_valueTable.ContainsKey(nValueId))
            {
                constant = _valueTable[nValueId];
            }
            else
            {
                throw new SafetyException(StringsSafety.InternalErrorOccured);
            }

            // Only the low byte of the value info is used as the base type.
            string stType = SafetyTypes.ToString((CodeFormatBaseType)(constant.nValueInfo & 0xFF));

            return stType;
        }
    }


    
    class SafetyDeclarationTableReader : SafetyCodeSectionReader
    {
        private List<Declaration2> _declarations2 = new List<Declaration2>();
        [SuppressMessage ("AP.Naming", "ProtectedInstanceFieldName")]
        private bool bDecl2 = true;

        internal SafetyDeclarationTableReader(SafetyCodeReader scr)
            : base(scr)
        {
        }

        public bool Decl2
        {
            get { return bDecl2; }
        }

        public override void ReadSection()
        {
            if (!ReadSectionTag(CodeFormatSectionTags.DeclarationTable2))
            {
                return;
            }

            // Raw packed references are stored as they are; Declaration2 splits them into scope,
            // name, type and comment references when the helper reads it.
            int nCount = _scr.ReadInt32();
            for (int i = 0; i < nCount; i++)
            {
                Declaration2 decl = new Declaration2();
                int nDeclCodeAndCommentRef;
                int nTypeOrInitAndNameRef;
                _scr.ReadDeclarationEntry(out nDeclCodeAndCommentRef, out nTypeOrInitAndNameRef);
                decl.DeclCodeAndCommentRef = nDeclCodeAndCommentRef;
                decl.TypeOrInitAndNameRef = nTypeOrInitAndNameRef;
                _declarations2.Add(decl);
            }
        }

        public List<Declaration2> GetDeclarations2()
        {
            return _declarations2;
        }

        [SuppressMessage("AP.Naming", "MethodName")]
        public static bool bCheckForOutCommentedFlag(int nToCheck)
        {
            // Bit 31 marks an out-commented entry. Example: 0x80000005 gives true.
            return (nToCheck & (1 << 31)) != 0 ? true : false;
        }

        [SuppressMessage("AP.Naming", "MethodName")]
        public static int nRemoveOutCommentedFlag(int nToRemoveFrom)
        {
            int nRet = nToRemoveFrom;
            // Clears only bit 31. Example: 0x80000005 becomes 5.
            nRet &= (int)~(1 << 31);
            return nRet;
        }

        [SuppressMessage("AP.Naming", "MethodName")]
        private static int nRemoveInitFlag(int nToRemoveFrom)
        {
            int nRet = nToRemoveFrom;
            nRet &= (int)~(1 << 20);
            return nRet;
        }
    }

    class SafetyTaskTimeReader : SafetyCodeSectionReader
    {
        private int _nTaskTime;

        internal SafetyTaskTimeReader(SafetyCodeReader scr)
            : base(scr)
        {
        }

        public override void ReadSection()
        {
            if (!ReadSectionTag(CodeFormatSectionTags.TaskParams))
            {
                return;
            }
            // If the section was skipped, the task time stays 0.
            _nTaskTime = _scr.ReadInt32();
        }

        public int GetTaskTime()
        {
            return _nTaskTime;
        }
    }

    class SafetyCheckerParamsReader : SafetyCodeSectionReader
    {
        private CheckerParams _chkparms;

        internal SafetyCheckerParamsReader(SafetyCodeReader scr)
            : base(scr)
        {
        }

        public override void ReadSection()
        {
            if (!ReadSectionTag(CodeFormatSectionTags.AppParams))
            {
                return;
            }
            // Left null if the section was skipped, so GetCheckerParams can return null.
            _chkparms = new CheckerParams();
            // The version comes before the five checker limits; this order follows the stream
            // layout.
            _chkparms.TgtExecVersion = (uint)_scr.ReadInt32();
            int nWarningFlags;
            int nMaxNumSignificantCharacters;
            int nMaxNumUserDeclarations;
            int nMaxNumNetworks;
            int nMaxNumCalls;

            _scr.ReadCheckerParameters(
                out nWarningFlags,
                out nMaxNumSignificantCharacters,
                out nMaxNumUserDeclarations,
                out nMaxNumNetworks,
                out nMaxNumCalls);
            _chkparms.WarningFlags = (uint)nWarningFlags;
            _chkparms.MaxNumSignificantCharacters = nMaxNumSignificantCharacters;
            _chkparms.MaxNumUserDeclarations = nMaxNumUserDeclarations;
            _chkparms.MaxNumNetworks = nMaxNumNetworks;
            _chkparms.MaxNumCalls = nMaxNumCalls;
        }

        public CheckerParams GetCheckerParams()
        {
            return _chkparms;
        }
    }

    class SafetyAppObjectListReader : SafetyCodeSectionReader
    {
        private SafetyStringTableReader _sstr;
        private SafetyVarIdTableReader _svir;

        private List<IObjectEntry> _objectList = new List<IObjectEntry>();
        
        internal SafetyAppObjectListReader(
            SafetyCodeReader scr, 
            SafetyStringTableReader sstr, 
            SafetyVarIdTableReader svir)
            : base(scr)
        {
            _sstr = sstr;
            _svir = svir;
        }

        public override void ReadSection()
        {
            if (!ReadSectionTag(CodeFormatSectionTags.AppObjectList))
            {
                return;
            }
            int nEntryCnt = _scr.ReadInt32();

            for (int i = 0; i < nEntryCnt; i++)
            {
                int nName, nInfo;
                int nLibName, nVersion;
                uint flags;
                _scr.ReadObjectEntry(out nName, out nInfo, out nLibName, out nVersion, out flags);

                // All four string ids are resolved immediately. The string table reader must
                // therefore have read its section before this one, or GetString throws.
                string stName = _sstr.GetString(nName);
                string stInfo = _sstr.GetString(nInfo);
                string stLibName = _sstr.GetString(nLibName);
                string stVersion = _sstr.GetString(nVersion);

                _objectList.Add(new ObjectEntry(stName, stVersion, stInfo, stLibName, flags));       
            }
        }

        public List<IObjectEntry> GetObjectList()
        {
            return _objectList;
        }
    }

    class SafetyElementIdTableReader : SafetyCodeSectionReader
    {
        private Dictionary<int, int> _codeOffsetToElementId = new Dictionary<int, int>();
        /// <summary>
        /// An offset base that only the long overload of TryGetElementId subtracts.
        /// </summary>
        private int _nStartPos = 0;

        internal SafetyElementIdTableReader(SafetyCodeReader scr)
            : base(scr)
        {
        }

        public int StartPos
        {
            get { return _nStartPos; }
            set { _nStartPos = value; }
        }

        public int Count
        {
            get { return _codeOffsetToElementId.Count; }
        }

        public int GetMaximumId()
        { 
            // Starting from 0 means an empty table, or one with only negative ids, yields 0.
            int nRet = 0;
            foreach(KeyValuePair<int, int> kv in _codeOffsetToElementId)
            {
                nRet = Math.Max(nRet, kv.Value);
            }
            return nRet;
        }

        public override void ReadSection()
        {
            if (!ReadSectionTag(CodeFormatSectionTags.ElementIdTable))
            {
                return;
            }
            int nEntryCount = _scr.ReadInt32();

            for (int j = 0; j < nEntryCount; j++)
            {
                int nOffset = _scr.ReadInt32();
                int nElementId = _scr.ReadInt32();
                // Offsets must be unique; Add throws on a repeated offset.
                _codeOffsetToElementId.Add(nOffset, nElementId);
            }
        }

        public Dictionary<int, int> CodeOffsetToElementId
        {
            get { return _codeOffsetToElementId; }
            set { _codeOffsetToElementId = value; }
        }

        /// <summary>
        /// Looks up the raw offset with no StartPos adjustment and reports -1 through the out value
        /// when it is not found.
        /// </summary>
        public bool TryGetElementId(int nOffset, out int nElementId)
        {
            if (_codeOffsetToElementId.ContainsKey(nOffset))
            {
                nElementId = _codeOffsetToElementId[nOffset];
                return true;
            }
            nElementId = -1;
            return false;
        }

        public long TryGetElementId(int nOffset)
        {
            // Converts an absolute offset into a table key. Example: StartPos 100 and offset 124
            // look up key 24.
            int tmp = nOffset - _nStartPos;
            if (_codeOffsetToElementId.ContainsKey(tmp))
            {
                return _codeOffsetToElementId[tmp];
            }
            return -1;
        }
    }

    class SafetyVarIdTableReader : SafetyCodeSectionReader
    {
        private Dictionary<int, int> _varOffsetToVarId = new Dictionary<int, int>();

        internal SafetyVarIdTableReader(SafetyCodeReader scr)
            : base(scr)
        {
        }

        public int Count
        {
            get { return _varOffsetToVarId.Count; }
        }

        public override void ReadSection()
        {
            if (!ReadSectionTag(CodeFormatSectionTags.VariableIdTable))
            {
                return;
            }

            int nCount = _scr.ReadInt32();

            for (int i = 0; i < nCount; i++)
            {
                int nOffset = _scr.ReadInt32();
                int nVarId = _scr.ReadInt32();
                _varOffsetToVarId.Add(nOffset, nVarId);
            }
        }

        public int GetVariableId(int nOffset)
        {
            if (_varOffsetToVarId.ContainsKey(nOffset))
            {
                return _varOffsetToVarId[nOffset];
            }
            
            // -1 signals an offset with no variable id; callers must check for it.
            return -1;
        }

        public int GetMaximumId()
        {
            // Yields 0 for an empty table, which matches the element-id version.
            int nRet = 0;
            foreach (KeyValuePair<int, int> kv in _varOffsetToVarId)
            {
                nRet = Math.Max(nRet, kv.Value);
            }
            return nRet;
        }
    }

    class SafetyFileStreamReader : SafetyCodeSectionReader
    {
        private byte[] _abFile = null;

        internal SafetyFileStreamReader(SafetyCodeReader scr)
            : base(scr)
        {
        }
        public override void ReadSection()
        {
            // Unlike the other readers, this one has no optional path: a wrong tag always throws.
            int nFSectionSize = ReadFileStreamSectionTag();
            int nFileLength = _scr.ReadInt32();

            int nPadding = 0;
            // Any size beyond 12 plus the file length is treated as padding. Example: section size
            // 40 and file length 25 give padding 3.
            if ( nFSectionSize - 12 != nFileLength)
            {
                nPadding = nFSectionSize - 12 - nFileLength;
            }

            // The padding is passed along with the length, presumably so the reader can move past
            // it.
            _abFile = _scr.ReadFileStream(nFileLength, nPadding);
        }
     
        /// <summary>
        /// Returns null until ReadSection has run.
        /// </summary>
        public byte[] GetByteArray()
        {
            return _abFile;
        }
    }
}
