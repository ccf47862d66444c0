/*
 * Declares managed mirrors of native EtherCAT master types: one explicit-layout variant struct,
 * many 32-bit enums and two callback delegates. The aliases below let members be written with
 * their native type names, so each field keeps the width of its native counterpart. The enums hold
 * no logic. Their numeric values are the contract with native code, so inserting a member in the
 * middle of an implicitly numbered list shifts every value after it. The variant struct is the
 * only type with behaviour: it copies a byte payload into and out of a 16-byte inline buffer that
 * shares its storage with the typed scalar fields.
 */
using System;
using System.Runtime.InteropServices;
using System.Security;

// do not delete lines! unused using clauses are keep in order to correspond with the native interface!
#pragma warning disable 0105
using U8  = System.Byte;
using U16 = System.UInt16;
using U32 = System.UInt32;
using U64 = System.UInt64;
using S8  = System.SByte;
using S16 = System.Int16;
using S32 = System.Int32;
using S64 = System.Int64;
using size_t = System.UInt32;
using uintptr_t = System.UInt32;
using ptrdiff_t = System.Int32;
#pragma warning restore 0105

namespace EcWrapperDotNet.InternalTypes
{
/// <summary>
/// With explicit layout the size field sits at offset 0 and the payload union starts at offset 8.
/// Offsets 4 to 7 are unused, which keeps the 64-bit members 8-byte aligned. The struct contains a
/// fixed-size buffer, so it can only be compiled with unsafe code enabled.
/// </summary>
[StructLayout(LayoutKind.Explicit)]
unsafe internal struct SDN_EC_T_VARIANT
{
    /// <summary>
    /// The inline payload holds 16 bytes. It is as large as the widest scalar overlay (8 bytes) or
    /// larger, so every typed field fits inside it.
    /// </summary>
    public const int BufferSize = 16;
    [FieldOffset(0)] public U32 nBufferSize; //!< buffer size, it is 0 for values
    /// <summary>
    /// The buffer and all the scalar fields below begin at the same offset, so they are one piece
    /// of storage viewed through different types.
    /// </summary>
    [FieldOffset(8)] public fixed Byte abyBuffer[BufferSize];  
    /// <summary>
    /// Writing any scalar overwrites the leading bytes of abyBuffer and leaves nBufferSize
    /// unchanged. For example, setting nUnsigned16 changes abyBuffer[0] and abyBuffer[1], in the
    /// host's byte order. Reading a field other than the one written reinterprets the same bytes.
    /// </summary>
    [FieldOffset(8)] public S8  nInteger8;
    [FieldOffset(8)] public S16 nInteger16;
    [FieldOffset(8)] public S32 nInteger32;
    [FieldOffset(8)] public S64 nInteger64;
    [FieldOffset(8)] public U8  nUnsigned8;
    [FieldOffset(8)] public U16 nUnsigned16;
    [FieldOffset(8)] public U32 nUnsigned32;
    [FieldOffset(8)] public U64 nUnsigned64;
    [FieldOffset(8)] public float  nReal32;
    [FieldOffset(8)] public double nReal64;

    /// <summary>
    /// Returns a new managed array holding the first nBufferSize bytes of the inline buffer. The
    /// fixed statement gives a pointer into the struct's own storage for the byte-by-byte copy. The
    /// returned array is independent, so later changes to the struct do not affect it.
    /// </summary>
    public byte[] GetBuffer()
    {
        // When nBufferSize is 0, as it is for a plain scalar value, this allocates an empty array
        // and the loop does not run.
        var buffer = new byte[nBufferSize];
        fixed (U8* abyBuffer = this.abyBuffer)
        {
            for (int i=0; i<nBufferSize; i++)
                buffer[i] = abyBuffer[i];
        };
        return buffer;
    }
    /// <summary>
    /// Copies the given bytes to the start of the inline buffer, then records their count. A null
    /// array throws at bytes.Length before anything is written.
    /// </summary>
    public void SetBuffer(byte[] bytes)
    {
        fixed (U8* abyBuffer = this.abyBuffer)
        {
            for (int i=0; i<bytes.Length; i++)
                abyBuffer[i] = bytes[i];
        };
        // The size is set only after the copy, and bytes past the new length keep whatever they
        // held before. For example, SetBuffer on three bytes sets nBufferSize to 3 and leaves
        // abyBuffer[3..15] untouched. A later GetBuffer then returns exactly those three bytes.
        nBufferSize = (U32)bytes.Length;
    }

};

} /* InternalTypes */

