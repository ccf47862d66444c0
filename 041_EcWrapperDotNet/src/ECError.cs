namespace EcWrapperDotNet
{
    #region EC_T_STATUS_CODE

    /// <summary>
    /// ECError
    /// </summary>
    public enum ECError : uint
    {
        EC_NOERROR          = 0,
        // The names the application code uses for the same codes.
        EC_E_NOERROR        = EC_NOERROR,
        EC_E_ERROR          = EC_ERROR,
        eEcatError_SUCCESS  = EC_NOERROR,
        eEcatError_TIMEOUT  = EC_TIMEOUT,

        #region EC_E_BASE - EC_E_LAST
        /// <summary>
        /// Base of the first error block. 0x98110000 does not fit in an int, so the enum must stay
        /// uint; every EC_ code below is this base plus an offset.
        /// </summary>
        EC_ERROR            = 0x98110000,
        /// <summary>
        /// 384 is 0x180, so remote-access codes start at 0x98110180. That is one past EC_ERROR_LAST
        /// (0x9811017F), which means no new EC_ code may use an offset above 0x17F.
        /// </summary>
        EMRAS_ERROR           = (EC_ERROR+384),

        /// <summary>
        /// The offset is the only identity a code has, because callers compare the uint value
        /// coming back from the native stack. Never renumber an existing entry.
        /// </summary>
        EC_NOTSUPPORTED     = (EC_ERROR+0x0001),
        EC_INVALIDINDEX     = (EC_ERROR+0x0002),
        EC_INVALIDOFFSET    = (EC_ERROR+0x0003),
        EC_CANCEL           = (EC_ERROR+0x0004),
        EC_INVALIDSIZE      = (EC_ERROR+0x0005),
        EC_INVALIDDATA      = (EC_ERROR+0x0006),
        EC_NOTREADY         = (EC_ERROR+0x0007),
        EC_BUSY             = (EC_ERROR+0x0008),
        EC_ACYC_FRM_FREEQ_EMPTY = (EC_ERROR+0x0009),
        EC_NOMEMORY         = (EC_ERROR+0x000a),
        EC_INVALIDPARM      = (EC_ERROR+0x000b),
        EC_NOTFOUND         = (EC_ERROR+0x000c),
        EC_DUPLICATE        = (EC_ERROR+0x000d),
        EC_INVALIDSTATE     = (EC_ERROR+0x000e),
        EC_TIMER_LIST_FULL  = (EC_ERROR+0x000f),
        EC_TIMEOUT          = (EC_ERROR+0x0010),
        EC_OPENFAILED       = (EC_ERROR+0x0011),
        EC_SENDFAILED       = (EC_ERROR+0x0012),
        EC_INSERTMAILBOX    = (EC_ERROR+0x0013),
        EC_INVALIDCMD       = (EC_ERROR+0x0014),
        EC_UNKNOWN_MBX_PROTOCOL = (EC_ERROR+0x0015),
        EC_ACCESSDENIED     = (EC_ERROR+0x0016),
        EC_IDENTIFICATIONFAILED = (EC_ERROR+0x0017),
        EC_LOCK_CREATE_FAILED = (EC_ERROR+0x0018),

        EC_PRODKEY_INVALID  = (EC_ERROR+0x001a),
        EC_WRONG_FORMAT     = (EC_ERROR+0x001b),
        EC_FEATURE_DISABLED = (EC_ERROR+0x001c),
        EC_SHADOW_MEMORY    = (EC_ERROR+0x001d),
        EC_BUSCONFIG_MISMATCH = (EC_ERROR+0x001e),
        EC_CONFIGDATAREAD   = (EC_ERROR+0x001f),
        EC_ENI_NO_SAFEOP_OP_SUPPORT = (EC_ERROR+0x0020),
        EC_XML_CYCCMDS_MISSING = (EC_ERROR+0x0021),
        EC_XML_ALSTATUS_READ_MISSING = (EC_ERROR+0x22),
        EC_MCSM_FATAL_ERROR = (EC_ERROR+0x0023),

        EC_SLAVE_ERROR      = (EC_ERROR+0x0024),
        EC_FRAME_LOST       = (EC_ERROR+0x0025),
        EC_CMD_MISSING      = (EC_ERROR+0x0026),
        EC_CYCCMD_WKC_ERROR = (EC_ERROR+0x0027),
        EC_INVALID_DCL_MODE = (EC_ERROR+0x0028),
        EC_AI_ADDRESS       = (EC_ERROR+0x0029),
        EC_INVALID_SLAVE_STATE = (EC_ERROR+0x002a),
        EC_SLAVE_NOT_ADDRESSABLE = (EC_ERROR+0x002b),
        EC_CYC_CMDS_OVERFLOW = (EC_ERROR+0x002c),

        EC_LINK_DISCONNECTED = (EC_ERROR+0x002d),

        EC_MASTERCORE_INACCESSIBLE = (EC_ERROR+0x002e),

        EC_COE_MBXSND_WKC_ERROR = (EC_ERROR+0x002f),
        EC_COE_MBXRCV_WKC_ERROR = (EC_ERROR+0x0030),

        EC_NO_MBX_SUPPORT      = (EC_ERROR+0x0031),
        EC_NO_COE_SUPPORT      = (EC_ERROR+0x0032),
        EC_NO_EOE_SUPPORT      = (EC_ERROR+0x0033),
        EC_NO_FOE_SUPPORT      = (EC_ERROR+0x0034),
        EC_NO_SOE_SUPPORT      = (EC_ERROR+0x0035),
        EC_NO_VOE_SUPPORT      = (EC_ERROR+0x0036),

        EC_EVAL_VIOLATION   = (EC_ERROR+0x0037),    
        EC_EVAL_EXPIRED     = (EC_ERROR+0x0038),
        EC_LICENSE_MISSING  = (EC_ERROR+0x0039),

        /// <summary>
        /// Marks the start of the SDO abort range and has the same value as
        /// EC_SDO_ABORTCODE_TOGGLE. A code is in this range if FIRST &lt;= code &lt;= LAST.
        /// </summary>
        EC_SDO_ABORTCODE_FIRST  = (0x40 + EC_ERROR), /* offset for mapping slave specific SDO abort codes */

        EC_SDO_ABORTCODE_TOGGLE       = (0x40 + EC_ERROR),
        EC_SDO_ABORTCODE_TIMEOUT      = (0x41 + EC_ERROR),
        EC_SDO_ABORTCODE_CCS_SCS      = (0x42 + EC_ERROR),
        EC_SDO_ABORTCODE_BLK_SIZE     = (0x43 + EC_ERROR),
        EC_SDO_ABORTCODE_SEQNO        = (0x44 + EC_ERROR),
        EC_SDO_ABORTCODE_CRC          = (0x45 + EC_ERROR),
        EC_SDO_ABORTCODE_MEMORY       = (0x46 + EC_ERROR),
        EC_SDO_ABORTCODE_ACCESS       = (0x47 + EC_ERROR),
        EC_SDO_ABORTCODE_WRITEONLY    = (0x48 + EC_ERROR),
        EC_SDO_ABORTCODE_READONLY     = (0x49 + EC_ERROR),
        EC_SDO_ABORTCODE_INDEX        = (0x4a + EC_ERROR),
        EC_SDO_ABORTCODE_PDO_MAP      = (0x4b + EC_ERROR),
        EC_SDO_ABORTCODE_PDO_LEN      = (0x4c + EC_ERROR),
        EC_SDO_ABORTCODE_P_INCOMP     = (0x4d + EC_ERROR),
        EC_SDO_ABORTCODE_I_INCOMP     = (0x4e + EC_ERROR),
        EC_SDO_ABORTCODE_HARDWARE     = (0x4f + EC_ERROR),
        EC_SDO_ABORTCODE_DATA_LENGTH_NOT_MATCH = (0x50 + EC_ERROR),	/* Length of service parameter does not match (0x06070010) */
        EC_SDO_ABORTCODE_DATA_LENGTH_TOO_HIGH  = (0x51 + EC_ERROR),	/* Length of service parameter too high (0x06070012) */
        EC_SDO_ABORTCODE_DATA_LENGTH_TOO_LOW   = (0x52 + EC_ERROR),	/* Length of service parameter too low (0x06070013) */
        EC_SDO_ABORTCODE_OFFSET       = (0x53 + EC_ERROR),
        EC_SDO_ABORTCODE_VALUE_RANGE  = (0x54 + EC_ERROR),
        EC_SDO_ABORTCODE_VALUE_TOO_HIGH = (0x55 + EC_ERROR),
        EC_SDO_ABORTCODE_VALUE_TOO_LOW  = (0x56 + EC_ERROR),
        EC_SDO_ABORTCODE_MINMAX         = (0x57 + EC_ERROR),  /* min max error */
        EC_SDO_ABORTCODE_GENERAL        = (0x58 + EC_ERROR),
        EC_SDO_ABORTCODE_TRANSFER       = (0x59 + EC_ERROR),
        EC_SDO_ABORTCODE_TRANSFER_LOCAL_CONTROL = (0x5a + EC_ERROR),
        EC_SDO_ABORTCODE_TRANSFER_DEVICE_STATE  = (0x5b + EC_ERROR),
        EC_SDO_ABORTCODE_DICTIONARY     = (0x5c + EC_ERROR),
        EC_SDO_ABORTCODE_UNKNOWN        = (0x5d + EC_ERROR),
        EC_SDO_ABORTCODE_MODULE_ID_LIST_NOT_MATCH  = (0x5e + EC_ERROR), /* Module ID dose not match (0x06010002) */

        /// <summary>
        /// Has the same value as EC_SDO_ABORTCODE_MODULE_ID_LIST_NOT_MATCH. A new SDO abort code
        /// must move this bound, or range checks will miss it.
        /// </summary>
        EC_SDO_ABORTCODE_LAST  = (0x5e + EC_ERROR), /* offset for mapping slave specific SDO abort codes */

        /// <summary>
        /// The FoE block starts at 0x60, which leaves 0x5F free between the SDO and FoE ranges.
        /// </summary>
        EC_FOE_ERRCODE_NOTDEFINED = (0x60 + EC_ERROR),
        EC_FOE_ERRCODE_NOTFOUND   = (0x61 + EC_ERROR),
        EC_FOE_ERRCODE_ACCESS     = (0x62 + EC_ERROR),
        EC_FOE_ERRCODE_DISKFULL   = (0x63 + EC_ERROR),
        EC_FOE_ERRCODE_ILLEGAL    = (0x64 + EC_ERROR),
        EC_FOE_ERRCODE_PACKENO    = (0x65 + EC_ERROR),
        EC_FOE_ERRCODE_EXISTS     = (0x66 + EC_ERROR),
        EC_FOE_ERRCODE_NOUSER     = (0x67 + EC_ERROR),
        /* internal codes, not visible for external use*/
        EC_FOE_ERRCODE_BOOTSTRAPONLY        = (0x68 + EC_ERROR),
        EC_FOE_ERRCODE_NOTINBOOTSTRAP       = (0x69 + EC_ERROR),
        EC_FOE_ERRCODE_INVALIDPASSWORD      = (0x6a + EC_ERROR),
        EC_FOE_ERRCODE_PROGERROR            = (0x6b + EC_ERROR),
        EC_FOE_ERRCODE_INVALID_CHECKSUM     = (0x6c + EC_ERROR),
        EC_FOE_ERRCODE_INVALID_FIRMWARE     = (0x6d + EC_ERROR),
        /// <summary>
        /// This jumps from 0x6d to 0x6f, so the value cannot be derived from the entry's position
        /// in the list.
        /// </summary>
        EC_FOE_ERRCODE_NO_FILE              = (0x6f + EC_ERROR),

        EC_CFGFILENOTFOUND  = (0x70 + EC_ERROR),

        EC_EEPROMREADERROR  = (0x71 + EC_ERROR),
        EC_EEPROMWRITEERROR = (0x72 + EC_ERROR),
        EC_XML_CYCCMDS_SIZEMISMATCH = (0x73 + EC_ERROR),
        EC_XML_INVALID_INP_OFF = (0x74 + EC_ERROR),
        EC_XML_INVALID_OUT_OFF = (0x75 + EC_ERROR),
        EC_PORTCLOSE = (0x76 + EC_ERROR),
        EC_PORTOPEN = (0x77 + EC_ERROR),

        EC_SOE_ERRORCODE_INVALID_ACCESS = (0x78 + EC_ERROR),  /* Invalid access to an element (independent of the element) */
        EC_SOE_ERRORCODE_NOT_EXIST = (0x79 + EC_ERROR),   /* Non existing element (using "Data State"=NotExist in the telegram the detailed text shall be empty) */
        EC_SOE_ERRORCODE_INVL_ACC_ELEM1 = (0x7a + EC_ERROR),  /* Only element 1 can be accessed */

        /****LongName****/
        EC_SOE_ERRORCODE_NAME_NOT_EXIST = (0x7b + EC_ERROR),  /* Non existing name (name of list = 0, no name assigned) */
        EC_SOE_ERRORCODE_NAME_UNDERSIZE = (0x7c + EC_ERROR),  /* Short message: Parameter LN is smaller than the length of the transmitted name */
        EC_SOE_ERRORCODE_NAME_OVERSIZE = (0x7d + EC_ERROR),  /* Long message: Parameter LN is bigger than the specified length of the element name */
        EC_SOE_ERRORCODE_NAME_UNCHANGE = (0x7e + EC_ERROR),  /* Temporarily the name cannot be changed or read (e.g. storage medium locked) */
        EC_SOE_ERRORCODE_NAME_WR_PROT = (0x7f + EC_ERROR),  /* Permanently the name cannot be changed (write protected) */

        /****Data****/
        EC_SOE_ERRORCODE_UNDERS_TRANS = (0x80 + EC_ERROR),  /* Short message: m is smaller than the length of the element taking account of the currently active data structure */
        EC_SOE_ERRORCODE_OVERS_TRANS = (0x81 + EC_ERROR),  /* Long message: m is too big */
        EC_SOE_ERRORCODE_ATTR_UNCHANGE = (0x82 + EC_ERROR),  /* Temporarily the element cannot be changed or read (e.g. storage medium locked) */
        EC_SOE_ERRORCODE_ATTR_WR_PROT = (0x83 + EC_ERROR),  /* Permanently the element cannot be changed (write protected) */

        /****Unit****/
        EC_SOE_ERRORCODE_UNIT_NOT_EXIST = (0x84 + EC_ERROR),  /* Non existing attribute (attribute of list = 0- no unit) */
        EC_SOE_ERRORCODE_UNIT_UNDERSIZE = (0x85 + EC_ERROR),  /* Short message: Less data in unit attribute as expected respectively transmitted */
        EC_SOE_ERRORCODE_UNIT_OVERSIZE = (0x86 + EC_ERROR),  /* Long message: Surplus data in unit attribute */
        EC_SOE_ERRORCODE_UNIT_UNCHANGE = (0x87 + EC_ERROR),  /* Temporarily the unit cannot be changed or read (e.g. storage medium locked) */
        EC_SOE_ERRORCODE_UNIT_WR_PROT = (0x88 + EC_ERROR),  /* Permanently the unit cannot be changed (write protected) */

        /****Min****/
        EC_SOE_ERRORCODE_MIN_NOT_EXIST = (0x89 + EC_ERROR),  /* Non existing attribute (attribute of list = 0, no unit) */
        EC_SOE_ERRORCODE_MIN_UNDERSIZE = (0x8a + EC_ERROR),  /* Short message: Length of the transmitted attribute is too small */
        EC_SOE_ERRORCODE_MIN_OVERSIZE = (0x8b + EC_ERROR),  /* Logn message: Length of attribute which shall be changed is too big */
        EC_SOE_ERRORCODE_MIN_UNCHANGE = (0x8c + EC_ERROR),  /* Temporarily the min value cannot be changed or read (e.g. storage medium locked) */
        EC_SOE_ERRORCODE_MIN_WR_PROT = (0x8d + EC_ERROR),  /* Permanently the min value cannot be changed (write protected) */

        /****Max****/
        EC_SOE_ERRORCODE_MAX_NOT_EXIST = (0x8e + EC_ERROR),  /* Non existing attribute (attribute of list = 0, no unit) */
        EC_SOE_ERRORCODE_MAX_UNDERSIZE = (0x8f + EC_ERROR),  /* Short message: Length of the transmitted attribute too small */
        EC_SOE_ERRORCODE_MAX_OVERSIZE = (0x90 + EC_ERROR),  /* Long message: Length of attribute which shall be changed is too big */
        EC_SOE_ERRORCODE_MAX_UNCHANGE = (0x91 + EC_ERROR),  /* Temporarily the value cannot be changed or read (e.g. storage medium locked) */
        EC_SOE_ERRORCODE_MAX_WR_PROT = (0x92 + EC_ERROR),  /* Permanently the value cannot be changed (write protected) */

        /****Data Attribute****/
        EC_SOE_ERRORCODE_DATA_NOT_EXIST = (0x93 + EC_ERROR),  /* Non existing attribute (attribute of list = 0, no unit) */
        EC_SOE_ERRORCODE_DATA_UNDERSIZE = (0x94 + EC_ERROR),  /* Short message: Length of transmitted attribute is too small */
        EC_SOE_ERRORCODE_DATA_OVERSIZE = (0x95 + EC_ERROR),  /* Long message: Length of attribute which shall be changed is too big */
        EC_SOE_ERRORCODE_DATA_UNCHANGE = (0x96 + EC_ERROR),  /* Temporarily the data state cannot be changed or read (e.g. storage medium locked) */
        EC_SOE_ERRORCODE_DATA_WR_PROT = (0x97 + EC_ERROR),  /* Permanently the data state cannot be changed (write protected) */
        EC_SOE_ERRORCODE_DATA_MIN_LIMIT = (0x98 + EC_ERROR),  /* Value limit (actual value or its assignment is smaller than min value of element) */
        EC_SOE_ERRORCODE_DATA_MAX_LIMIT = (0x99 + EC_ERROR),  /* Value limit (actual value or its assignment is higher than max value of element) */
        EC_SOE_ERRORCODE_DATA_INCOR = (0x9a + EC_ERROR),  /* Incorrect data structure for assigning the actual value */

        EC_SOE_ERRORCODE_PASWD_PROT = (0x9b + EC_ERROR),  /* Password protection (access locked, protection state can be prepared by adding the IDN to list S-0-0021) */

        EC_SOE_ERRORCODE_TEMP_UNCHANGE = (0x9c + EC_ERROR),  /* Temporarily the prepared value or configuration cannot be transferred into the operation data */

        /****Indirect Addressing****/
        EC_SOE_ERRORCODE_INVL_INDIRECT = (0x9d + EC_ERROR),  /* Invalid attempt to change an element which is mapped in the real-time telegram */

        EC_SOE_ERRORCODE_TEMP_UNCHANGE1 = (0x9e + EC_ERROR),  /* Temporarily the indirect addresses cannot be changed (mapped elements are already active) */

        EC_SOE_ERRORCODE_ALREADY_ACTIVE = (0x9f + EC_ERROR),  /* Write access not possible in an active communication relation ( requires changing to communication phase 0) */

        /****Standard Telegram Error 1****/
        EC_SOE_ERRORCODE_NOT_INTERRUPT = (0x100 + EC_ERROR),  /* Processing cannot be interrupted */
        EC_SOE_ERRORCODE_CMD_NOT_AVAIL = (0x101 + EC_ERROR),  /* Required basic condition for command execution erroneous (e. g. drive in WP) */
        /****Standard Telegram Error 2****/
        EC_SOE_ERRORCODE_CMD_NOT_AVAIL1 = (0x102 + EC_ERROR),  /* Processing of command not possible in present mode */
        EC_SOE_ERRORCODE_DRIVE_NO = (0x103 + EC_ERROR),  /* Invalid drive number */
        EC_SOE_ERRORCODE_IDN = (0x104 + EC_ERROR),  /* Invalid IDN */
        EC_SOE_ERRORCODE_FRAGMENT_LOST = (0x105 + EC_ERROR),  /* Fragment of lost command order */
        EC_SOE_ERRORCODE_BUFFER_FULL = (0x106 + EC_ERROR),  /* Read or write command buffer is already full */
        EC_SOE_ERRORCODE_NO_DATA = (0x107 + EC_ERROR),  /* No valid data state */
        EC_SOE_ERRORCODE_NO_DEFAULT_VALUE = (0x108 + EC_ERROR),  /*  No standard parameter (reset attempted for a parameter with no default value) */
        EC_SOE_ERRORCODE_DEFAULT_LONG = (0x109 + EC_ERROR),  /* Parameterization element too long (after "BACKUP←RAM" procedure in the NRT mode, the required places are no longer available) */
        EC_SOE_ERRORCODE_DEFAULT_WP = (0x10a + EC_ERROR),  /* Standard parameter write–protected ("active state" of the standard parameter cannot be switched.) */
        EC_SOE_ERRORCODE_INVL_DRIVE_NO = (0x10b + EC_ERROR),  /* Invalid drive number (management error: multiple hardware addressing) */
        EC_SOE_ERRORCODE_GENERAL_ERROR = (0x10c + EC_ERROR),  /* General error report */
        EC_SOE_ERRCODE_NO_ELEM_ADR = (0x10d + EC_ERROR),  /* No required element AT- and MDT remain elements available despite "0" configuration? */
        EC_SLAVE_NOT_PRESENT = (0x10e + EC_ERROR),
        EC_NO_FOE_SUPPORT_BS = (0x10f + EC_ERROR),

        EC_EEPROMRELOADERROR = (0x110 + EC_ERROR),
        EC_SLAVECTRLRESETERROR = (0x111 + EC_ERROR),
        EC_SYSDRIVERMISSING = (0x112 + EC_ERROR),

        /// <summary>
        /// 0x113 to 0x11D are not named in this block.
        /// </summary>
        EC_BUSCONFIG_TOPOCHANGE = (0x11e + EC_ERROR),

        /*Intermediate EtherCAT mailbox services*/
        EC_EOE_MBX_WKC_ERROR = (0x11f + EC_ERROR),
        EC_FOE_MBX_WKC_ERROR = (0x120 + EC_ERROR),
        EC_SOE_MBX_WKC_ERROR = (0x121 + EC_ERROR),
        EC_AOE_MBX_WKC_ERROR = (0x122 + EC_ERROR),
        EC_VOE_MBX_WKC_ERROR = (0x123 + EC_ERROR),
        EC_EEPROMASSIGNERROR = (0x124 + EC_ERROR),
        EC_MBX_ERROR_TYPE = (0x125 + EC_ERROR),
        EC_REDLINEBREAK = (0x126 + EC_ERROR),
        EC_XML_INVALID_CMD_WITH_RED = (0x127 + EC_ERROR),
        EC_XML_PREV_PORT_MISSING = (0x128 + EC_ERROR),
        EC_XML_DC_CYCCMDS_MISSING = (0x129 + EC_ERROR),
        /// <summary>
        /// 0x12A to 0x12F are skipped, so this value is 0x98110130.
        /// </summary>
        EC_DLSTATUS_IRQ_TOPOCHANGED = (0x130 + EC_ERROR),
        EC_PTS_IS_NOT_RUNNING = (0x131 + EC_ERROR),
        EC_PTS_IS_RUNNING = (0x132 + EC_ERROR),
        /// <summary>
        /// Same value as EC_PTS_IS_RUNNING (0x132). Enum.ToString and switch statements cannot tell
        /// these two apart, and a switch cannot hold cases for both.
        /// </summary>
        EC_ADS_IS_RUNNING = (0x132 + EC_ERROR),
        EC_PTS_THREAD_CREATE_FAILED = (0x133 + EC_ERROR),
        EC_PTS_SOCK_BIND_FAILED = (0x134 + EC_ERROR),
        EC_PTS_NOT_ENABLED = (0x135 + EC_ERROR),
        EC_PTS_LL_MODE_NOT_SUPPORTED = (0x136 + EC_ERROR),
        EC_VOE_NO_MBX_RECEIVED = (0x137 + EC_ERROR),
        EC_DC_REF_CLOCK_SYNC_OUT_UNIT_DISABLED = (0x138 + EC_ERROR),
        EC_DC_REF_CLOCK_NOT_FOUND = (0x139 + EC_ERROR),
        /// <summary>
        /// 0x13A is not named.
        /// </summary>
        EC_MBX_CMD_WKC_ERROR = (0x13b + EC_ERROR),
        EC_NO_AOE_SUPPORT = (0x13c + EC_ERROR),
        EC_AOE_INV_RESPONSE_SIZE = (0x13d + EC_ERROR),
        EC_AOE_ERROR = (0x13e + EC_ERROR),
        EC_AOE_SRVNOTSUPP = (0x13f + EC_ERROR),          /* 0x00000700 */
        EC_AOE_INVALIDGRP = (0x140 + EC_ERROR),          /* 0x00000701 */
        EC_AOE_INVALIDOFFSET = (0x141 + EC_ERROR),       /* 0x00000702 */
        EC_AOE_INVALIDACCESS = (0x142 + EC_ERROR),       /* 0x00000703 */
        EC_AOE_INVALIDSIZE = (0x143 + EC_ERROR),         /* 0x00000704 */
        EC_AOE_INVALIDDATA = (0x144 + EC_ERROR),         /* 0x00000705 */
        EC_AOE_NOTREADY = (0x145 + EC_ERROR),            /* 0x00000706 */
        EC_AOE_BUSY = (0x146 + EC_ERROR),                /* 0x00000707 */
        EC_AOE_INVALIDCONTEXT = (0x147 + EC_ERROR),      /* 0x00000708 */
        EC_AOE_NOMEMORY = (0x148 + EC_ERROR),            /* 0x00000709 */
        EC_AOE_INVALIDPARM = (0x149 + EC_ERROR),         /* 0x0000070A */
        EC_AOE_NOTFOUND = (0x14a + EC_ERROR),            /* 0x0000070B */
        EC_AOE_SYNTAX = (0x14b + EC_ERROR),              /* 0x0000070C */
        EC_AOE_INCOMPATIBLE = (0x14c + EC_ERROR),        /* 0x0000070D */
        EC_AOE_EXISTS = (0x14d + EC_ERROR),              /* 0x0000070E */
        EC_AOE_SYMBOLNOTFOUND = (0x14e + EC_ERROR),      /* 0x0000070F */
        EC_AOE_SYMBOLVERSIONINVALID = (0x14f + EC_ERROR),/* 0x00000710 */
        EC_AOE_INVALIDSTATE = (0x150 + EC_ERROR),        /* 0x00000711 */
        EC_AOE_TRANSMODENOTSUPP = (0x151 + EC_ERROR),    /* 0x00000712 */
        EC_AOE_NOTIFYHNDINVALID = (0x152 + EC_ERROR),    /* 0x00000713 */
        EC_AOE_CLIENTUNKNOWN = (0x153 + EC_ERROR),       /* 0x00000714 */
        EC_AOE_NOMOREHDLS = (0x154 + EC_ERROR),          /* 0x00000715 */
        EC_AOE_INVALIDWATCHSIZE = (0x155 + EC_ERROR),    /* 0x00000716 */
        EC_AOE_NOTINIT = (0x156 + EC_ERROR),             /* 0x00000717 */
        EC_AOE_TIMEOUT = (0x157 + EC_ERROR),             /* 0x00000718 */
        EC_AOE_NOINTERFACE = (0x158 + EC_ERROR),         /* 0x00000719 */
        EC_AOE_INVALIDINTERFACE = (0x159 + EC_ERROR),    /* 0x0000071A */
        EC_AOE_INVALIDCLSID = (0x15a + EC_ERROR),        /* 0x0000071B */
        EC_AOE_INVALIDOBJID = (0x15b + EC_ERROR),        /* 0x0000071C */
        EC_AOE_PENDING = (0x15c + EC_ERROR),             /* 0x0000071D */
        EC_AOE_ABORTED = (0x15d + EC_ERROR),             /* 0x0000071E */
        EC_AOE_WARNING = (0x15e + EC_ERROR),             /* 0x0000071F */
        EC_AOE_INVALIDARRAYIDX = (0x15f + EC_ERROR),     /* 0x00000720 */
        EC_AOE_SYMBOLNOTACTIVE = (0x160 + EC_ERROR),     /* 0x00000721 */
        EC_AOE_ACCESSDENIED = (0x161 + EC_ERROR),        /* 0x00000722 */
        EC_AOE_INTERNAL = (0x162 + EC_ERROR),            /* 0x00000724 */
        EC_AOE_TARGET_PORT_NOT_FOUND = (0x163 + EC_ERROR),      /* 0x0000745 */
        EC_AOE_TARGET_MACHINE_NOT_FOUND = (0x164 + EC_ERROR),   /* 0x0000746 */
        EC_AOE_UNKNOWN_CMD_ID = (0x165 + EC_ERROR),             /* 0x0000747 */
        EC_AOE_PORT_NOT_CONNECTED = (0x166 + EC_ERROR),         /* 0x0000748 */
        EC_AOE_INVALID_AMS_LENGTH = (0x167 + EC_ERROR),         /* 0x0000749 */
        EC_AOE_INVALID_AMS_ID = (0x168 + EC_ERROR),             /* 0x000074A */
        EC_AOE_PORT_DISABLED = (0x169 + EC_ERROR),              /* 0x000074B */
        EC_AOE_PORT_CONNECTED = (0x16a + EC_ERROR),             /* 0x000074C */
        EC_AOE_INVALID_AMS_PORT = (0x16b + EC_ERROR),           /* 0x000074D */
        EC_AOE_NO_MEMORY = (0x16c + EC_ERROR),                  /* 0x000074E */
        EC_AOE_VENDOR_SPECIFIC = (0x16d + EC_ERROR),            /* 0x00000750 */
        EC_XML_AOE_NETID_INVALID = (0x16e + EC_ERROR),
        EC_MAX_BUS_SLAVES_EXCEEDED = (0x16f + EC_ERROR),

        EC_MBXERR_SYNTAX              = (0x170 + EC_ERROR),  /* ADS Return code from Mailbox Gateway Sercvice for ERR_SYNTAX: Syntax error in command or file */
        EC_MBXERR_UNSUPPORTEDPROTOCOL = (0x171 + EC_ERROR),
        EC_MBXERR_INVALIDCHANNEL      = (0x172 + EC_ERROR),
        EC_MBXERR_SERVICENOTSUPPORTED = (0x173 + EC_ERROR),
        EC_MBXERR_INVALIDHEADER       = (0x174 + EC_ERROR),
        EC_MBXERR_SIZETOOSHORT        = (0x175 + EC_ERROR),  /* ADS Return code from Mailbox Gateway Sercvice for ERR_SIZETOOSHORT: Datagram to short (command < 24 bytes) */
        EC_MBXERR_NOMOREMEMORY        = (0x176 + EC_ERROR),
        EC_MBXERR_INVALIDSIZE         = (0x177 + EC_ERROR),
        EC_DC_SLAVES_BEFORE_REF_CLOCK = (0x178 + EC_ERROR),
        EC_DATA_TYPE_CONVERSION_FAILED = (0x179 + EC_ERROR),  /* Data type can not be converted (get/set process data with diferent type) */
        EC_FOE_ERRCODE_MAX_FILE_SIZE  = (0x17a + EC_ERROR),/* Max length of TxDataBuf reached, refer MAX_FILE_TRANSFER_BUF_SIZE_BYTES */
        EC_LINE_CROSSED               = (0x17b + EC_ERROR),  /* Line crossed */
        EC_LINE_CROSSED_SLAVE_INFO    = (0x17c + EC_ERROR),        /* Line crossed, information about the affected slaves must be read via the ulAdditionalInfo1,2 of the Notification */
        EC_SOCKET_DISCONNECTED        = (0x17d + EC_ERROR),  /* The Socket has been disconnected */
        EC_ADO_NOT_SUPPORTED          = (0x17e + EC_ERROR),  /* ADO Service is not supported */
        EC_FRAMELOSS_AFTER_SLAVE      = (0x17f + EC_ERROR),        /* Frame loss after a specific slave */
        
        /// <summary>
        /// Upper bound of the first block, equal to EC_FRAMELOSS_AFTER_SLAVE. It must stay below
        /// EMRAS_ERROR (0x98110180) or the two ranges overlap.
        /// </summary>
        EC_ERROR_LAST  = (0x17f + EC_ERROR), /* offset for further error codes */

        /// <summary>
        /// The second error block sits at 0x98130000, apart from the 0x9811 block, so its offsets
        /// can grow to 0xFFFF without colliding with remote-access codes.
        /// </summary>
        EC_ERROR2                                  = 0x98130000,
        EC_FOE_ERRCODE_FILE_HEAD_MISSING           = (0x0001 + (EC_ERROR2)),
        EC_FOE_ERRCODE_FLASH_PROBLEM               = (0x0002 + (EC_ERROR2)),
        EC_FOE_ERRCODE_FILE_INCOMPATIBLE           = (0x0003 + (EC_ERROR2)),
        EC_SDO_ABORTCODE_SI_NOT_WRITTEN            = (0x0004 + (EC_ERROR2)),  /* The sub index cannot be written independent of SI0 len */
        EC_SDO_ABORTCODE_CA_TYPE_MISM              = (0x0005 + (EC_ERROR2)),  /* The object type must be small, but len is too long */
        EC_SDO_ABORTCODE_OBJ_TOO_BIG               = (0x0006 + (EC_ERROR2)),  /* The sub index cannot be written independent of SI0 len */
        EC_SDO_ABORTCODE_PDO_MAPPED                = (0x0007 + (EC_ERROR2)),  /* The object cannot be deleted while it is mapped to a PDO */
        EC_OEM_SIGNATURE_MISMATCH                  = (0x0008 + (EC_ERROR2)),
        EC_ENI_ENCRYPTION_WRONG_VERSION            = (0x0009 + (EC_ERROR2)),
        EC_ENI_ENCRYPTED                           = (0x000a + (EC_ERROR2)),
        EC_OEM_KEY_MISMATCH                        = (0x000b + (EC_ERROR2)),
        EC_OEM_KEY_MISSING                         = (0x000c + (EC_ERROR2)),
        EC_AOE_NO_RTIME                            = (0x000d + (EC_ERROR2)),      /* 0x00001001 */
        EC_AOE_LOCKED_MEMORY                       = (0x000e + (EC_ERROR2)), /* 0x00001002 */
        EC_AOE_MAILBOX                             = (0x000f + (EC_ERROR2)), /* 0x00001003 */
        EC_AOE_WRONG_HMSG                          = (0x0010 + (EC_ERROR2)), /* 0x00001004 */
        EC_AOE_BAD_TASK_ID                         = (0x0011 + (EC_ERROR2)), /* 0x00001005 */
        EC_AOE_NO_IO                               = (0x0012 + (EC_ERROR2)), /* 0x00001006 */
        EC_AOE_UNKNOWN_AMS_COMMAND                 = (0x0013 + (EC_ERROR2)), /* 0x00001007 */
        EC_AOE_WIN32                               = (0x0014 + (EC_ERROR2)), /* 0x00001008 */
        EC_AOE_LOW_INSTALL_LEVEL                   = (0x0015 + (EC_ERROR2)), /* 0x00001009 */
        EC_AOE_NO_DEBUG                            = (0x0016 + (EC_ERROR2)), /* 0x0000100a */
        EC_AOE_AMS_SYNC_WIN32                      = (0x0017 + (EC_ERROR2)), /* 0x0000100b */
        EC_AOE_AMS_SYNC_TIMEOUT                    = (0x0018 + (EC_ERROR2)), /* 0x0000100c */
        EC_AOE_AMS_SYNC_AMS                        = (0x0019 + (EC_ERROR2)), /* 0x0000100d */
        EC_AOE_AMS_SYNC_NO_INDEX_MAP               = (0x001a + (EC_ERROR2)), /* 0x0000100e */
        EC_AOE_TCP_SEND                            = (0x001b + (EC_ERROR2)), /* 0x0000100f */
        EC_AOE_HOST_UNREACHABLE                    = (0x001c + (EC_ERROR2)),  /* 0x00001010 */
        EC_AOE_INVALIDAMSFRAGMENT                  = (0x001d + (EC_ERROR2)),
        EC_AOE_NO_LOCKED_MEMORY                    = (0x001e + (EC_ERROR2)), /* 0x00001012 */
        EC_AOE_MAILBOX_FULL                        = (0x001f + (EC_ERROR2)), /* 0x00001013  Max. number of ADS mailbox commands reached */

    /* more Sync2Sync mailbox service error codes */
        EC_S2SMBX_NOT_CONFIGURED = (0x0020 + (EC_ERROR2)), /* Sync2Sync service not configured */
        EC_S2SMBX_NO_MEMORY = (0x0021 + (EC_ERROR2)), /* Mailbox Memory exhausted */
        EC_S2SMBX_NO_DESCRIPTOR = (0x0022 + (EC_ERROR2)), /* Mailbox command not found */
        EC_S2SMBX_DEST_SLAVE_NOT_FOUND = (0x0023 + (EC_ERROR2)), /* Reciepient Slave not found */
        EC_MASTER_RED_STATE_INACTIVE = (0x0024 + (EC_ERROR2)),
        EC_MASTER_RED_STATE_ACTIVE = (0x0025 + (EC_ERROR2)),
        EC_JUNCTION_RED_LINE_BREAK = (0x0026 + (EC_ERROR2)),
        EC_VALIDATION_ERROR = (0x0027 + (EC_ERROR2)),
        EC_TIMEOUT_WAITING_FOR_DC = (0x0028 + (EC_ERROR2)),
        EC_TIMEOUT_WAITING_FOR_DCM = (0x0029 + (EC_ERROR2)),
        /// <summary>
        /// This jumps from 0x29 to 0x30, so 0x2A to 0x2F are not named.
        /// </summary>
        EC_SIGNATURE_MISMATCH      = (0x0030 + (EC_ERROR2)),
        EC_PDIWATCHDOG      = (0x0031 + (EC_ERROR2)),  /* additional error code in order to be consistent with the notification code*/
        EC_BAD_CONNECTION   = (0x0032 + (EC_ERROR2)),  /* BAD_CONNECTION, failed to perform Transition PS->SO but ESM Error is not detected */
        EC_XML_INCONSISTENT = (0x0033 + (EC_ERROR2)),
        /// <summary>
        /// Bound for the second block: 0x9813FFFF.
        /// </summary>
        EC_ERROR_LAST2 = (0xffff + (EC_ERROR2)),      /* offset for further error codes */

        /// <summary>
        /// Remote-access codes are EMRAS_ERROR plus n. For example, +1 gives 0x98110181. Several
        /// values of n are unused.
        /// </summary>
        EMRAS_INVALIDCOOKIE   = (EMRAS_ERROR + 1),
        EMRAS_MULSRVDISMULCON = (EMRAS_ERROR + 3),   /* Multiple Server disabled, multiple connections detected */
        EMRAS_LOGONCANCELLED  = (EMRAS_ERROR + 4),  /**< Remote API: Logon was cancelled by hook function */
        EMRAS_INVALIDVERSION  = (EMRAS_ERROR + 6),
        EMRAS_INVALIDACCESSCONFIG = (EMRAS_ERROR + 7),
        EMRAS_ACCESSLESS      = (EMRAS_ERROR + 8),
        EMRAS_INVALIDDATARECEIVED = (EMRAS_ERROR + 9),
        EMRAS_SERVERSTOPPED       = (EMRAS_ERROR + 17),
        EMRAS_WDEXPIRED       = (EMRAS_ERROR + 18),
        EMRAS_RECONEXPIRED    = (EMRAS_ERROR + 19),           /* client removed */
        EMRAS_CLIENTLOGON     = (EMRAS_ERROR + 20),           /* client login */
        EMRAS_RECONNECT       = (EMRAS_ERROR + 21),           /* client reconnect */
        EMRAS_SOCKCHANGE      = (EMRAS_ERROR + 22),           /* client socket change */
        EMRAS_CLNTDISC        = (EMRAS_ERROR + 23),           /* client disconnect */
        EMRAS_ACCESS_NOT_FOUND = (EMRAS_ERROR + 24),          /* Access service list not found */
        EMRAS_TOKEN_MISSING   = (EMRAS_ERROR + 25),     /* No valid remote access token for free_run or break_point_change_handshake provided by client */
        EMRAS_TOKEN_INVALID   = (EMRAS_ERROR + 26),     /* Remote access token is provided but does not match to current server configuration */
        EMRAS_TOKEN_DENIED    = (EMRAS_ERROR + 27),     /* Remote access for a client is granted but the provided token denies the set flag (free_run or break_point_change_handshake) */
        EMRAS_TLS_CERTIFICATE_ERROR = (EMRAS_ERROR + 28), /* TLS error on certificate */
        EMRAS_TLS_PRIVATEKEY_ERROR  = (EMRAS_ERROR + 29), /* TLS error on private key certificate */
        EMRAS_TLS_HANDSHAKE_FAILED  = (EMRAS_ERROR + 30), /* TLS error on the handshake process */

        /// <summary>
        /// 63 gives 0x981101BF, the top of the remote-access range. Any new EMRAS_ code needs n
        /// &lt;= 63.
        /// </summary>
        EMRAS_ERROR_LAST = (EMRAS_ERROR + 63)

    #endregion /* EC_T_STATUS_CODE */

    };
    #endregion
}
