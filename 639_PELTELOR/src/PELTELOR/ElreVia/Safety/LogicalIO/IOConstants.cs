/*
 * Holds the fixed numbers and strings that the logical IO code shares: device and protocol type
 * numbers, editor tab IDs and positions, mapping offsets, keys for the device description files
 * and their CRC companions, parameter facet names, stack and element tokens, settings keys and
 * display labels. Every member is either const or static readonly, so none of them changes after
 * the class is initialized. Members marked const are copied into calling code at compile time.
 * Static readonly members are read from this class each time they are used, so changing a const
 * needs every user rebuilt.
 */
using System.Linq;
using System.Diagnostics.CodeAnalysis;

namespace PELTELOR.ElreVia.Safety.LogicalIO
{
    public static class IOConstants
    {
        #region Module IDs

        /// <summary>
        /// Device type for safety logical IOs (application related files like application description, mapping template, ...)
        /// </summary>
        [SuppressMessage("AP.Naming", "PublicConstantInstanceFieldName")]
        public const int nDEVTYPE_XVAR = 152;

        /// <summary>
        /// mit nDevType = 151 wird das Gerät "Logische E/A" eingefügt.
        /// </summary>
        public const int DEVTYPE_LOGDEV = 151;


        /// <summary>
        /// Prozesstyp für Safetygeräte
        /// </summary>
        public const int PROTTYPE_PROFISAFE = 257;

        /// <summary>
        /// The three protocol type values are consecutive: PROTTYPE_PROFISAFE is 257, this one is
        /// 258 and the next is 259.
        /// </summary>
        public const int PROTTYPE_PROFISAFEDEVICE26 = 258;

        public const int PROTTYPE_PROFISAFEHOST26 = 259;

        /// <summary>
        /// DevicetType for safe plcs
        /// </summary>
        [SuppressMessage("AP.Naming", "PublicConstantInstanceFieldName")]
        public const int nDEVTYPE_SAFETYPLC = 4098;


        /// <summary>
        /// 0x100000000 is 2^32, so each position is its factor shifted into the upper 32 bits with
        /// the lower 32 bits all zero. For example, POS_CONFIG_EDITOR is 1000 × 4294967296 =
        /// 4294967296000, which fits easily in a long. The factors 1000, 2000 and 3000 match
        /// ID_CONFIG_TAB, ID_MAPPING_TAB and ID_PARAM_TAB below.
        /// </summary>
        internal const long POS_CONFIG_EDITOR = 0x100000000 * (long)1000;
        internal const long POS_MAPPING_EDITOR = 0x100000000 * (long)2000;
        internal const long POS_PARAM_EDITOR = 0x100000000 * (long)3000;


        /// <summary>
        /// Tab identifiers go in steps of 1000. ID_UNKNOWN_TAB (4000) is the only one without a
        /// POS_ counterpart above. Being const, they can be used in switch case labels.
        /// </summary>
        internal const long ID_CONFIG_TAB = 1000;
        internal const long ID_MAPPING_TAB = 2000;
        internal const long ID_PARAM_TAB = 3000;
        internal const long ID_UNKNOWN_TAB = 4000;


        /// <summary>
        /// These idents are static readonly rather than const, so they cannot appear in case labels
        /// or attribute arguments, and users read the value at run time.
        /// </summary>
        public static readonly long LOGICALDEVICEIDENT = 1879048216;

        public static readonly long LOGICALDEVICEIDENTCOUNT = 2130706456;  // ident if the logical device

        /// <summary>
        /// This value is exactly one above LOGICALDEVICEIDENTCOUNT (2130706456 + 1 = 2130706457).
        /// </summary>
        public static readonly long FIRSTLOGICALDEVICEIDENT = 2130706457;


        /// <summary>
        /// Protocol type for Application Parameters in crc.db for the safetyruntime
        /// </summary>
        [SuppressMessage("AP.Naming", "PublicConstantStaticFieldName")]
        public static readonly int nPROTOCOL_TYPE_APP_PARAMS = 1025;

        /// <summary>
        /// Module Id for S-Parameters
        /// </summary>
        [SuppressMessage("AP.Naming", "PublicConstantStaticFieldName")]
        public static readonly int nMODULE_ID_APP_PARAMS = 1;

