/*
 * Holds the metadata of one safety object: its name, object type, usage, code level, two CRC
 * values, a version string, a comment and a format display string. ObjectProperties packs type,
 * usage and level into one integer and unpacks them again, deriving an implementation mode from
 * the level on the way out. Static helpers map each enum to and from fixed keyword strings and
 * throw SafetyException for anything they do not map. Clone copies every field into a new
 * instance.
 */
using System;

namespace PELTELOR.ElreVia.Safety
{
    public class ObjectMetaInfo : IObjectMetaInfo
    {
        /// <summary>
        /// These constants are the only spellings the level and usage helpers accept or produce;
        /// string switches compare exactly, so "basic" or "callonce" fall through to the exception.
        /// </summary>
        private const string LEVEL_BASIC = "Basic";
        private const string LEVEL_EXTENDED = "Extended";
        private const string LEVEL_EXT = "External";
        private const string LEVEL_IMPLICIT = "Implicit";
        private const string USEAGE_NOCALL = "NoCall";
        private const string USEAGE_UNLIMITED = "Unlimited";
        private const string USEAGE_SINGLECALL = "CallOnce";
        private const string USEAGE_SYSINTERFACE = "IOAPI";

        private string _stObjectname = String.Empty;
        private _3S.ElreVia.SafetyEditor.CodeFormat.CodeFormatObjectType _type = _3S.ElreVia.SafetyEditor.CodeFormat.CodeFormatObjectType.None;
        /// <summary>
        /// A new instance starts with usage NoCall, type None, level None and both CRCs zero; None
        /// has no keyword in TypeToString or LevelToString, so those throw until Type and Level are
        /// set.
        /// </summary>
        private SafetyUseage _usage = SafetyUseage.NoCall;
        private SafetyCodeLevel _level = SafetyCodeLevel.None;
        private UInt32 _uContentCRC = 0;
        private UInt32 _uOverallCRC = 0;
        private String _stObjectVersionString = String.Empty;
        private String _stObjectComment = String.Empty;
        private String _stFormatDisplay = String.Empty;

        #region constructors
        public ObjectMetaInfo(String stObjectname)
        {
            _stObjectname = stObjectname;
            // Only the name comes from the caller; the format display always starts as "0.1", and
            // every other field keeps its initializer.
            _stFormatDisplay = "0.1";
        }
        public ObjectMetaInfo Clone()
        {
            // The constructor resets the format display to "0.1", so the copy on the last
            // assignment is what carries the source's value across; the string fields share
            // references, which cannot change in place.
            ObjectMetaInfo metaInfoClone = new ObjectMetaInfo(_stObjectname);
            metaInfoClone._type = this._type;
            metaInfoClone._usage = this._usage;
            metaInfoClone._level = this._level;
            metaInfoClone._uContentCRC = this._uContentCRC;
            metaInfoClone._uOverallCRC = this._uOverallCRC;
            metaInfoClone._stObjectVersionString = this._stObjectVersionString;
            metaInfoClone._stObjectComment = this._stObjectComment;
            metaInfoClone._stFormatDisplay = this._stFormatDisplay;
            return metaInfoClone;
        }
        #endregion constructors

