using System;
using System.Diagnostics.CodeAnalysis;

using _3S.ElreVia.Safety;

namespace _3S.ElreVia.SafetyEditor.CodeFormat
{
    /// <summary>
    /// Reader for the sections and entries of safety code
    /// </summary>
    [ConditionalActivateMessages( "AP.Safety" )]
    public interface ISafetyCodeReader
    {
        /// <summary>
        /// Prepares the reader for the given code
        /// </summary>
        /// <param name="code">the code to be read</param>
        void Initialize( byte[] code );
        /// <summary>
        /// Reads a section tag
        /// </summary>
        /// <returns>the section tag</returns>
        int ReadSectionTag();
        /// <summary>
        /// Reads the object length
        /// </summary>
        /// <returns>the object length</returns>
        int ReadObjectLength();
        /// <summary>
        /// Reads the object properties
        /// </summary>
        /// <returns>the object properties</returns>
        int ReadObjectProperties();
        /// <summary>
        /// Reads the content CRC
        /// </summary>
        /// <returns>the content CRC</returns>
        int ReadContentCrc();
        /// <summary>
        /// Reads the overall CRC
        /// </summary>
        /// <returns>the overall CRC</returns>
        int ReadOverallCrc();
        /// <summary>
        /// Reads a string table entry
        /// </summary>
        /// <param name="nStringId">string id</param>
        /// <param name="nEntryLength">entry length</param>
        /// <param name="bIsComponent">flag indicating a component entry</param>
        void ReadStringEntry( out int nStringId, out int nEntryLength, out bool bIsComponent );
        /// <summary>
        /// Reads a component entry
        /// </summary>
        /// <param name="nCompoXId">id of the first part</param>
        /// <param name="nCompoYId">id of the second part</param>
        void ReadComponent( out int nCompoXId, out int nCompoYId );
        /// <summary>
        /// Reads a string of the given length
        /// </summary>
        /// <param name="nLength">length of the string</param>
        /// <returns>the string</returns>
        string ReadString( int nLength );
        /// <summary>
        /// Reads a value table entry
        /// </summary>
        /// <param name="nValueId">value id</param>
        /// <param name="nBinaryValue">binary value</param>
        /// <param name="nValueInfo">value info</param>
        /// <param name="nLayoutInfo">layout info</param>
        void ReadValueEntry( out int nValueId, out int nBinaryValue, out int nValueInfo, out int nLayoutInfo );
        /// <summary>
        /// Reads a declaration table entry
        /// </summary>
        /// <param name="nDeclCodeAndCommentRef">declaration code and comment reference</param>
        /// <param name="nTypeOrInitAndNameRef">type or initial value and name reference</param>
        void ReadDeclarationEntry( out int nDeclCodeAndCommentRef, out int nTypeOrInitAndNameRef );
        /// <summary>
        /// Reads the checker parameters
        /// </summary>
        /// <param name="nWarningFlags">warning flags</param>
        /// <param name="nMaxNumSignificantCharacters">maximum number of significant characters</param>
        /// <param name="nMaxNumUserDeclarations">maximum number of user declarations</param>
        /// <param name="nMaxNumNetworks">maximum number of networks</param>
        /// <param name="nMaxNumCalls">maximum number of calls</param>
        void ReadCheckerParameters( out int nWarningFlags, out int nMaxNumSignificantCharacters, out int nMaxNumUserDeclarations, out int nMaxNumNetworks, out int nMaxNumCalls );
        /// <summary>
        /// Reads an object list entry
        /// </summary>
        /// <param name="nNameRef">name reference</param>
        /// <param name="nTypeRef">type reference</param>
        /// <param name="nVersionRef">version reference</param>
        /// <param name="nDomainRef">domain reference</param>
        /// <param name="uContentCrc">content CRC</param>
        void ReadObjectEntry( out int nNameRef, out int nTypeRef, out int nVersionRef, out int nDomainRef, out uint uContentCrc );
        /// <summary>
        /// Reads a code line
        /// </summary>
        /// <param name="nCode">op code</param>
        /// <param name="nArg">argument</param>
        void ReadCodeLine( out int nCode, out int nArg );
        /// <summary>
        /// Reads a file stream
        /// </summary>
        /// <param name="nLength">length of the stream</param>
        /// <param name="nPaddingBytes">number of padding bytes</param>
        /// <returns>the stream content</returns>
        byte[] ReadFileStream( int nLength, int nPaddingBytes );
        /// <summary>
        /// Reads a date and time
        /// </summary>
        /// <returns>the date and time</returns>
        DateTime ReadDateTime();
        /// <summary>
        /// Moves to the start of the current section
        /// </summary>
        void JumpToStartOfSection();
        /// <summary>
        /// Reads a 32 bit integer
        /// </summary>
        /// <returns>the integer</returns>
        int ReadInt32();
    }