        #endregion
		
        #region Mapping
        /// <summary>
        /// 0x10000 is 65536 and 0x40 is 64. Both are long, so any arithmetic that mixes them with
        /// int values is carried out in 64 bits.
        /// </summary>
        public static readonly long MAPP_SUBENTRYOFFSET = 0x10000;
        public static readonly long MAPP_SUBENTRYMULTI = 0x40;
        #endregion


        /// <summary>
        /// These are two folder names written out in full. The second differs from the first only
        /// by the added word Application.
        /// </summary>
        [SuppressMessage("AP.Naming", "PublicConstantStaticFieldName")]
        public static readonly string stSPT_FOLDER_PATH = "ElreVia Safety Parameter";

        [SuppressMessage("AP.Naming", "PublicConstantStaticFieldName")]
        public static readonly string stSPT_APP_FOLDER_PATH = "ElreVia Safety Application Parameter";
        /// <summary>
        /// key of FileReference for the Safety Device Description of the communication Parameter to set in the IDeviceObject
        /// </summary>
        [SuppressMessage("AP.Naming", "PublicConstantStaticFieldName")]
        public static readonly string stSDD_FILE_FPAR_REF = "Common.File.SafetyDescription";
        /// <summary>
        /// Each file key has a companion key, which is the same text with CRC appended.
        /// SafetyLogicalIOEditor looks up the SafetyDescription, SafetyIParDescription and
        /// SafetyMapping keys in the device's additional files. Of the companions it reads only the
        /// IPar one, as a four-byte CRC.
        /// </summary>
        [SuppressMessage("AP.Naming", "PublicConstantStaticFieldName")]
        public static readonly string stSDD_FILE_FPAR_REF_CRC = "Common.File.SafetyDescriptionCRC";

        [SuppressMessage("AP.Naming", "PublicConstantStaticFieldName")]
        public static readonly string stSDD_FILE_IPAR_REF = "Common.File.SafetyIParDescription";
        [SuppressMessage("AP.Naming", "PublicConstantStaticFieldName")]
        public static readonly string stSDD_FILE_IPAR_REF_CRC = "Common.File.SafetyIParDescriptionCRC";

        [SuppressMessage("AP.Naming", "PublicConstantStaticFieldName")]
        public static readonly string stSDD_FILE_MAPP_REF = "Common.File.SafetyMapping";
        [SuppressMessage("AP.Naming", "PublicConstantStaticFieldName")]
        public static readonly string stSDD_FILE_MAPP_REF_CRC = "Common.File.SafetyMappingCRC";

        /// <summary>
        /// The application description pair follows the same key-plus-CRC naming. Neither of its
        /// keys is looked up in SafetyLogicalIOEditor.
        /// </summary>
        [SuppressMessage("AP.Naming", "PublicConstantStaticFieldName")]
        public static readonly string stSDD_FILE_APPPAR_REF = "Common.File.SafetyAppDescription";
        [SuppressMessage("AP.Naming", "PublicConstantStaticFieldName")]
        public static readonly string stSDD_FILE_APPPAR_REF_CRC = "Common.File.SafetyAppDescriptionCRC";

        /// <summary>
        /// Constants for the Safetyparameterfacets
        /// </summary>
        [SuppressMessage("AP.Naming", "PublicConstantStaticFieldName")]
        public static readonly string stFPARAM_FACET_NAME = "F-Parameter";
        /// <summary>
        /// Of the three facet names, only stFPARAM_FACET_NAME is used in SafetyLogicalIOEditor.
        /// There, == compares it exactly and case-sensitively with the facet's name attribute, so a
        /// facet named "f-parameter" would leave bContainsFParams false.
        /// </summary>
        [SuppressMessage("AP.Naming", "PublicConstantStaticFieldName")]
        public static readonly string stIPARAM_FACET_NAME = "I-Parameter";
        [SuppressMessage("AP.Naming", "PublicConstantStaticFieldName")]
        public static readonly string stAPPPARAM_FACET_NAME = "SafeApplicationParameters";