        #region public properties
        public string ObjectName
        {
            get { return _stObjectname; }
            set { _stObjectname = value; }
        }
        public int ObjectProperties
        {
            get
            {
                // Only level External gives External mode; every other level, None included, gives
                // Internal.
                ImplementationMode eImplementationMode = _level == SafetyCodeLevel.External ? ImplementationMode.External : ImplementationMode.Internal;
                // Each value is shifted without masking, so the layout holds only while the type
                // fits in 8 bits and usage and level in 4 bits each. Bit 0 is always set and bits
                // 1 to 7 are always zero.
                return ((int)eImplementationMode << 24 | (int)_type << 16 | (int)_usage << 12 | (int)_level << 8 | 1); // bit 24-31: ImplementationMode, bit 16-23: SafetyObjectType, bit 12-15: SafetyUseage, bit 08-11: SafetyCodeLevel, bit 0: Version
            }
            // The setter restores only type, usage and level. It ignores the mode byte and bit 0,
            // because the getter derives the mode from the level and always sets bit 0.
            set
            {
                // For value 0x01030210, the type byte is (value >> 16) & 0xFF = 0x03, the usage
                // nibble is (value >> 12) & 0xF = 0x0, and the level nibble is (value >> 8) & 0xF
                // = 0x2. The casts do not check that these numbers name defined enum members.
                Type = (_3S.ElreVia.SafetyEditor.CodeFormat.CodeFormatObjectType)((value >> 16) & 0xFF);
                Useage = (SafetyUseage)((value >> 12) & 0xF);
                Level = (SafetyCodeLevel)((value >> 8) & 0xF);
            }
        }
        public UInt32 ContentCRC
        {
            get { return _uContentCRC; }
            set { _uContentCRC = value; }
        }
        public UInt32 OverallCRC
        {
            get { return _uOverallCRC; }
            set { _uOverallCRC = value; }
        }
        public string ObjectVersionString
        {
            get { return _stObjectVersionString; }
            set { _stObjectVersionString = value; }
        }
        public string ObjectComment
        {
            get { return _stObjectComment; }
            set { _stObjectComment = value; }
        }
        public string FormatDisplay
        {
            get { return _stFormatDisplay; }
            set { _stFormatDisplay = value; }
        }

        public _3S.ElreVia.SafetyEditor.CodeFormat.CodeFormatObjectType Type
        {
            get { return _type; }
            set { _type = value; }
        }

        public SafetyUseage Useage
        {
            get { return _usage; }
            set { _usage = value; }
        }
        public SafetyCodeLevel Level
        {
            get { return _level; }
            set { _level = value; }
        }

        #endregion public properties

        #region helpers
        /// <summary>
        /// Matching is exact and uppercase. A null or unlisted keyword reaches the default branch
        /// and throws rather than returning None.
        /// </summary>
        public static _3S.ElreVia.SafetyEditor.CodeFormat.CodeFormatObjectType StringToType(string stType)
        {
            switch (stType)
            {
                case "PROGRAM":
                    return _3S.ElreVia.SafetyEditor.CodeFormat.CodeFormatObjectType.Program;
                case "FUNCTION_BLOCK":
                    return _3S.ElreVia.SafetyEditor.CodeFormat.CodeFormatObjectType.FunctionBlock;
                case "TASK":
                    return _3S.ElreVia.SafetyEditor.CodeFormat.CodeFormatObjectType.Task;
                case "APPLICATION":
                    return _3S.ElreVia.SafetyEditor.CodeFormat.CodeFormatObjectType.App;
                case "GVL":
                    return _3S.ElreVia.SafetyEditor.CodeFormat.CodeFormatObjectType.GVL;
                case "MAPPING":
                    return _3S.ElreVia.SafetyEditor.CodeFormat.CodeFormatObjectType.Mapping;
                case "CONFIG":
                    return _3S.ElreVia.SafetyEditor.CodeFormat.CodeFormatObjectType.Config;
                default:
                    throw new SafetyException(String.Format(StringsSafety.ErrorUnknownObjectType0, stType));
            }
        }

        /// <summary>
        /// TypeToString is the inverse of StringToType for the seven mapped types, so such a type
        /// survives a round trip unchanged; None or any other value throws.
        /// </summary>
        public static string TypeToString(_3S.ElreVia.SafetyEditor.CodeFormat.CodeFormatObjectType type)
        {
            switch (type)
            {
                case _3S.ElreVia.SafetyEditor.CodeFormat.CodeFormatObjectType.Program:
                    return "PROGRAM";
                case _3S.ElreVia.SafetyEditor.CodeFormat.CodeFormatObjectType.FunctionBlock:
                    return "FUNCTION_BLOCK";
                case _3S.ElreVia.SafetyEditor.CodeFormat.CodeFormatObjectType.Task:
                    return "TASK";
                case _3S.ElreVia.SafetyEditor.CodeFormat.CodeFormatObjectType.App:
                    return "APPLICATION";
                case _3S.ElreVia.SafetyEditor.CodeFormat.CodeFormatObjectType.GVL:
                    return "GVL";
                case _3S.ElreVia.SafetyEditor.CodeFormat.CodeFormatObjectType.Mapping:
                    return "MAPPING";
                case _3S.ElreVia.SafetyEditor.CodeFormat.CodeFormatObjectType.Config:
                    return "CONFIG";
                default:
                    throw new SafetyException(String.Format(StringsSafety.ErrorUnknownObjectType0, type));
            }
        }