    /// <summary>
    /// Helper class to determine code format object type
    /// </summary>
    [ConditionalActivateMessages( "AP.Safety" )]
    public static class CodeFormatShortTypes
    {
        /// <summary>
        /// see CODE_MODEL_SIGNATURE_TYPE_SHORT_APP
        /// </summary>
        public const string TYPE_SHORT_APP = "APP";
        /// <summary>
        /// see CODE_MODEL_SIGNATURE_TYPE_SHORT_PROGRAM
        /// </summary>
        public const string TYPE_SHORT_PROGRAM = "PRG";
        /// <summary>
        /// see CODE_MODEL_SIGNATURE_TYPE_SHORT_FB
        /// </summary>
        public const string TYPE_SHORT_FB = "FB";
        /// <summary>
        /// see CODE_MODEL_SIGNATURE_TYPE_SHORT_GVL
        /// </summary>
        public const string TYPE_SHORT_GVL = "GVL";
        /// <summary>
        /// see CODE_MODEL_SIGNATURE_TYPE_SHORT_TASK
        /// </summary>
        public const string TYPE_SHORT_TASK = "TASK";
        /// <summary>
        /// see CODE_MODEL_SIGNATURE_TYPE_SHORT_MAPPING
        /// </summary>
        public const string TYPE_SHORT_MAPPING = "MAP";
        /// <summary>
        /// see CODE_MODEL_SIGNATURE_TYPE_SHORT_CONFIG
        /// </summary>
        public const string TYPE_SHORT_CONFIG = "CNF";
        /// <summary>
        /// see CODE_MODEL_SIGNATURE_TYPE_SHORT_PARAM
        /// </summary>
        public const string TYPE_SHORT_IPARAMS = "PAR";
    }

    /// <summary>
    /// Code format object type values
    /// </summary>
    [ConditionalActivateMessages( "AP.Safety" )]
    public enum CodeFormatObjectType
    {
        /// <summary>
        /// see CODE_MODEL_TYPE_NONE
        /// </summary>
        None    = 0x00,
        /// <summary>
        /// see CODE_MODEL_TYPE_TASK
        /// </summary>
        Task    = 0x01,
        /// <summary>
        /// see CODE_MODEL_TYPE_GVL
        /// </summary>
        GVL     = 0x02,
        /// <summary>
        /// see CODE_MODEL_TYPE_PRG
        /// </summary>
        Program = 0x03,
        /// <summary>
        /// see CODE_MODEL_TYPE_FB
        /// </summary>
        FunctionBlock = 0x04,
        /// <summary>
        /// see CODE_MODEL_TYPE_APP
        /// </summary>
        App     = 0x10,
        /// <summary>
        /// see CODE_MODEL_TYPE_MAP
        /// </summary>
        Mapping = 0x12,
        /// <summary>
        /// see CODE_MODEL_TYPE_CNF
        /// </summary>
        Config  = 0x13,
        /// <summary>
        /// see CODE_MODEL_TYPE_PARAM
        /// </summary>
        Param   = 0x20
    }