        /// <summary>
        /// Constants for the logical io-elements which are fix
        /// </summary>
        [SuppressMessage("AP.Naming", "PublicConstantStaticFieldName")]
        public static readonly string stLOGIO_STACKTYPE = "ProfisafeHost";

        /// <summary>
        /// stLOGIO_STACKNAME begins with stSTACKNAME_WILDCARD ("$"), while stAPP_PARAM_STACKNAME
        /// uses "@" in the same position. A test for the "$" wildcard alone therefore does not
        /// match the application parameter stack name.
        /// </summary>
        [SuppressMessage("AP.Naming", "PublicConstantStaticFieldName")]
        public static readonly string stLOGIO_STACKNAME = "$(DeviceName)";

        [SuppressMessage("AP.Naming", "PublicConstantStaticFieldName")]
        public static readonly string stAPP_PARAM_STACKNAME = "@(ApplicationParameters)";
        
        [SuppressMessage("AP.Naming", "PublicConstantStaticFieldName")]
        public static readonly string stLOGIO_AFTER_READ = "afterreadinputs";
        
        [SuppressMessage("AP.Naming", "PublicConstantStaticFieldName")]
        public static readonly string stLOGIO_BEFORE_WRITE = "beforewriteoutputs";

        /// <summary>
        ///  Constants for the logical-io- element  OURPPREP
        /// </summary>
        [SuppressMessage("AP.Naming", "PublicConstantStaticFieldName")]
        public static readonly string stORDER_INTEL = "i";

        /// <summary>
        /// Byte-order tokens: "i" stands for Intel (little endian) and "m" for Pritatro (big
        /// endian), as the names say.
        /// </summary>
        [SuppressMessage("AP.Naming", "PublicConstantStaticFieldName")]
        public static readonly string stORDER_PRITATRO = "m";

        /// <summary>
        ///  Constants for the logical-io- element   MAP
        /// </summary>
        [SuppressMessage("AP.Naming", "PublicConstantStaticFieldName")]
        public static readonly string stMAP_IN = "I";

        /// <summary>
        /// stMAP_IN ("I") differs from stORDER_INTEL ("i") only by case, so a case-insensitive
        /// comparison could not tell the two apart.
        /// </summary>
        [SuppressMessage("AP.Naming", "PublicConstantStaticFieldName")]
        public static readonly string stMAP_OUT = "Q";

        /// <summary>
        ///  Constants for the logical-io- elements   BYTE32 OURDATA IND   IN_STR
        /// </summary>
        [SuppressMessage("AP.Naming", "PublicConstantStaticFieldName")]
        public static readonly string stSIZE_BYTE = "b";
        /// <summary>
        /// The size tokens b, w and d are one lowercase letter each. stSIZE_BYTE ("b") is also the
        /// first letter of SHORT_BYTE ("by"), so a StartsWith test for "b" also accepts "by".
        /// </summary>
        [SuppressMessage("AP.Naming", "PublicConstantStaticFieldName")]
        public static readonly string stSIZE_WORD = "w";
        [SuppressMessage("AP.Naming", "PublicConstantStaticFieldName")]
        public static readonly string stSIZE_DWORD = "d";

        /// <summary>
        /// The colon forms and the dot forms share the same two-letter tokens: by, fr and to. Only
        /// "by" has a constant of its own (SHORT_BYTE).
        /// </summary>
        [SuppressMessage("AP.Naming", "PublicConstantStaticFieldName")]
        public static readonly string stCOLON_BYTE = ":by";
        [SuppressMessage("AP.Naming", "PublicConstantStaticFieldName")]
        public static readonly string stCOLON_FROM = ":fr";
        [SuppressMessage("AP.Naming", "PublicConstantStaticFieldName")]
        public static readonly string stCOLON_TO = ":to";

        /// <summary>
        /// This is the bare token inside stCOLON_BYTE and stDOT_BYTE. Those two are written as
        /// separate literals, so changing SHORT_BYTE alone leaves them unchanged.
        /// </summary>
        public static readonly string SHORT_BYTE = "by";