namespace EcWrapperDotNet
{
/// <summary>
/// UNKNOWN is unchecked -1, which is 0xFFFFFFFF, the largest uint. It sits above the sequential
/// values 0 to 10 rather than before them.
/// </summary>
public enum DN_EC_LOG_TYPE : uint
{
    UNKNOWN = unchecked((uint)(-1)),
    MASTER = 0,
    RASCLIENT = 1,
    RASSERVER = 2,
    MBXGATEWAY = 3,
    SIMULATORRASSERVER = 4,
    MONITORRASSERVER = 5,
    DAQ = 6,
    DAQREADER = 7,
    SIMULATOR = 8,
    MONITOR = 9,
    MBXGATEWAYSERVER = 10
}
/// <summary>
/// The levels rise numerically from SILENT (0) to VERBOSE_CYC (8), so a numeric comparison such as
/// level &lt;= WARNING selects the less verbose levels. UNDEFINED is 0xFFFFFFFF and would pass any
/// upper-bound test that is not checked separately.
/// </summary>
public enum DN_EC_LOG_LEVEL : uint
{
    SILENT = 0,
    ANY = 1,
    CRITICAL = 2,
    ERROR = 3,
    WARNING = 4,
    INFO = 5,
    INFO_API = 6,
    VERBOSE = 7,
    VERBOSE_CYC = 8,
    UNDEFINED = unchecked((uint)(-1))
}

/// <summary>
/// ALL_OBJECTS is an alias of ALL, so both names are the value 1, and ToString on that value may
/// print either name.
/// </summary>
public enum DN_EC_T_COE_ODLIST_TYPE : uint
{
    Lengths = 0,
    ALL = 1,
    ALL_OBJECTS = ALL,
    RxPdoMap = 2,
    TxPdoMap = 3,
    StoredFRepl = 4,
    StartupParm = 5,
    BCppDummy  = unchecked((uint)(-1)), /* Needed to save the type of bitmasks      */
} 
/// <summary>
/// Values 0 to 7 are explicit and match the native codes. BCppDummy is 0xFFFFFFFF, which keeps the
/// enum's range at the full 32 bits.
/// </summary>
public enum DN_EC_T_INITCMD_ERR_TYPE : uint
{
    NO_ERROR = 0,
    NO_RESPONSE = 1, /* command was expected, but slave did not respond   */
    VALIDATION_ERR = 2, /* slave responded with unexpected data content     */
    FAILED = 3, /* unable to send command - no resources (e.g. frame)*/
    NOT_PRESENT = 4, /* slave indicated that register info is not present*/
    ALSTATUS_ERROR = 5, /* slave indicated AL status error                  */
    MBXSLAVE_ERROR = 6, /* slave indicated Mailbox Slave Error               */
    PDI_WATCHDOG = 7, /* slave indicated PDI watchdog Error               */
    BCppDummy  = unchecked((uint)(-1)), /* Needed to save the type of bitmasks      */
}
     
/// <summary>
/// The EC_E_STATE_* members are aliases of the short names and share their values, so a switch may
/// use only one name per value. BOOTSTRAP (3) has no EC_E_ alias.
/// </summary>
public enum DN_EC_T_STATE : uint
{
    UNKNOWN    =  0,
    INIT       =  1,
    PREOP      =  2,
    BOOTSTRAP  =  3, 
    SAFEOP     =  4,
    OP         =  8,
    // The names the application code uses for the same states.
    EC_E_STATE_UNKNOWN     = UNKNOWN,
    EC_E_STATE_INIT        = INIT,
    EC_E_STATE_PREOP       = PREOP,
    EC_E_STATE_SAFEOP      = SAFEOP,
    EC_E_STATE_OPERATIONAL = OP,
    BCppDummy  = unchecked((uint)(-1)), /* Needed to save the type of bitmasks      */
}

/// <summary>
/// Implicit members count on from the last explicit value. Here unknown is 0 and pdoffs_in through
/// ismailbox_slave are 1 to 12. pdoffs_in2 restarts at 21 (to 24), the third group at 31 (to 34)
/// and the fourth at 41 (to 44). mbx_outsize is 45, and isoptional, ispresent and esctype end at
/// 49, 50 and 51.
/// </summary>
public enum DN_EC_T_eINFOENTRY : uint
{
    unknown = 0,
    pdoffs_in,
    pdsize_in,
    pdoffs_out,
    pdsize_out,
    phys_address,
    portstate,
    dcsupport,
    dc64support,
    alias_address,
    cfgphy_address,
    device_name,
    ismailbox_slave,
    pdoffs_in2 = 21,
    pdsize_in2,
    pdoffs_out2,
    pdsize_out2,
    pdoffs_in3 = 31,
    pdsize_in3,
    pdoffs_out3,
    pdsize_out3,
    pdoffs_in4 = 41,
    pdsize_in4,
    pdoffs_out4,
    pdsize_out4,
    mbx_outsize = 45,
    mbx_insize,
    mbx_outsize2,
    mbx_insize2,
    isoptional,
    ispresent,
    esctype,
    BCppDummy  = unchecked((uint)(-1)), /* Needed to save the type of bitmasks      */
}

/// <summary>
/// The implicit values are ePtsStateNone 0, NotRunning 1, RunningDisabled 2 and RunningEnabled 3.
/// The dummy member forces a 32-bit range.
/// </summary>
public enum DN_EC_PTS_STATE : uint
{
    ePtsStateNone,
    ePtsStateNotRunning,
    ePtsStateRunningDisabled,
    ePtsStateRunningEnabled,
    ePtsStateDummy  = unchecked((uint)(-1)) /* Needed to save the type of bitmasks */
}

/// <summary>
/// The members are numbered in order from Unknown = 0, so for example GenOpENI is 6, None is 7 and
/// GenEBI is 11. New members belong only before BCppDummy.
/// </summary>
public enum DN_EC_T_CNF_TYPE : uint
{
    Unknown = 0,
    Filename,
    Data,
    Datadiag,
    GenPreopENI,
    GenPreopENIWithCRC,
    GenOpENI,
    None,
    ConfigData,
    GenOpENINoStrings,
    FileByApp,
    GenEBI,
    BCppDummy  = unchecked((uint)(-1)), /* Needed to save the type of bitmasks      */
}

/// <summary>
/// Several names share a value: ARRAY_OF_BYTE equals OCTETSTRING (0x0A), ARRAY_OF_UINT equals
/// UNICODESTRING (0x0B), and HISTORY equals DIAGNOSIS_OBJECT (0x282). Enum.ToString on such a value
/// may return either name, and a switch cannot list both names of a pair as separate cases.
/// </summary>
public enum DN_EC_T_DEFTYPE : uint
{
    NULL = 0x00,
    BOOLEAN = 0x01,
    INTEGER8 = 0x02,
    INTEGER16 = 0x03,
    INTEGER32 = 0x04,
    UNSIGNED8 = 0x05,
    UNSIGNED16 = 0x06,
    UNSIGNED32 = 0x07,
    REAL32 = 0x08,
    VISIBLESTRING = 0x09,
    OCTETSTRING = 0x0A,
    UNICODESTRING = 0x0B,
    TIMEOFDAY = 0x0C,
    TIMEDIFFERENCE = 0x0D,
    DOMAIN = 0x0F,
    INTEGER24 = 0x10,
    REAL64 = 0x11,
    INTEGER40 = 0x12,
    INTEGER48 = 0x13,
    INTEGER56 = 0x14,
    INTEGER64 = 0x15,
    UNSIGNED24 = 0x16,
    UNSIGNED40 = 0x18,
    UNSIGNED48 = 0x19,
    UNSIGNED56 = 0x1A,
    UNSIGNED64 = 0x1B,
    GUID = 0x1D,
    BYTE = 0x1E,
    WORD = 0x1F,
    DWORD = 0x20,
    PDOMAPPING = 0x21,
    IDENTITY = 0x23,
    COMMAND = 0x25,
    PDOCOMPAR = 0x27,
    ENUM = 0x28,
    SMPAR = 0x29,
    RECORD = 0x2A,
    BACKUP_PARAMETER = 0x2B,
    MODULAR_DEVICE_PROFILE = 0x2C,
    BITARR8 = 0x2D,
    BITARR16 = 0x2E,
    BITARR32 = 0x2F,
    BIT1 = 0x30,
    BIT2 = 0x31,
    BIT3 = 0x32,
    BIT4 = 0x33,
    BIT5 = 0x34,
    BIT6 = 0x35,
    BIT7 = 0x36,
    BIT8 = 0x37,
    BIT9 = 0x38,
    BIT10 = 0x39,
    BIT11 = 0x3A,
    BIT12 = 0x3B,
    BIT13 = 0x3C,
    BIT14 = 0x3D,
    BIT15 = 0x3E,
    BIT16 = 0x3F,
    /// <summary>
    /// This name is the same number as OCTETSTRING above, not a separate type code.
    /// </summary>
    ARRAY_OF_BYTE = 0x0A,
    ARRAY_OF_UINT = 0x0B,
    ARRAY_OF_INT = 0x260,
    ARRAY_OF_SINT = 0x261,
    ARRAY_OF_DINT = 0x262,
    ARRAY_OF_UDINT = 0x263,
    ERROR_SETTING = 0x281,
    /// <summary>
    /// HISTORY and DIAGNOSIS_OBJECT are the same number, so code cannot tell them apart by value.
    /// </summary>
    HISTORY = 0x282,
    DIAGNOSIS_OBJECT = 0x282,
    EXTERNAL_SYNC_STATUS = 0x283,
    EXTERNAL_SYNC_SETTINGS = 0x284,
    FSOEFRAME = 0x285,
    FSOECOMMPAR = 0x286,
}
/// <summary>
/// The implicit values run from Unknown 0 and AutoDetect 1 to PortMirror 6. Dummy is 0xFFFFFFFF, as
/// the existing comment says.
/// </summary>
public enum DN_EC_T_ETHERNET_TAP_TYPE : uint
{
    Unknown = 0,
    AutoDetect,
    Generic,
    Privalix_ET2000,
    Kunbus_TapCurious,
    Hilscher_netANALYZER,
    PortMirror,
    Dummy       = unchecked((uint)(-1)),     /* to enforce 32bit enum type                            */
}
/// <summary>
/// The error kinds run 0 through 8, ending at CRC. A value received from native code outside this
/// range still converts to the enum without an exception.
/// </summary>
public enum DN_EC_T_FRAME_RSPERR_TYPE : uint
{
    UNDEFINED = 0x00000000,  /* undefined errot type          */
    NO_RESPONSE,         /* no response to sent frame     */
    WRONG_IDX,           /* frame index mismatch          */
    UNEXPECTED,          /* unexpected (sub)frame type    */
    FRAME_RETRY,         /* frame has been retried        */
    RETRY_FAIL,          /* frame has failed sending      */
    FOREIGN_SRC_MAC,     /* foreign source MAC received   */
    NON_ECAT_FRAME,      /* non EtherCAT frame received   */
    CRC,           /* CRC error                     */
    BCppDummy  = unchecked((uint)(-1)), /* Needed to save the type of bitmasks      */
}
/// <summary>
/// Some values are explicit and others count on from the previous one. Undefined 0,
/// ProcessAllRxFrames 1, SendAllCycFrames 2, MasterTimer 4, then SendAcycFrames 6 through StopTask
/// 13, the two Stamp jobs at 22 and 27, SimulatorTimer 32 and MonitorTimer 33. The gaps are part of
/// the native numbering.
/// </summary>
public enum DN_EC_T_USER_JOB : uint
{
    Undefined = 0,
    ProcessAllRxFrames,
    SendAllCycFrames,
    MasterTimer = 4,
    SendAcycFrames = 6,
    SendCycFramesByTaskId,
    MasterTimerMinimal,
    ProcessRxFramesByTaskId,
    ProcessAcycRxFrames,
    SwitchEoeFrames,
    StartTask,
    StopTask,
    StampSendAllCycFrames = 22,
    StampSendCycFramesByTaskId = 27,
    SimulatorTimer = 32,
    MonitorTimer,
    BCppDummy  = unchecked((uint)(-1)), /* Needed to save the type of bitmasks      */
}
/// <summary>
/// A transfer's status is a plain value from 0 to 4, not a bit set, so compare it with == rather
/// than masking.
/// </summary>
public enum DN_EC_T_MBXTFER_STATUS : uint
{
    Idle = 0,
    Pend,
    TferDone,
    TferReqError,
    TferWaitingForContinue,
    BCppDummy  = unchecked((uint)(-1)), /* Needed to save the type of bitmasks      */
}
/// <summary>
/// Every member after COE_SDO_DOWNLOAD is implicit, so its value depends on its position. For
/// example, RAWMBX is 21 and EOE_SET_IP is 29. Adding or moving a member changes every value below
/// it.
/// </summary>
public enum DN_EC_T_MBXTFER_TYPE : uint
{
    COE_SDO_DOWNLOAD =  0,
    COE_SDO_UPLOAD,
    COE_GETODLIST,
    COE_GETOBDESC,
    COE_GETENTRYDESC,
    COE_EMERGENCY,
    COE_RX_PDO,
    FOE_FILE_UPLOAD,
    FOE_FILE_DOWNLOAD,
    SOE_READREQUEST,
    SOE_READRESPONSE,
    SOE_WRITEREQUEST,
    SOE_WRITERESPONSE,
    SOE_NOTIFICATION,
    SOE_EMERGENCY,
    VOE_MBX_READ,
    VOE_MBX_WRITE,
    AOE_READ,
    AOE_WRITE,
    AOE_READWRITE,
    AOE_WRITECONTROL,
    RAWMBX,
    FOE_SEG_DOWNLOAD,
    FOE_SEG_UPLOAD,
    S2SMBX,
    FOE_UPLOAD_REQ,
    FOE_DOWNLOAD_REQ,
    EOE_SEND_FRAME,
    EOE_RECEIVE_FRAME,
    EOE_SET_IP,
    BCppDummy  = unchecked((uint)(-1)), /* Needed to save the type of bitmasks      */
}
/// <summary>
/// OFFSET and LONG_TIMER are distinct bits (1 and 2), so they can be combined with | into 3. The
/// enum has no Flags attribute, so ToString prints the number 3 rather than both names.
/// </summary>
public enum DN_EC_T_PERF_MEAS_FLAG : uint
{
    OFFSET = 1,    
    LONG_TIMER = 2
}
/// <summary>
/// The three selections are 0 to 2. The dummy member widens the range to 32 bits and is not a
/// selection.
/// </summary>
public enum DN_EC_T_SLAVE_SELECTION : uint
{
    eSlaveSelectionSingle = 0,          //!< single selected slave
    eSlaveSelectionTopoFollowers = 1,   //!< selected slave and its successors (topology based)
    eSlaveSelectionMasterSyncUnit = 2,  //!< all DC slaves that ref. the current DC master sync unit
    eSlaveSelectionDummy = unchecked((uint)(-1)) /* to enforce 32bit enum type                            */
}
/// <summary>
/// The modes are Off 0, BusShift 1, MasterShift 2, LinkLayerRefClock 3, MasterRefClock 4, Dcx 5 and
/// MasterShiftByApp 6.
/// </summary>
public enum DN_EC_T_DCM_MODE : uint
{
    Off = 0,
    BusShift,
    MasterShift,
    LinkLayerRefClock,  /* Mode is similar to link ref clock of EC-Master  */
    MasterRefClock,     /* Mode is similar to master ref clock of EC-Master      */
    Dcx,                /* Mode of opertion for DCX                              */
    MasterShiftByApp,   /* The shift time is set by the target/application       */
    BCppDummy           = unchecked((uint)(-1))      /* Needed to save the type of bitmasks      */
}
/// <summary>
/// Status values 0 to 3 are explicit, so reordering the members does not change them.
/// </summary>
public enum DN_EC_T_PACKETCAPTURE_STATUS : uint
{
    Unknown = 0,
    NotLoaded = 1,
    Running = 2,
    Finished = 3,
    Dummy           = unchecked((uint)(-1))      /* to enforce 32bit enum type                            */
}
/// <summary>
/// The levels start at 1, so default(DN_ECMASTERRAS_ACCESS_LEVEL), which is 0, matches no named
/// level. EXCLUDED is 0xFFFFFFFF.
/// </summary>
public enum DN_ECMASTERRAS_ACCESS_LEVEL : uint
{
    ALLOW_ALL = 1,
    READWRITE = 2,
    READONLY = 3,
    BLOCK_ALL = 4,
    EXCLUDED = unchecked((uint)(-1)),
}

/// <summary>
/// Paired names share a number: REVISIONNUMBER and REVISIONNUMBER_LO are both 12, and each *_MBX
/// name equals its *_OFFSET name. The matching *_SIZE is always the next number, for example
/// STD_RECV_MBX_OFFSET 24 and STD_RECV_MBX_SIZE 25. FIRSTCATEGORYHDR is 0x40, which is 64.
/// </summary>
public enum DN_ESC_SII_REG : uint
{
    /* address offset within EEPROM                          */
    PDICONTROL = 0,
    PDICONFIG = 1,
    SYNCIMPULSELENGTH = 2,
    EXTENDEDPDICONFIG = 3,
    ALIASADDRESS = 4,
    CHECKSUM = 7,
    VENDORID = 8,
    PRODUCTCODE = 10,
    REVISIONNUMBER = 12,     /* low word*/
    REVISIONNUMBER_LO = 12,
    REVISIONNUMBER_HI = 13,     /* high word*/
    SERIALNUMBER = 14,
    BOOT_RECV_MBX = 20,     /* word*/
    BOOT_RECV_MBX_OFFSET = 20,     /* low word */
    BOOT_RECV_MBX_SIZE = 21,     /* high word*/
    BOOT_SEND_MBX = 22,     /* word*/
    BOOT_SEND_MBX_OFFSET = 22,     /* low word */
    BOOT_SEND_MBX_SIZE = 23,     /* high word*/
    STD_RECV_MBX = 24,     /* word*/
    STD_RECV_MBX_OFFSET = 24,     /* low word */
    STD_RECV_MBX_SIZE = 25,     /* high word*/
    STD_SEND_MBX = 26,     /* word*/
    STD_SEND_MBX_OFFSET = 26,     /* low word */
    STD_SEND_MBX_SIZE = 27,     /* high word*/
    MBX_PROTOCOL = 28,
    FIRSTCATEGORYHDR = 0x40,
}

/// <summary>
/// The comparison operators are implicit values 1 to 6 after UNKNOWN = 0, for example NotEqual is
/// 6.
/// </summary>
public enum DN_EC_T_DAQ_OPERATOR : uint
{
    UNKNOWN = 0,
    Equal,
    Greater,
    GreaterOrEqual,
    Smaller,
    SmallerOrEqual,
    NotEqual,
    BCppDummy  = unchecked((uint)(-1)), /* Needed to save the type of bitmasks      */
}
/// <summary>
/// The command codes 0x00 to 0x0E are contiguous, and EXT stands apart at 0xFF. The parentheses
/// around each value have no effect on it.
/// </summary>
public enum DN_EC_CMD_TYPE : uint
{
    NOP           = (0x00    ),
    APRD          = (0x01    ),
    APWR          = (0x02    ),
    APRW          = (0x03    ),
    FPRD          = (0x04    ),
    FPWR          = (0x05    ),
    FPRW          = (0x06    ),
    BRD           = (0x07    ),
    BWR           = (0x08    ),
    BRW           = (0x09    ),
    LRD           = (0x0A    ),
    LWR           = (0x0B    ),
    LRW           = (0x0C    ),
    ARMW          = (0x0D    ),
    FRMW          = (0x0E    ),
    EXT           = (0xFF    ),
    BCppDummy     = unchecked((uint)(-1)), /* Needed to save the type of bitmasks          */
}
/// <summary>
/// In each group the entries share the bits above the low 16. The general entries lie below 0x100,
/// distributed-clock entries are 0x03xxxx, scan-bus entries 0x05xxxx, HotConnect 0x06xxxx, DCM
/// 0x07xxxx and the last six 0xFFxxxx. For example, DC_SHIFT_SYSTIME is 0x030010.
/// </summary>
public enum DN_EC_T_IOCTL : uint
{
/*--------------------------------------------------------------------------------------------------------------------*/
/*  General 2.x                                                                                                       */
/*--------------------------------------------------------------------------------------------------------------------*/
    REGISTERCLIENT                                    = 0x002,
    UNREGISTERCLIENT                                  = 0x003,
    ISLINK_CONNECTED                                  = 0x006,
    SET_FRAME_RESPONSE_ERROR_NOTIFY_MASK              = 0x008,
    LINKLAYER_DBG_MSG                                 = 0x00a,
    RESET_SLAVE                                       = 0x00d,
    SLAVE_LINKMESSAGES                                = 0x00e,
    GET_CYCLIC_CONFIG_INFO                            = 0x00f,
    GET_LINKLAYER_MODE                                = 0x010,
    IS_SLAVETOSLAVE_COMM_CONFIGURED                   = 0x011,
    INITIATE_UPDATE_ALL_SLAVE_STATE                   = 0x013,
    ADD_BRD_SYNC_WINDOW_MONITORING                    = 0x014,
    ONLY_PROCESS_DATA_IN_IMAGE                        = 0x015,
    REGISTER_CYCFRAME_RX_CB                           = 0x016,
    IS_MAIN_LINK_CONNECTED                            = 0x018,
    IS_RED_LINK_CONNECTED                             = 0x019,
    ADD_COE_INITCMD                                   = 0x01a,
    GET_PDMEMORYSIZE                                  = 0x028,
    REGISTER_PDMEMORYPROVIDER                         = 0x029,
    FORCE_BROADCAST_DESTINATION                       = 0x02A,
    SET_SLVSTAT_PERIOD                                = 0x02B,
    FORCE_SLVSTAT_COLLECTION                          = 0x02C,
    GET_SLVSTATISTICS                                 = 0x02D,
    CLR_SLVSTATISTICS                                 = 0x02E,
    SET_MBX_RETRYACCESS_COUNT                         = 0x02F,
    SET_MBX_RETRYACCESS_PERIOD                        = 0x030,
    ALL_SLAVES_MUST_REACH_MASTER_STATE                = 0x031,
    SET_NOTIFICATION_CTL                              = 0x032,
    MASTEROD_SET_VALUE                                = 0x033,
    SET_CYCFRAME_LAYOUT                               = 0x034,
    SET_NOTIFICATION_ENABLED                          = 0x035,
    GET_NOTIFICATION_ENABLED                          = 0x036,
    SET_MASTER_DEFAULT_TIMEOUTS                       = 0x037,
    SET_COPYINFO_IN_SENDCYCFRAMES                     = 0x038,
    SET_BUS_CYCLE_TIME                                = 0x039,
    ADDITIONAL_VARIABLES_FOR_SPECIFIC_DATA_TYPES      = 0x03a,
    SET_IGNORE_INPUTS_ON_WKC_ERROR                    = 0x03b,
    SET_GENENI_ASSIGN_EEPROM_BACK_TO_ECAT             = 0x03c,
    SET_AUTO_ACK_AL_STATUS_ERROR_ENABLED              = 0x03d,
    SET_AUTO_ADJUST_CYCCMD_WKC_ENABLED                = 0x03e,
    CLEAR_MASTER_INFO_COUNTERS                        = 0x03f,
    SET_SPLIT_FRAME_PROCESSING_ENABLED                = 0x040,
    SET_ADJUST_CYCFRAMES_AFTER_SLAVES_STATE_CHANGE    = 0x041,
    GET_SLVSTAT_PERIOD                                = 0x042,
    SET_EOE_DEFFERED_SWITCHING_ENABLED                = 0x043,
    SET_NEW_BUSSLAVES_TO_INIT                         = 0x044,
    SET_ZERO_INPUTS_ON_WKC_ZERO                       = 0x045,
    SET_ZERO_INPUTS_ON_WKC_ERROR                      = 0x046,
    SET_MAILBOX_POLLING_CYCLES                        = 0x047,
    SET_IGNORE_SWAPDATA                               = 0x048,
    SET_MASTER_MAX_STATE                              = 0x049,
    GET_MASTER_MAX_STATE                              = 0x04A,
    SET_CONFIGDATA_MEMORY_POOL                        = 0x04B,
    SET_STOP_TRANSITION_ON_PDI_WATCHDOG               = 0x04C,
    SET_DIAGMSG_CODE_BASE                             = 0x04D,
    SET_BUS_DIAGNOSIS_COUNTERS_OVERFLOW_ENABLED       = 0x04E,
    SET_SENDCYCFRAMES_BEFORE_PROCESSALLRXFRAMES       = 0x04F,
    ADD_PADDING_TO_DC_FRAMES                          = 0x050,
    ACTIVATE_VOE_RECV_FIFO                            = 0x051,
    REGISTER_FRAMECALLBACK                            = 0x052,
    SET_GEN_ENI_PARM                                  = 0x053,
    REALLOC_MBX_QUEUE                                 = 0x054,
    SET_SLAVE_MAX_STATE                               = 0x055,
    SET_AUTO_REFRESH_LINK_STATUS                      = 0x056, 
    SET_ZERO_INPUTS_ON_FRAME_LOSS                     = 0x057,
/*--------------------------------------------------------------------------------------------------------------------*/
/*  Distributed clocks IOCtl group                                                                                    */
/*--------------------------------------------------------------------------------------------------------------------*/
    REG_DC_SLV_SYNC_NTFY                              = 0x030003,
    UNREG_DC_SLV_SYNC_NTFY                            = 0x030004,
    DC_SLV_SYNC_STATUS_GET                            = 0x030005,
    DC_SLV_SYNC_DEVLIMIT_SET                          = 0x030006,
    DC_SLV_SYNC_DEVLIMIT_GET                          = 0x030007,
    DC_SHIFT_SYSTIME                                  = 0x030010,
    DC_SETSYNCSTARTOFFSET                             = 0x030011,
    DC_FIRST_DC_SLV_AS_REF_CLOCK                      = 0x030012,
    DC_SLAVE_CONTROLLED_BY_PDI                        = 0x030013,
    DC_ENABLE_ALL_DC_SLV                              = 0x030014,
    DC_SET_RED_PROPAGDELAY                            = 0x030015,
/*--------------------------------------------------------------------------------------------------------------------*/
/*  DCM IOCtl group                                                                                                   */
/*--------------------------------------------------------------------------------------------------------------------*/
    DCM_REGISTER_TIMESTAMP                            = 0x070001,
    DCM_UNREGISTER_TIMESTAMP                          = 0x070002,
    DCM_REGISTER_STARTSO_CALLBACK                     = 0x070003,
    DCM_GET_LOG                                       = 0x070004,
/*--------------------------------------------------------------------------------------------------------------------*/
/*  SB IOCtl group                                                                                                    */
/*--------------------------------------------------------------------------------------------------------------------*/
    SB_RESTART                                        = 0x050001,
    SB_STATUS_GET                                     = 0x050002,
    SB_SET_BUSCNF_VERIFY                              = 0x050003,
    SB_SET_BUSCNF_VERIFY_PROP                         = 0x050004,
    SB_BUSCNF_GETSLAVE_INFO                           = 0x050005,
    SB_BUSCNF_GETSLAVE_INFO_EEP                       = 0x050006,
    SB_ENABLE                                         = 0x050007,
    SB_BUSCNF_GETSLAVE_INFO_EX                        = 0x050009,
    SLV_ALIAS_ENABLE                                  = 0x05000a,
    SB_SET_BUSCNF_READ_PROP                           = 0x05000c,
    SB_SET_TOPOLOGY_CHANGED_DELAY                     = 0x05000d,
    SB_SET_ERROR_ON_CROSSED_LINES                     = 0x05000e,
    SB_SET_TOPOLOGY_CHANGE_AUTO_MODE                  = 0x05000f,
    SB_ACCEPT_TOPOLOGY_CHANGE                         = 0x050010,
    SB_NOTIFY_UNEXPECTED_BUS_SLAVES                   = 0x050011,
    SB_SET_NOTIFY_NOT_CONNECTED_PORT_A                = 0x050013,
    SB_SET_JUNCTION_REDUNDANCY_PARMS                  = 0x050015,
    SB_GET_BUS_SLAVE_PORTS_INFO                       = 0x050016,
    SB_SET_ERROR_ON_LINE_BREAK                        = 0x050017,
    SB_SET_NO_DC_SLAVES_AFTER_JUNCTION                = 0x050019,
    SB_SET_TOPOLOGY_CHANGED_DELAYS                    = 0x05001A,
/*--------------------------------------------------------------------------------------------------------------------*/
/*  HotConnect IOCtl group                                                                                            */
/*--------------------------------------------------------------------------------------------------------------------*/
    HC_SETMODE                                        = 0x060001,
    HC_GETMODE                                        = 0x060002,
    HC_CONFIGURETIMEOUTS                              = 0x060003,
    /// <summary>
    /// These three loss-simulation codes carry the 0xFF prefix shared with the entries that follow,
    /// not the 0x06 prefix of the HotConnect entries above them.
    /// </summary>
    SET_FRAME_LOSS_SIMULATION                         = 0xFF0001,
    SET_RXFRAME_LOSS_SIMULATION                       = 0xFF0002,
    SET_TXFRAME_LOSS_SIMULATION                       = 0xFF0003,
/*--------------------------------------------------------------------------------------------------------------------*/
/*  Newer 2.X and 3.X version                                                                                         */
/*--------------------------------------------------------------------------------------------------------------------*/
    GET_FAST_CONTEXT                                  = 0xFF0004,
    SET_OEM_KEY                                       = 0xFF0005,
    CHECK_OEM_KEY                                     = 0xFF0006,
}

/***************************************************************************************************/
/**
\brief  Prototype of the client notification callback routine.
*/
public delegate void AppNotification(U32 code, byte[] inData, out byte[] outData);
/// <summary>
/// Receives the id of the task whose cyclic frames were received. AppNotification just above
/// declares outData as out, so every method bound to it must assign outData, even with null, on
/// every path that returns.
/// </summary>
public delegate void CycFrameRxCallback(U32 taskId);

/// <summary>
/// Only the values 0 and 1 are defined. A value received from native code outside them still
/// converts without an exception.
/// </summary>
public enum DN_MC_T_AXIS_TYPE : uint
{
    AXIS_TYPE_VIRTUAL       = 0,    /* Virtual axis, no connected slave                              */
    AXIS_TYPE_REAL_ALL      = 1     /* Real axis, slave connected                                    */
};

/// <summary>
/// The values are implicit: NONE 0, DS402 1, SERCOS 2.
/// </summary>
public enum DN_MC_T_AXIS_PROFILE : uint
{                                  //  Profiles which are supported for the axes
    NONE,                          //  Unknown profile
    DS402,                         //  Maxon
    SERCOS,                        //  Sercos
};

/// <summary>
/// The parameter numbers are sparse (1 to 5, 10, 11, then 1000 to 1002), so they cannot be used as
/// array indexes.
/// </summary>
public enum DN_MC_T_PN : uint
{
    /* axis parameters */
    PN_COMMANDED_POSITION       = 1,
    PN_SW_LIMIT_POS             = 2,
    PN_SW_LIMIT_NEG             = 3,
    PN_ENA_LIMIT_POS            = 4,
    PN_ENA_LIMIT_NEG            = 5,
    PN_ACTUAL_VELOCITY          = 10,
    PN_COMMANDED_VELOCITY       = 11,
    PN_COMMANDED_ACCELERATION   = 1000,
    PN_COMMANDED_JERK           = 1001,
    PN_ACTUAL_POSITION          = 1002,
};

/// <summary>
/// Every id is implicit, and the blank lines and group comments do not affect numbering. ID_IDLE is
/// 0, ID_READ_DIGITAL_INPUT is 23, ID_RESET is 33 and ID_HALT_RECOVERY is 43. Inserting an entry
/// renumbers all later ids.
/// </summary>
public enum DN_MC_T_FBID : uint
{
    ID_IDLE,
    ID_POWER,
    ID_HOME,
    ID_STOP,
    ID_HALT,
    ID_MOVE_ABSOLUTE,
    ID_MOVE_RELATIVE,
    ID_MOVE_ADDITIVE,
    ID_MOVE_SUPERIMPOSED,
    ID_HALT_SUPERIMPOSED,
    ID_MOVE_VELOCITY,
    ID_MOVE_CONTINUOUS_ABSOLUTE,
    ID_MOVE_CONTINUOUS_RELATIVE,
    ID_TORQUE_CONTROL,