        /// <summary>
        /// StringToLevel never returns None, so a None level can only come from the field's initial
        /// value, the Level setter or the ObjectProperties setter.
        /// </summary>
        public static SafetyCodeLevel StringToLevel(string stLevel)
        {
            switch (stLevel)
            {
                case LEVEL_BASIC:
                    return SafetyCodeLevel.Basic;
                case LEVEL_EXTENDED:
                    return SafetyCodeLevel.Extended;
                case LEVEL_EXT:
                    return SafetyCodeLevel.External;
                case LEVEL_IMPLICIT:
                    return SafetyCodeLevel.Implicit;
                default:
                    throw new SafetyException(String.Format(StringsSafety.ErrorUnknownCodeLevel0, stLevel));
            }
        }

        /// <summary>
        /// LevelToString throws for None, so a level that was never set cannot be written out.
        /// </summary>
        public static string LevelToString(SafetyCodeLevel level)
        {
            switch (level)
            {
                case SafetyCodeLevel.Basic:
                    return LEVEL_BASIC;
                case SafetyCodeLevel.Extended:
                    return LEVEL_EXTENDED;
                case SafetyCodeLevel.External:
                    return LEVEL_EXT;
                case SafetyCodeLevel.Implicit:
                    return LEVEL_IMPLICIT;
                default:
                    throw new SafetyException(String.Format(StringsSafety.ErrorUnknownCodeLevel0, level));
            }
        }

        /// <summary>
        /// StringToUseage is the only path that turns "NoCall" into a value; the boolean helpers
        /// below cannot express it.
        /// </summary>
        public static SafetyUseage StringToUseage(string stUseage)
        {
            switch (stUseage)
            {
                case USEAGE_NOCALL:
                    return SafetyUseage.NoCall;
                case USEAGE_UNLIMITED:
                    return SafetyUseage.Unlimited;
                case USEAGE_SINGLECALL:
                    return SafetyUseage.Callonce;
                case USEAGE_SYSINTERFACE:
                    return SafetyUseage.Ioapi;
                default:
                    throw new SafetyException(String.Format(StringsSafety.ErrorUnknownUsage0, stUseage));
            }
        }

        public static string UseageToString(SafetyUseage useage)
        {
            switch (useage)
            {
                case SafetyUseage.NoCall:
                    return USEAGE_NOCALL;
                case SafetyUseage.Unlimited:
                    return USEAGE_UNLIMITED;
                case SafetyUseage.Callonce:
                    return USEAGE_SINGLECALL;
                case SafetyUseage.Ioapi:
                    return USEAGE_SYSINTERFACE;
                default:
                    throw new SafetyException(String.Format(StringsSafety.ErrorUnknownObjectState0, useage));
            }
        }

        /// <summary>
        /// Single call wins when both flags are set, so (true, true) gives "CallOnce", (false,
        /// true) gives "IOAPI" and (false, false) gives "Unlimited"; "NoCall" is never returned.
        /// </summary>
        public static string UseagePropertiesToString(bool bSingleCall, bool bSysInterface)
        {
            return bSingleCall ? USEAGE_SINGLECALL : (bSysInterface ? USEAGE_SYSINTERFACE : USEAGE_UNLIMITED);
        }

        /// <summary>
        /// Both flags are plain equality tests, so "Unlimited", "NoCall", null or any unknown
        /// string yield false and false without throwing. Passing them back through
        /// UseagePropertiesToString turns "NoCall" into "Unlimited".
        /// </summary>
        public static void UseageStringToProperties(string stUseage, out bool bSingleCall, out bool bSysInterface)
        {
            bSingleCall = USEAGE_SINGLECALL == stUseage;
            bSysInterface = USEAGE_SYSINTERFACE == stUseage;
        }
        #endregion helpers
    }
}