        /// <summary>
        /// Constants for the logical-io- elements   IN_STR OUT_STR TSTR VPAR VREF PPAR
        /// </summary>
        [SuppressMessage("AP.Naming", "PublicConstantStaticFieldName")]
        public static readonly string stIOGROUP = "IOGROUP";
        [SuppressMessage("AP.Naming", "PublicConstantStaticFieldName")]
        public static readonly string stSTACKNAME_WILDCARD = "$";
        [SuppressMessage("AP.Naming", "PublicConstantStaticFieldName")]
        public static readonly string stDOT_BYTE = ".by";
        [SuppressMessage("AP.Naming", "PublicConstantStaticFieldName")]
        public static readonly string stDOT_FROM = ".fr";
        [SuppressMessage("AP.Naming", "PublicConstantStaticFieldName")]
        public static readonly string stDOT_TO = ".to";
        /// <summary>
        /// The stack-name suffixes start with "." except stSTACKN_CONF, which starts with ":" like
        /// the colon forms above.
        /// </summary>
        [SuppressMessage("AP.Naming", "PublicConstantStaticFieldName")]
        public static readonly string stSTACKN_GRP = ".pGroup";
        [SuppressMessage("AP.Naming", "PublicConstantStaticFieldName")]
        public static readonly string stSTACKN_PARAMS = ".pParms";
        [SuppressMessage("AP.Naming", "PublicConstantStaticFieldName")]
        public static readonly string stSTACKN_MODULEID = ".logicalModuleID";
        [SuppressMessage("AP.Naming", "PublicConstantStaticFieldName")]
        public static readonly string stSTACKN_INSIZE = ".insize";
        [SuppressMessage("AP.Naming", "PublicConstantStaticFieldName")]
        public static readonly string stSTACKN_OUTSIZE = ".outsize";
        [SuppressMessage("AP.Naming", "PublicConstantStaticFieldName")]
        public static readonly string stSTACKN_INOK = ".bInOk";
        [SuppressMessage("AP.Naming", "PublicConstantStaticFieldName")]
        public static readonly string stSTACKN_CONF = ":CONFIG";

        /// <summary>
        /// Constants for the appparameter tag
        /// </summary>
        [SuppressMessage("AP.Naming", "PublicConstantStaticFieldName")]
        public static readonly string stOBJECTN_APPPARAMS = "_Configuration";

        /// <summary>
        /// Constants for the logical-io-element OUT_STR
        /// </summary>
        [SuppressMessage("AP.Naming", "PublicConstantStaticFieldName")]
        public static readonly string stEND_INPUT = "EndIn";

        [SuppressMessage("AP.Naming", "PublicConstantStaticFieldName")]
        public static readonly string stOFFSET = "offset";

        [SuppressMessage("AP.Naming", "PublicConstantStaticFieldName")]
        public static readonly string stVAL = "val";
        #region Constants read from settings

        /// <summary>
        /// These are lookup keys, not values: two section names and one setting name.
        /// </summary>
        [SuppressMessage("AP.Naming", "PublicConstantStaticFieldName")]
        public static readonly string TGT_SECTION_SAFETY = "safety_sil3";
        [SuppressMessage("AP.Naming", "PublicConstantStaticFieldName")]
        public static readonly string TGT_SECTION_LIMITS = "limits";

        [SuppressMessage("AP.Naming", "PublicConstantStaticFieldName")]
        public static readonly string TGT_SETTING_MAX_SIZE = "max_size_module_io";

        #endregion

        #region Constant strings

        /// <summary>
        /// STD_PREFIX ends with a colon, so a full name such as "std:BIT" is STD_PREFIX +
        /// STD_BITTYPE. STD_SAFEBITTYPE ends with STD_BITTYPE, so an EndsWith test for "BIT"
        /// matches both.
        /// </summary>
        public static readonly string STD_PREFIX = "std:";
        public static readonly string STD_BITTYPE = "BIT";
        public static readonly string STD_SAFEBITTYPE = "SAFEBIT";

        /// <summary>
        /// Each label starts with a space and is enclosed in parentheses. Appending one to a name
        /// gives text such as "name (signed)" without adding a separator.
        /// </summary>
        public static readonly string LABEL_USHORT = " (unsigned short)";
        public static readonly string LABEL_SIGNED = " (signed)";
        public static readonly string LABEL_UINT = " (unsigned int)";
        public static readonly string LABEL_UDINT = " (unsigned dint)";
        #endregion
    }
}