    ID_POSITION_PROFILE,
    ID_VELOCITY_PROFILE,
    ID_ACCELERATION_PROFILE,
    ID_SET_POSITION,
    ID_SET_OVERRIDE,
    ID_READ_PARAMETER,
    ID_READ_BOOL_PARAMETER,
    ID_WRITE_PARAMETER,
    ID_WRITE_BOOL_PARAMETER,

    /* Digital, Cam  and Latch  signals: */
    ID_READ_DIGITAL_INPUT,
    ID_READ_DIGITAL_OUTPUT,
    ID_WRITE_DIGITAL_OUTPUT,

    /* Read signals: */
    ID_READ_ACTUAL_POSITION,
    ID_READ_ACTUAL_VELOCITY,
    ID_READ_ACTUAL_TORQUE,

    /* Read groups should be avoided for performance: */
    ID_READ_STATUS,
    ID_READ_MOTION_STATE,
    ID_READ_AXIS_INFO,
    ID_READ_AXIS_ERROR,

    ID_RESET,
    ID_DIGITAL_CAM_SWITCH,
    ID_TOUCH_PROBE,
    ID_ABORT_TRIGGER,

    /* camming specific functions: */
    ID_CAMTABLE_SELECT,
    ID_CAM_IN,
    ID_CAM_OUT,