    /// <summary>
    /// Code format section tags values (section type id)
    /// </summary>
    [ConditionalActivateMessages( "AP.Safety" )]
    public enum CodeFormatSectionTags
    {
        /// <summary>
        /// see CODE_MODEL_TAG_HEADER
        /// </summary>
        ObjectHeader         = 0x01,
        /// <summary>
        /// see CODE_MODEL_TAG_META_STRINGS
        /// </summary>
        MetaStringTable      = 0x03,
        /// <summary>
        /// see CODE_MODEL_TAG_CONTENT_STRINGS
        /// </summary>
        ContentStringTable   = 0x10,
        /// <summary>
        /// see CODE_MODEL_TAG_CONTENT_VALUES
        /// </summary>
        ValueTable           = 0x12,
        /// <summary>
        /// see CODE_MODEL_TAG_DECL_TABLE
        /// </summary>
        DeclarationTable     = 0x13,
        /// <summary>
        /// see CODE_MODEL_TAG_PARAMS_TASK
        /// </summary>
        TaskParams           = 0x14,
        /// <summary>
        /// see CODE_MODEL_TAG_DECL_TABLE2
        /// </summary>
        DeclarationTable2    = 0x15,
        /// <summary>
        /// see CODE_MODEL_TAG_CODE_MOD_PRE
        /// </summary>
        ModPreCode           = 0x23,
        /// <summary>
        /// see CODE_MODEL_TAG_CODE_MOD_TASK
        /// </summary>
        ModTaskCode          = 0x24,
        /// <summary>
        /// see CODE_MODEL_TAG_CODE_MOD_POST
        /// </summary>
        ModPostCode          = 0x25,
        /// <summary>
        /// see CODE_MODEL_TAG_CODE_INST_CALL
        /// </summary>
        InstCallCode         = 0x26,
        /// <summary>
        /// see CODE_MODEL_TAG_APP_PARAMS
        /// </summary>
        AppParams            = 0x30,
        /// <summary>
        /// see CODE_MODEL_TAG_ELEMENT_ID_TABLE
        /// </summary>
        ElementIdTable       = 0x44,
        /// <summary>
        /// see CODE_MODEL_TAG_VARIABLE_ID_TABLE
        /// </summary>
        VariableIdTable      = 0x45,
        /// <summary>
        /// see CODE_MODEL_TAG_APP_OBJECT_LIST
        /// </summary>
        AppObjectList        = 0x46,
        /// <summary>
        /// see CODE_MODEL_TAG_FILE_STREAM
        /// </summary>
        FileStream           = 0x47,
        /// <summary>
        /// see CODE_MODEL_TAG_LOG_DEVICE_LIST
        /// </summary>
        LogDevList           = 0x48,
        /// <summary>
        /// see CODE_MODEL_TAG_PIN_INFO
        /// </summary>
        PinInfo              = 0x4A,
        /// <summary>
        /// see CODE_MODEL_TAG_VIEW_CONTENT_STRINGS
        /// </summary>
        ViewOnlyStringTable  = 0x80,
        /// <summary>
        /// see CODE_MODEL_TAG_TargetAdaptation
        /// </summary>
        TargetDlFormat       = 0xFF
    }

    /// <summary>
    /// Predefined strings in safety code
    /// </summary>
    [ConditionalActivateMessages( "AP.Safety" )]
    public enum PredefinedStrings
    {
        /// <summary>
        /// see CODE_MODEL_SID_EMPTY
        /// </summary>
        EMPTY = 0xffff,
        /// <summary>
        /// see CODE_MODEL_SID_BOOL
        /// </summary>
        BOOL = 0x8100,
        /// <summary>
        /// see CODE_MODEL_SID_SAFEBOOL
        /// </summary>
        SAFEBOOL = 0x8101,
        /// <summary>
        /// see CODE_MODEL_SID_BYTE
        /// </summary>
        BYTE = 0x8160,
        /// <summary>
        /// see CODE_MODEL_SID_SAFEBYTE
        /// </summary>
        SAFEBYTE = 0x8161,
        /// <summary>
        /// see CODE_MODEL_SID_WORD
        /// </summary>
        WORD = 0x8180,
        /// <summary>
        /// see CODE_MODEL_SID_SAFEWORD
        /// </summary>
        SAFEWORD = 0x8181,
        /// <summary>
        /// see CODE_MODEL_SID_INT
        /// </summary>
        INT = 0x8190,
        /// <summary>
        /// see CODE_MODEL_SID_SAFEINT
        /// </summary>
        SAFEINT = 0x8191,
        /// <summary>
        /// see CODE_MODEL_SID_DWORD
        /// </summary>
        DWORD = 0x81A0,
        /// <summary>
        /// see CODE_MODEL_SID_SAFEDWORD
        /// </summary>
        SAFEDWORD = 0x81A1,
        /// <summary>
        /// see CODE_MODEL_SID_TIME
        /// </summary>
        TIME = 0x81A4,
        /// <summary>
        /// see CODE_MODEL_SID_SAFETIME
        /// </summary>
        SAFETIME = 0x81A5,
        /// <summary>
        /// see CODE_MODEL_SID_DINT
        /// </summary>
        DINT = 0x81B2,
        /// <summary>
        /// see CODE_MODEL_SID_SAFEDINT
        /// </summary>
        SAFEDINT = 0x81B3,
        /// <summary>
        /// Special string code
        /// </summary>
        ILLEGAL = 0x810F
    }

    /// <summary>
    /// Reserved string ids in safety code
    /// </summary>
    [ConditionalActivateMessages( "AP.Safety" )]
    internal enum ReservedStringIds
    {
        /// <summary>
        /// String id of the SDD file name
        /// </summary>
        SddFileName = 0x8000
    }

    /// <summary>
    /// Predefined strings in prepared code
    /// </summary>
    [ConditionalActivateMessages( "AP.Safety" )]
    public enum SafetyCodeFlags
    {
        /// <summary>
        /// Flag to indicate relevance for view only
        /// </summary>
        XViewOnlyRelevant   = unchecked((int)0x80000000),

        /// <summary>
        /// see CODE_MODEL_FLG_OPEXT
        /// </summary>
        OpExtFlag = 0x10000

    }