    /* gearing specific functions: */
    ID_GEAR_IN,
    ID_GEAR_OUT,

    /* SERCOS axis specific functions: */
    ID_CHECK_TARGETPOS_REACHED,
    ID_HALT_RECOVERY,

};

/// <summary>
/// The numbering starts at 1 (DIR_SHORTEST 2, DIR_NEGATIVE 3, DIR_CURRENT 4), so a zero-initialised
/// field holds an unnamed value 0.
/// </summary>
public enum DN_MC_T_DIRECTION : uint
{
    DIR_POSITIVE    = 1,
    DIR_SHORTEST,
    DIR_NEGATIVE,
    DIR_CURRENT,
};

/// <summary>
/// Only SM_ABSOLUTE is explicit. The rest follow in order, for example SM_RAMP_IN_NEG is 4.
/// </summary>
public enum DN_MC_T_START_MODE : uint
{
    SM_ABSOLUTE     = 0,
    SM_RELATIVE,
    SM_RAMP_IN,
    SM_RAMP_IN_POS,
    SM_RAMP_IN_NEG,
};

public enum DN_MC_T_EXECUTION_MODE : uint
{
    IMMEDIATELY     = 0,
    QUEUED,
};

/// <summary>
/// All six states carry explicit values from 0 to 5, so reordering the members does not change
/// them.
/// </summary>
public enum DN_MC_T_FBSTATE : uint
{
    IDLE            = 0,
    BUSY            = 1,
    ACTIVE          = 2,
    DONE            = 3,
    ERROR           = 4,
    COMMAND_ABORTED = 5,
};

public enum DN_MC_T_TRAJECT_STATE : uint
{
    Idle            = 0,
    Acc             = 1,
    Dec             = 2,
    Vel             = 3,
};

/// <summary>
/// The modes run 0 to 8, and ABORTING is 0, so a zero-initialised field means ABORTING.
/// </summary>
public enum DN_MC_T_BUFFER_MODE : uint
{
    ABORTING                = 0,
    BUFFERED                = 1,
    BLENDING_LOW            = 2,
    BLENDING_PREVIOUS       = 3,
    BLENDING_NEXT           = 4,
    BLENDING_HIGH           = 5,
    BLENDING_PREVIOUS_STOP  = 6,
    BLENDING_NEXT_STOP      = 7,
    BLENDING_HIGH_STOP      = 8,
};

/// <summary>
/// These are device-side mode numbers with gaps (no 5). They differ from DN_MC_T_OPMODE below: CSP
/// is 8 here and 1 there, so converting between the two needs a mapping, not a cast.
/// </summary>
public enum DN_MC_T_CIA402_OPMODE : uint
{
    MODE_OP_PROF_POS        = 1,    // profile position
    MODE_OP_VELOCITY        = 2,    // velocity mode
    MODE_OP_PROF_VEL        = 3,    // profile velocity
    MODE_OP_PROF_TOR        = 4,    // profile torque
    MODE_OP_HOMING          = 6,    // homing
    MODE_OP_INTER_POS       = 7,    // interpolated position
    MODE_OP_CSP             = 8,    // cyclic synchronous position
    MODE_OP_CSV             = 9,    // cyclic synchronous velocity
    MODE_OP_CST             = 10,   // cyclic synchronous torque
};

/// <summary>
/// The device states are contiguous from 0 to 7, with NOT_READY as the zero default.
/// </summary>
public enum DN_MC_T_CIA402_STATE : uint
{
    DEV_STATE_NOT_READY     = 0,
    DEV_STATE_SWITCHON_DIS  = 1,
    DEV_STATE_READY_TO_SWITCHON = 2,
    DEV_STATE_SWITCHED_ON   = 3,
    DEV_STATE_OP_ENABLED    = 4,
    DEV_STATE_QUICK_STOP    = 5,
    DEV_STATE_MALFCT_REACTION = 6,
    DEV_STATE_MALFUNCTION   = 7,
};

/// <summary>
/// Only 0, 2, 3, 4 and 7 are defined. Those numbers equal the DN_MC_T_CIA402_STATE values of the
/// same names.
/// </summary>
public enum DN_MC_T_SERCOS_STATE : uint
{
    SER_STATE_NOT_READY             = 0,
    SER_STATE_READY_TO_SWITCHON     = 2,
    SER_STATE_SWITCHED_ON           = 3,
    SER_STATE_OP_ENABLED            = 4,
    SER_STATE_MALFUNCTION           = 7,
};

public enum DN_MC_T_SERCOS_OPMODE : uint
{
    OPMODE_TORQUE                   = 1,
    OPMODE_VEL                      = 2,
    OPMODE_POS_FB1                  = 3,
    OPMODE_POS_FB2                  = 4,
    OPMODE_POS_FB1FB2               = 5,
    OPMODE_POS_FB1_LAGLESS          = 11,    /** Only implemented with firmware version VM01-24.005 and above **/
    OPMODE_POS_FB2_LAGLESS          = 12,    /** Only implemented with firmware version VM01-24.005 and above **/
    OPMODE_POS_FB1FB2_LAGLESS       = 13,    /** Only implemented with firmware version VM01-24.005 and above **/
};

/// <summary>
/// NOTSET is 0, so a zero-initialised field means no mode has been chosen.
/// </summary>
public enum DN_MC_T_OPMODE : uint
{
    NOTSET      = 0,
    CSP         = 1,
    CSV         = 2,
    CST         = 3,
    PP          = 4,
    HOMING      = 5,
};

/// <summary>
/// Idle and Error are both 0, so a state of 0 cannot be told apart by value, and ToString may print
/// either name.
/// </summary>
public enum DN_MC_T_PROFILE_STATE : uint
{
    Idle                  = 0,
    Error                 = 0,
    NewSetPoint           = 1,
    WaitForAck            = 2,
    WaitReached           = 3,
    WaitQStop             = 4,
    SwitchToHomingMode    = 5,
    StartHoming           = 6,
    WaitHomingDone        = 7,
    Halt                  = 8,
    WaitHaltDone          = 9,
};

public enum DN_MC_T_RECOVERY_MODE : uint
{
    RECOVERY_NO_ACTION      = 0,
    RECOVERY_ABORT_MOVEMENT = 1,
};

public enum DN_MC_T_CAM_INTERPOL_TYPE : uint
{
    CAM_INTERPOL_TYPE_LIN   = 1,
    CAM_INTERPOL_TYPE_CUB   = 2,
};

public enum DN_MC_T_CAM_VAR_TYPE : uint
{
    CAM_VAR_TYPE_INT        = 1,
    CAM_VAR_TYPE_REAL       = 2,
};

public enum DN_MC_T_SOURCE : uint
{
    SOURCE_SET_VALUE        = 1,
    SOURCE_ACTUAL_VALUE     = 2,
};

public enum DN_MC_T_SETVALUE_SOURCE : uint
{
    NONE        = 0,
    TRAJGEN_ECM = 1,
    TRAJGEN_EXT = 2,
    TRAJGEN_DRV = 3,
    MASTER_GEAR = 4,
    MASTER_CAMM = 5,
};

public enum DN_MC_T_SIMU_STATE : uint
{
    SIM_STATE_OP_ENABLED        = 4,
};

/// <summary>
/// The states skip 8 and 9, so a value of 8 or 9 converts without an exception but has no name.
/// </summary>
public enum DN_MC_T_PLCOPEN_STATE : uint
{
    PLCOPEN_STATE_UNKNOWN           = 0,
    PLCOPEN_STATE_STAND_STILL       = 1,
    PLCOPEN_STATE_HOMING            = 2,
    PLCOPEN_STATE_STOPPING          = 3,
    PLCOPEN_STATE_ERROR_STOP        = 4,
    PLCOPEN_STATE_DISC_MOTION       = 5,
    PLCOPEN_STATE_CONT_MOTION       = 6,
    PLCOPEN_STATE_SYNC_MOTION       = 7,

    PLCOPEN_STATE_TORQUE_CONTROL    = 10,
    PLCOPEN_STATE_DISABLED          = 11,
};

} /* EcWrapperDotNet */