    /// <summary>
    /// Op codes of safety code
    /// </summary>
    [ConditionalActivateMessages( "AP.Safety" )]
    public enum SafetyOpCodes : uint
    {
        // Bit 31: the line is commented out (the checker reads such lines but does not check them).
        Commented   = 0x80000000,
        /// <summary>
        /// CRC
        /// </summary>
        Crc         = 0xC0000000,
        /// <summary>
        /// Title
        /// </summary>
        Title       = 0xC1000000,
        /// <summary>
        /// Comment
        /// </summary>
        Comment     = 0xC2000000,
        /// <summary>
        /// Empty pin
        /// </summary>
        EmptyPin    = 0x43000000,
        /// <summary>
        /// Begin of a call
        /// </summary>
        CallBegin   = 0x44000000,
        /// <summary>
        /// End of a call
        /// </summary>
        CallEnd     = 0x45000000,
        /// <summary>
        /// Erroneous operation
        /// </summary>
        ErrOp       = 0x4F000000,
        /// <summary>
        /// End of code
        /// </summary>
        EndOfCode   = 0x00000000,
        /// <summary>
        /// Network head
        /// </summary>
        NetworkHead = 0x01000000,
        /// <summary>
        /// Label
        /// </summary>
        Label       = 0x02000000,
        /// <summary>
        /// Conditional return
        /// </summary>
        CondReturn  = 0x03000000,
        /// <summary>
        /// Conditional jump
        /// </summary>
        CondJump    = 0x04000000,
        /// <summary>
        /// Push value
        /// </summary>
        PushVal     = 0x08000000,
        /// <summary>
        /// Push address
        /// </summary>
        PushAdr     = 0x10000000,
        /// <summary>
        /// Push variable
        /// </summary>
        PushVar     = 0x11000000,
        /// <summary>
        /// Copy variable
        /// </summary>
        CopyVar     = 0x12000000,
        /// <summary>
        /// Pop variable
        /// </summary>
        PopVar      = 0x13000000,
        /// <summary>
        /// Call POU
        /// </summary>
        CallPou     = 0x18000000,
        /// <summary>
        /// NOT
        /// </summary>
        NotOpCode   = 0x20000000,
        /// <summary>
        /// AND
        /// </summary>
        AndOpCode   = 0x21000000,
        /// <summary>
        /// OR
        /// </summary>
        OrOpCode    = 0x22000000,
        /// <summary>
        /// XOR
        /// </summary>
        XorOpCode   = 0x23000000,
        /// <summary>
        /// ADD
        /// </summary>
        Add         = 0x24000000,
        /// <summary>
        /// SUB
        /// </summary>
        SubOpCode   = 0x25000000,
        /// <summary>
        /// MUL
        /// </summary>
        Mul         = 0x26000000,
        /// <summary>
        /// DIV
        /// </summary>
        Div         = 0x27000000,
        /// <summary>
        /// SEL
        /// </summary>
        Sel         = 0x28000000,
        /// <summary>
        /// MUX branch
        /// </summary>
        MuxIf       = 0x29000000,
        /// <summary>
        /// MUX end
        /// </summary>
        MuxEnd      = 0x2A000000,
        /// <summary>
        /// EQ
        /// </summary>
        Eq          = 0x30000000,
        /// <summary>
        /// NE
        /// </summary>
        Ne          = 0x31000000,
        /// <summary>
        /// LT
        /// </summary>
        Lt          = 0x32000000,
        /// <summary>
        /// LE
        /// </summary>
        Le          = 0x33000000,
        /// <summary>
        /// GT
        /// </summary>
        Gt          = 0x34000000,
        /// <summary>
        /// GE
        /// </summary>
        Ge          = 0x35000000,
        /// <summary>
        /// Conversion to BOOL
        /// </summary>
        ToBool      = 0x38000000,
        /// <summary>
        /// Normalize value
        /// </summary>
        NormVal     = 0x39000000,
        /// <summary>
        /// Check value
        /// </summary>
        ChkVal      = 0x3A000000,
        // The names the safety checker (637) gives the IEC operators.
        IecNot = NotOpCode, IecAnd = AndOpCode, IecOr = OrOpCode, IecXor = XorOpCode,
        IecAdd = Add, IecSub = SubOpCode, IecMul = Mul, IecDiv = Div, IecSel = Sel
    }

    /// <summary>
    /// Internal compiler string type
    /// </summary>
    [ConditionalActivateMessages( "AP.Safety" )]
    public enum CodeFormatBaseType
    {
        /// <summary>
        /// Type BOOL
        /// </summary>
        BOOL = 0x00,
        /// <summary>
        /// Type SafeBOOL
        /// </summary>
        SAFEBOOL = 0x01,
        /// <summary>
        /// Type BYTE
        /// </summary>
        BYTE = 0x60,
        /// <summary>
        /// Type SafeBYTE
        /// </summary>
        SAFEBYTE= 0x61,
        /// <summary>
        /// Type WORD
        /// </summary>
        WORD = 0x80,
        /// <summary>
        /// Type SafeWORD
        /// </summary>
        SAFEWORD = 0x81,
        /// <summary>
        /// Type INT
        /// </summary>
        INT = 0x90,
        /// <summary>
        /// Type SafeINT
        /// </summary>
        SAFEINT = 0x91,
        /// <summary>
        /// Type DWORD
        /// </summary>
        DWORD = 0xa0,
        /// <summary>
        /// Type SafeDWORD
        /// </summary>
        SAFEDWORD = 0xa1,
        /// <summary>
        /// Type TIME
        /// </summary>
        TIME = 0xa4,
        /// <summary>
        /// Type SafeTIME
        /// </summary>
        SAFETIME = 0xa5, 
        /// <summary>
        /// Type DINT
        /// </summary>
        DINT = 0xB2,
        /// <summary>
        /// Type SafeDINT
        /// </summary>
        SAFEDINT = 0xB3,  
        /// <summary>
        /// Unknown type
        /// </summary>
        UNKNOWN = 0xff
    }
}
