namespace EcWrapperDotNet
{
    using System;
    using System.Runtime.InteropServices;
    using EcWrapperDotNet.InternalTypes;

    // preliminary
    public enum ELinkMode : uint
    {
        /// <summary>
        /// The numeric values are passed to the native stack as they stand, so they must not be
        /// renumbered.
        /// </summary>
        UNDEFINED = 0,
        INTERRUPT = 1,
        POLLING = 2
    }

    // Physical Link Access Port
    public enum EEscPort : uint
    {
        /// <summary>
        /// Port letters map to the values 0 to 3, so a port index can be used directly as an index
        /// into per-port arrays such as adwPortSlaveIds.
        /// </summary>
        PORT_A = 0,
        PORT_B = 1,
        PORT_C = 2,
        PORT_D = 3,
        /// <summary>
        /// 0xff sits outside the 0..3 range and marks a missing port. Code that indexes arrays by
        /// port must check for it first.
        /// </summary>
        PORT_INVALID = 0xff
    }

    // Values for DN_EC_T_MASTERCONFIG.eRunMode
    // Adjusting Appication mode
    public enum EcRunMode
    {
        /// <summary>
        /// This enum has no explicit underlying type, so it is int-sized. Each value is an
        /// exclusive mode, not a flag, so values must not be combined with bitwise OR.
        /// </summary>
        None = 0,
        Master = 0x00000001, // ECMASTER        Runmode = Master
        RasServer = 0x00000002, // (ECMASTER+ECMASTER_RAS_SERVER_DLL)     Runmode = Ras-Server
        RasClient = 0x00000003, // (ECMASTER)+(ECMASTER_RAS_CLIENT_DLL)     Runmode = Ras-Client        
        MbxGateway = 0x00000004, // (ECMASTER)+(ECMASTER_MBX_GATEWAY_CLIENT_DLL)     Runmode = MBX-GW
        MbxGatewaySrv = 0x00000005, // (ECMASTER+ECMASTER_MBX_GATEWAY_SERVER_DLL)     Runmode = MBX-GW-SRV
        SimulatorSil = 0x00000006, // ECMASTER+EcSimulatorLib  RunMode = SIMULATOR_SIL
        SimulatorHil = 0x00000007, // ECMASTER+EcSimulatorLib  RunMode = SIMULATOR_HIL
        SimulatorRasServer = 0x00000008, // (ECMASTER+ECMASTER_RAS_SERVER_DLL+EcSimulatorLib)   Runmode = Ras-Server
        Monitor = 0x00000009, // ECMASTER Runmode = Monitor
        MonitorRasServer = 0x0000000A, // (ECMASTER+ECMASTER_RAS_SERVER_DLL+monitor)     Runmode = MonitorServer
        Daq = 0x0000000B, // Data Acquire mode = Daq
        DaqReader = 0x0000000C, // DAQ Reader mode = Daq
        LibAccess = 0x0000000D  // Container mode
    }

    // Values for DN_EC_T_MASTERCONFIG.eLinkMode
    // Backup, use
    // - appropriate Backup Ethercat Master Link Layer library OR 
    // - appropriate Platform Specific Link Layer implementation
    public enum ELinkType : uint
    {
        /// <summary>
        /// The value 5 is skipped. The numbers follow the native link type codes and must not be
        /// compacted.
        /// </summary>
        UNDEFINED = 0,
        WINPCAP = 1,
        SOCKRAW = 2,
        I8254X = 3,
        I8255X = 4, // not supported in this release
        RTL8139 = 6,
        RTL8169 = 7,
        CCAT = 8,
        NDIS = 9,
        Simulator = 10,
        Remote = 11,
        INTELGBE = 12,
        TAP = 13,
        BCMNETXTREME = 14,
        DPDK = 15
    }

    /// <summary>
    /// Native callback for EC_T_NOTIFYPARMS
    /// mapped to 
    /// <see cref="DN_EC_T_NOTIFICATION_PARMS"/>
    /// </summary>
    /// <returns>
    /// EC_E_NOERROR on success, error code otherwise.
    /// </returns>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    internal delegate uint NativeEcEventNotif(uint dwCode, IntPtr unmParms);

    /// <summary>
    /// The native side calls through the same cdecl signature as NativeEcEventNotif. The managed
    /// delegate must be kept referenced for as long as native code may call it, or the garbage
    /// collector can free the thunk.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    internal delegate uint NativeRapiNotif(uint dwCode, IntPtr unmParms);

    /// <summary>
    /// The native side calls this once per received cyclic frame for a task. It is registered
    /// through SDN_EC_T_CYCFRAME_RX_CBDESC.pfnCallback together with its context pointer.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    internal delegate uint NativeCycFrameRxEvent(uint dwTaskId, IntPtr pCallbackContext);

    // CoE object code
    public enum ECoEObjCode : uint
    {
        /// <summary>
        /// These values match the CoE object codes reported in SDN_EC_T_COE_OBDESC.byObjCode.
        /// </summary>
        VARIABLE = 7,
        ARRAY = 8,
        RECORD = 9
    }

    // CoE object entry access rights
    public enum ECoeObEntryAccess
    {
        /// <summary>
        /// Each state has its own bit, so a byObAccess byte can hold several rights at once, for
        /// example 0x07 means readable in PREOP, SAFEOP and OP. The enum lacks [Flags], so its
        /// ToString does not split combined values.
        /// </summary>
        R_PREOP = 0x01,
        R_SAFEOP = 0x02,
        R_OP = 0x04,
        W_PREOP = 0x08,
        W_SAFEOP = 0x10,
        W_OP = 0x20
    }

    /// <summary>
    /// These bits select which optional parts of an entry description are requested, and can be
    /// ORed together.
    /// </summary>
    [Flags]
    public enum ECoeObEntryDescInfo
    {
        /// <summary>
        /// The bits 1..0x40 fit in one byte, which matches SDN_EC_T_COE_ENTRYDESC.byValueInfo.
        /// </summary>
        OBJACCESS = 1,
        OBJCATEGORY = 2,
        PDOMAPPING = 4,
        UNITTYPE = 8,
        DEFAULTVALUE = 0x10,
        MINVALUE = 0x20,
        MAXVALUE = 0x40,
    }

    /// <summary>
    /// The values are distinct codes, not combinable flags.
    /// </summary>
    public enum EMailBoxFlags
    {
        NONE = 0,
        SDO_COMPLETE = 1
    }

    /// <summary>
    /// These bit values are protocol masks. They can be tested against wMbxSupportedProtocols and
    /// dwMbxSupportedProtocols.
    /// </summary>
    [Flags]
    public enum EMbxProtocol
    {
        /// EC_MBXPROT_AOE -> 0x0001
        AOE = 0x0001,

        /// EC_MBXPROT_EOE -> 0x0002
        EOE = 0x0002,

        /// EC_MBXPROT_COE -> 0x0004
        COE = 0x0004,

        /// EC_MBXPROT_FOE -> 0x0008
        FOE = 0x0008,

        /// EC_MBXPROT_SOE -> 0x0010
        SOE = 0x0010,

        /// <summary>
        /// VOE follows the same one-bit-per-protocol pattern as the entries above.
        /// </summary>
        VOE = 0x0020,
    }

    /// <summary>
    /// The token arrives as a raw pointer and length. The byte count must be copied out during the
    /// call, because the pointer is only given for the duration of the call.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    internal delegate uint NativeRasCheckTokenNotif(IntPtr pvCheckTokenContext, IntPtr pbyToken, UInt32 dwTokenSize);

    // unified TLS constants could be used in both client and server
    public enum EC_T_TLS_CERT_TYPE : uint
    {
        /// <summary>
        /// Unknown is the zero value, so a struct left default-initialized carries no certificate
        /// type.
        /// </summary>
        Unknown = 0x00000000,
        Filename = 0x00000001,
        Data = 0x00000002,
        /// <summary>
        /// 0xFFFFFFFF forces the native enum to a 32-bit width. This keeps the field 4 bytes wide
        /// in every struct layout.
        /// </summary>
        BCppDummy = 0xFFFFFFFF
    };

    // EC_T_TLS_PRIVKEY_TYPE enum alias to EC_T_TLS_CERT_TYPE
    public enum EC_T_TLS_PRIVKEY_TYPE : uint
    {
        /// <summary>
        /// These values equal those of EC_T_TLS_CERT_TYPE, so both enums occupy the same 4 bytes in
        /// the native structs.
        /// </summary>
        Unknown = 0x00000000,
        Filename = 0x00000001,
        Data = 0x00000002,
        BCppDummy = 0xFFFFFFFF
    };

    ///<summary> Native.callback to EC_T_STRING_HLP </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl,
    CharSet = CharSet.Ansi)]
    internal delegate void
    NativeTranslateNotif(uint code, ref SDN_EC_STRING_HLP msg, IntPtr pUserData);

    ///<summary> Native.callback to EC_T_PERF_NOTIFY </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    internal delegate void NativePerfNotif(string pszFktName, uint dwTime, IntPtr pUserData);

    ///<summary> Native.callback to EC_T_DBGMSG_FCT </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    internal delegate void NativeDbgMsgNotif(uint type, uint severity,
                                string szFormat, IntPtr pUserData);

    ///<summary> Managed master notification </summary>
    public delegate void EcNotification(DN_NotifyType type, DN_NotifyCode code, object data, string[] errMsgs);

    ///<summary> Managed RAS notification </summary>
    public delegate void RasNotification(DN_NotifyType type, DN_RasNotifyCode code, object data, string[] errMsgs);

    ///<summary> Managed performance notification </summary>
    public delegate void PerfNotification(string functionName, uint usedTime);

    ///<summary> Managed translation of a message code </summary>
    public delegate void TranslateNotification(uint code, ref string msg);

    ///<summary> Managed RAS token check </summary>
    public delegate ECError RasCheckTokenCallback(byte[] abyToken);
}

namespace EcWrapperDotNet.InternalTypes
{
    using System;
    using System.Runtime.InteropServices;

    /// <summary>
    /// Sequential layout with default packing must match the native entry byte for byte, because
    /// SDN_EC_T_CFG_SLAVE_SM_INFO embeds 16 of these.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
    internal unsafe struct SDN_EC_T_CFG_SLAVE_SM_ENTRY
    {
        /// EC_T_WORD->unsigned short
        public ushort wPhysAddr;

        /// EC_T_WORD->unsigned short
        public ushort wLength;

        /// EC_T_BYTE->unsigned char->Byte
        public byte byOpMode;

        /// EC_T_BYTE->unsigned char->Byte
        public byte byDirection;

        /// EC_T_DWORD->unsigned int
        public uint dwPdBitOffs;

        /// EC_T_DWORD->unsigned int
        public uint dwPdBitSize;

        /// EC_T_WORD->unsigned short
        public ushort wWkcStateDiagBitOffs;

        /// EC_T_WORD->unsigned short
        public ushort wMasterSyncUnit;
    }

    /// <summary>
    /// aoSmInfos always marshals as exactly 16 entries. Only the first dwSmInfoNumOf of them hold
    /// data, and the array must hold 16 elements before marshaling to native code.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
    internal unsafe struct SDN_EC_T_CFG_SLAVE_SM_INFO
    {
        // EC_T_DWORD->unsigned int
        public uint dwSlaveId;

        // EC_T_DWORD->unsigned int
        public uint dwSmInfoNumOf;

        // EC_T_CFG_SLAVE_SM_ENTRY [16]
        [MarshalAsAttribute(UnmanagedType.ByValArray, SizeConst = 16, ArraySubType = UnmanagedType.Struct)]
        public SDN_EC_T_CFG_SLAVE_SM_ENTRY[] aoSmInfos;
    }

    /// <summary>
    /// All fields are 4 bytes wide, so the layout has no padding: 15 counters plus 2 reserved words
    /// make 68 bytes.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    internal struct SDN_EC_T_BUS_DIAGNOSIS_INFO
    {
        /// <summary>
        /// The field order must match the native struct, because fields are read by position, not
        /// by name.
        /// </summary>
        public UInt32 dwCRC32ConfigCheckSum;
        public UInt32 dwNumSlavesFound;
        public UInt32 dwNumDCSlavesFound;
        public UInt32 dwNumCfgSlaves;
        public UInt32 dwNumMbxSlaves;
        public UInt32 dwTXFrames;
        public UInt32 dwRXFrames;
        public UInt32 dwLostFrames;
        public UInt32 dwCyclicFrames;
        public UInt32 dwCyclicDatagrams;
        public UInt32 dwAcyclicFrames;
        public UInt32 dwAcyclicDatagrams;
        public UInt32 dwClearCounters;
        public UInt32 dwCyclicLostFrames;
        public UInt32 dwAcyclicLostFrames;
        /// <summary>
        /// dwRes pads the struct to its native size. It must have 2 elements when marshaling to
        /// native code.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
        public UInt32[] dwRes;
    } // SDN_EC_T_BUS_DIAGNOSIS_INFO;

    // SDN_EC_T_BUS_SLAVE_INFO structure size is larger than Ethercat Task packet
    // Warning instead of doubling size of EC_T_WORD dwSlaveId to EC_T_DWORD dwSlaveId
    // createed SDN_EC_T_BUS_SLAVE_INFO to keep Ethercat Task packet same
    [StructLayout(LayoutKind.Sequential)]
    internal struct SDN_EC_T_BUS_SLAVE_INFO
    {
        #region Slave
        /// <summary>
        /// The id is 32 bits wide here. Its width sets the offset of every later field.
        /// </summary>
        public UInt32 dwSlaveId;
        /// <summary>
        /// Holds one slave id per port, indexed by EEscPort values 0..3.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
        public UInt32[] adwPortSlaveIds;

        public UInt16 wPortState;
        public UInt16 wAutoIncAddress;
        /// <summary>
        /// A Boolean without MarshalAs marshals as a 4-byte BOOL, so each of these fields takes 4
        /// bytes in native layout.
        /// </summary>
        public Boolean bDcSupport;
        public Boolean bDc64Support;

        public UInt32 dwVendorId;

        public UInt32 dwProductCode;

        public UInt32 dwRevisionNumber;

        public UInt32 dwSerialNumber;

        /// <summary>
        /// Mixed 1-, 2- and 4-byte fields rely on the default alignment padding. Reordering them or
        /// adding Pack would shift every later offset.
        /// </summary>
        public Byte byESCType;

        public Byte byESCRevision;

        public UInt16 wESCBuild;

        /// <summary>
        /// After this byte, the UInt16 that follows is aligned to an even offset.
        /// </summary>
        public Byte byPortDescriptor;

        public UInt16 wFeaturesSupported;

        public UInt16 wStationAddress;

        public UInt16 wAliasAddress;

        public UInt16 wAlStatus;

        public UInt16 wAlStatusCode;

        public UInt32 dwSystemTimeDifference;

        public UInt16 wMbxSupportedProtocols;

        public UInt16 wDlStatus;

        public UInt16 wPrevPort;

        public UInt16 wIdentifyData;

        /// <summary>
        /// This is another 4-byte BOOL, which puts the following UInt32 on a 4-byte boundary.
        /// </summary>
        public Boolean bLineCrossed;

        public UInt32 dwSlaveDelay;

        public UInt32 dwPropagDelay;

        public Boolean bIsRefClock;

        public Boolean bIsDeviceEmulation;

        public UInt16 wLineCrossedFlags;

        public UInt32 dwCyclicWkcErrorCnt;

        public UInt32 dwSlaveAbsentCnt;

        public UInt32 dwUnexpectedStateCnt;
        #endregion
    }; // SDN_EC_T_BUS_SLAVE_INFO;

    /// <summary>
    /// Each bFlag says whether the value that follows it is valid. With bFlag false, the paired
    /// value is not meaningful.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    internal unsafe struct SDN_EC_T_CFG_SLAVE_EOE_INFO
    {
        // EC_T_DWORD->unsigned int
        public uint dwSlaveId;

        // EC_T_BOOL
        public bool bMacAddr;

        // EC_T_MAC_ADDR->EC_T_BYTE[6]
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 6)]
        public byte[] abyMacAddr;

        // EC_T_BOOL
        public bool bIpAddr;

        // EC_T_IPADDR
        public SDN_EC_T_IPADDR oIpAddr;

        // EC_T_BOOL
        public bool bSubnetMask;

        // EC_T_IPADDR
        public SDN_EC_T_IPADDR oSubnetMask;

        // EC_T_BOOL
        public bool bDefaultGateway;

        // EC_T_IPADDR
        public SDN_EC_T_IPADDR oDefaultGateway;

        // EC_T_BOOL
        public bool bDnsServer;

        // EC_T_IPADDR
        public SDN_EC_T_IPADDR oDnsServer;

        // EC_T_BOOL
        public bool bDnsName;

        // EC_T_CHAR [32]
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
        public string szDnsName;
    }

    /// <summary>
    /// The four In/Out offset-and-size groups describe up to four process data images, and each
    /// array of 4 below holds one entry per group.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    internal unsafe struct SDN_EC_T_CFG_SLAVE_INFO
    {
        // EC_T_DWORD->unsigned int
        public uint dwSlaveId;

        // EC_T_CHAR [80]
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 80)]
        public string abyDeviceName;

        // EC_T_DWORD->unsigned int
        public uint dwHCGroupIdx;

        // EC_T_BOOL
        public bool bIsPresent;

        // EC_T_BOOL
        public bool bIsHCGroupPresent;

        // EC_T_DWORD->unsigned int
        public uint dwVendorId;

        // EC_T_DWORD->unsigned int
        public uint dwProductCode;

        // EC_T_DWORD->unsigned int
        public uint dwRevisionNumber;

        // EC_T_DWORD->unsigned int
        public uint dwSerialNumber;

        // EC_T_WORD->unsigned short
        public ushort wStationAddress;

        // EC_T_WORD->unsigned short
        public ushort wAutoIncAddress;

        // EC_T_DWORD->unsigned int
        public uint dwPdOffsIn;

        // EC_T_DWORD->unsigned int
        public uint dwPdSizeIn;

        // EC_T_DWORD->unsigned int
        public uint dwPdOffsOut;

        // EC_T_DWORD->unsigned int
        public uint dwPdSizeOut;

        // EC_T_DWORD->unsigned int
        public uint dwPdOffsIn2;

        // EC_T_DWORD->unsigned int
        public uint dwPdSizeIn2;

        // EC_T_DWORD->unsigned int
        public uint dwPdOffsOut2;

        // EC_T_DWORD->unsigned int
        public uint dwPdSizeOut2;

        // EC_T_DWORD->unsigned int
        public uint dwPdOffsIn3;

        // EC_T_DWORD->unsigned int
        public uint dwPdSizeIn3;

        // EC_T_DWORD->unsigned int
        public uint dwPdOffsOut3;

        // EC_T_DWORD->unsigned int
        public uint dwPdSizeOut3;

        // EC_T_DWORD->unsigned int
        public uint dwPdOffsIn4;

        // EC_T_DWORD->unsigned int
        public uint dwPdSizeIn4;

        // EC_T_DWORD->unsigned int
        public uint dwPdOffsOut4;

        // EC_T_DWORD->unsigned int
        public uint dwPdSizeOut4;

        // EC_T_DWORD->unsigned int
        public uint dwMbxSupportedProtocols;

        // EC_T_DWORD->unsigned int
        public uint dwMbxOutSize;

        // EC_T_DWORD->unsigned int
        public uint dwMbxInSize;

        // EC_T_DWORD->unsigned int
        public uint dwMbxOutSize2;

        // EC_T_DWORD->unsigned int
        public uint dwMbxInSize2;

        // EC_T_BOOL
        public bool bDcSupport;

        // EC_T_WORD->unsigned short
        public ushort wNumProcessVarsInp;

        // EC_T_WORD->unsigned short
        public ushort wNumProcessVarsOutp;

        // EC_T_WORD->unsigned short
        public ushort wPrevStationAddress;

        // EC_T_WORD->unsigned short
        public ushort wPrevPort;

        // EC_T_WORD->unsigned short
        public ushort wIdentifyAdo;

        // EC_T_WORD->unsigned short
        public ushort wIdentifyData;

        // EC_T_BYTE->unsigned char->Byte
        public byte byPortDescriptor;

        // EC_T_WORD [4]
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4, ArraySubType = UnmanagedType.U2)]
        public ushort[] wWkcStateDiagOffsIn;

        // EC_T_WORD [4]
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4, ArraySubType = UnmanagedType.U2)]
        public ushort[] wWkcStateDiagOffsOut;

        // EC_T_WORD [4]
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4, ArraySubType = UnmanagedType.U2)]
        public ushort[] awMasterSyncUnitIn;

        // EC_T_WORD [4]
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4, ArraySubType = UnmanagedType.U2)]
        public ushort[] awMasterSyncUnitOut;

        // EC_T_BOOL
        public bool bDisabled;

        // EC_T_BOOL
        public bool bDisconnected;

        // EC_T_BOOL
        public bool bExtended;

        // EC_T_BOOL
        public bool bDcReferenceClock;

        // EC_T_BOOL
        public bool bDcPotentialRefClock;

        // EC_T_DWORD->unsigned int
        public uint dwDcCycleTime0;

        // EC_T_DWORD->unsigned int
        public uint dwDcCycleTime1;

        // EC_T_INT->int
        public int nDcShiftTime;
    }

    /// <summary>
    /// Offsets and sizes are counted in bits and are 16 bits wide, so a copy can span at most 65535
    /// bits. Example: wSrcBitOffs 16 and wBitSize 8 copy the third byte of the source.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
    internal unsafe struct SDN_EC_T_CYC_COPY_INFO
    {
        // EC_T_WORD->unsigned short
        public ushort wSrcBitOffs;

        // EC_T_WORD->unsigned short
        public ushort wDstBitOffs;

        // EC_T_WORD->unsigned short
        public ushort wBitSize;

        // EC_T_WORD->unsigned short
        public ushort wTaskId;

        // EC_T_WORD->unsigned short
        public ushort wFlags;

        // EC_T_WORD->unsigned short
        public ushort wRes;

        // EC_T_DWORD->unsigned int
        public uint dwRes;
    }

    /// <summary>
    /// pfnCallback holds a function pointer for a NativeCycFrameRxEvent delegate. That delegate
    /// must stay alive while the pointer is registered.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    internal unsafe struct SDN_EC_T_CYCFRAME_RX_CBDESC
    {
        /// <summary>
        /// This value is handed back unchanged as pCallbackContext on each call.
        /// </summary>
        public IntPtr pCallbackContext;
        public IntPtr pfnCallback;
    }

    /// <summary>
    /// pbyCnfData points to dwCnfDataLen bytes. The memory is only described by these fields, not
    /// copied.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
    internal unsafe struct SDN_EC_T_CONFIG_LOAD_NTFY_DESC
    {
        /// EC_T_DWORD->unsigned int
        public uint dwCnfType;

        /// EC_T_BYTE*
        public IntPtr pbyCnfData;

        /// EC_T_DWORD->unsigned int
        public uint dwCnfDataLen;
    }

    /* Data Acquisition, DAQ 
     * Note: Items of DAQ are not separated as Variables since header include multiple variables
     * */
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
    internal unsafe struct SDN_EC_T_DAQ_INIT_PARMS
    {
        /// EC_T_DWORD->unsigned int
        public uint dwLogLevel;

        /// EC_T_LOG_CALLBACK_EX->EC_T_VOID (EC_FNCALL*)(EC_T_DWORD,EC_T_LOG_CONTEXT*,...)
        public IntPtr pfLogMsgCallBack;

        /// EC_T_LOG_CONTEXT*
        public IntPtr pLogMsgContext;

        /// EC_T_DWORD->unsigned int
        public uint dwMasterInstanceId;

        /// EC_T_CHAR[64]
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)]
        public string szWriter;

        /// EC_T_CHAR[128]
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 128)]
        public string szName;

        /// EC_T_CHAR[256]
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 256)]
        public string szFile;

        /// EC_T_DWORD->unsigned int
        public uint dwSampleRate;

        /// EC_T_DWORD->unsigned int
        public uint dwBusCycleTimeUsec;

        /// EC_T_BOOL
        public bool bRealTimeStamp;

        /// EC_T_BOOL
        public bool bCycleCounter;

        /// EC_T_BOOL
        public bool bElapsedTimeMsec;

        /// EC_T_BOOL
        public bool bElapsedTimeUsec;

        /// EC_T_DWORD->unsigned int
        public uint dwLimitsMaxFileSize;

        /// EC_T_DWORD->unsigned int
        public uint dwLimitsMaxDuration;

        /// EC_T_DWORD->unsigned int
        public uint dwLimitsMaxFiles;

        /// EC_T_DWORD->unsigned int
        public uint dwThreadMaxPendingDataSets;

        /// EC_T_DWORD->unsigned int
        public uint dwThreadCpuSet;

        /// EC_T_DWORD->unsigned int
        public uint dwThreadPrio;

        /// EC_T_DWORD->unsigned int
        public uint dwThreadStackSize;

        /// EC_T_DWORD->unsigned int
        public uint dwOversamplingMaxRate;

        /// EC_T_DWORD->unsigned int
        public uint dwMemoryCycleCount;
    }

    /// <summary>
    /// Example: with dwCycleCount 100 and dwDataEntrySize 64, a buffer of 6400 bytes covers every
    /// cycle.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
    internal unsafe struct SDN_EC_T_DAQ_MEMORY_INFO
    {
        /// EC_T_DWORD->unsigned int
        public uint dwCycleCount;

        /// EC_T_DWORD->unsigned int
        public uint dwVariablesCount;

        /// EC_T_DWORD->unsigned int
        public uint dwDataEntrySize;
    }

    /// <summary>
    /// nBitOffs and nBitSize are counted in bits within one data entry.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
    internal unsafe struct SDN_EC_T_DAQ_MEMORY_VARIABLE
    {

        /// EC_T_CHAR[128]
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 128)]
        public string szName;

        /// EC_T_WORD->unsigned short
        public ushort wDataType;

        /// EC_T_INT->int
        public int nBitOffs;

        /// EC_T_INT->int
        public int nBitSize;
    }

    /// <summary>
    /// qwCycles is 8 bytes wide, so default alignment inserts padding after the 4-byte bStarted.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
    internal unsafe struct SDN_EC_T_DAQ_REC_STATISTIC
    {

        /// EC_T_BOOL
        public bool bStarted;

        /// EC_T_UINT64->__int64->long
        public ulong qwCycles;

        /// EC_T_DWORD->unsigned int
        public uint dwTriggers;
    }

    /// <summary>
    /// These counts give how many SDN_EC_T_DAQ_READER_GROUP and SDN_EC_T_DAQ_READER_VARIABLE
    /// entries can be read.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
    internal unsafe struct SDN_EC_T_DAQ_READER_INFO
    {

        /// EC_T_DWORD->unsigned int
        public uint dwGroupCount;

        /// EC_T_DWORD->unsigned int
        public uint dwVariablesCount;

        /// EC_T_DWORD->unsigned int
        public uint dwRecordDataCount;

        /// EC_T_DWORD->unsigned int
        public uint dwRecordDataSize;
    }

    /// <summary>
    /// The string fields are fixed native buffers. Longer text is cut to fit the size minus its
    /// terminator.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
    internal unsafe struct SDN_EC_T_DAQ_READER_PARMS
    {

        /// EC_T_DWORD->unsigned int
        public uint dwLogLevel;

        /// EC_T_LOG_CALLBACK_EX->EC_T_VOID (EC_FNCALL*)(EC_T_DWORD,EC_T_LOG_CONTEXT*,...)
        public IntPtr pfLogMsgCallBack;

        /// EC_T_LOG_CONTEXT*
        public IntPtr pLogMsgContext;

        /// EC_T_CHAR[256]
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 256)]
        public string szFile;

        /// EC_T_CHAR[64]
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)]
        public string szFormat;
    }

    /// <summary>
    /// nGroupIndex selects an entry among the dwGroupCount groups.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
    internal unsafe struct SDN_EC_T_DAQ_READER_VARIABLE
    {

        /// EC_T_CHAR[128]
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 128)]
        public string szName;

        /// EC_T_WORD->unsigned short
        public ushort wDataType;

        /// EC_T_INT->int
        public int nBitOffs;

        /// EC_T_INT->int
        public int nBitSize;

        /// EC_T_INT->int
        public int nGroupIndex;
    }

    /// <summary>
    /// The name buffer is 128 bytes, the same as in the variable structs.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
    internal unsafe struct SDN_EC_T_DAQ_READER_GROUP
    {

        /// EC_T_CHAR[128]
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 128)]
        public string szName;
    }

    /// <summary>
    /// byValueInfo holds ECoeObEntryDescInfo bits, and byObAccess holds ECoeObEntryAccess bits.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
    internal unsafe struct SDN_EC_T_COE_ENTRYDESC
    {

        /// EC_T_WORD->unsigned short
        public ushort wObIndex;

        /// EC_T_BYTE->unsigned char->Byte
        public byte byObSubIndex;

        /// EC_T_BYTE->unsigned char->Byte
        public byte byValueInfo;

        /// EC_T_WORD->unsigned short
        public ushort wDataType;

        /// EC_T_WORD->unsigned short
        public ushort wBitLen;

        /// EC_T_BYTE->unsigned char->Byte
        public byte byObAccess;

        /// EC_T_BOOL
        public bool bRxPdoMapping;

        /// EC_T_BOOL
        public bool bTxPdoMapping;

        /// EC_T_BOOL
        public bool bObCanBeUsedForBackup;

        /// EC_T_BOOL
        public bool bObCanBeUsedForSettings;

        /// EC_T_WORD->unsigned short
        public ushort dwUnitType;

        /// EC_T_CHAR[EC_MAXNAME+1]
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 255)]
        public string szObName;
    }

    /// <summary>
    /// This struct has no fields, so it is never exchanged with native code.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    internal unsafe struct SDN_ECMASTERRAS_T_CLNTCONEX_DESC_PLACEHOLDER_UNUSED
    {
    }

    /// <summary>
    /// Each pointer is paired with a size field that gives its byte count. The type fields say
    /// whether the pointed-to data is a file name or raw data.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public unsafe struct SDN_ECMASTERRAS_T_CLNTCONEX_DESC
    {
        // pbyToken -> EC_T_BYTE* pbyToken
        public IntPtr pbyToken;
        // dwTokenSize -> EC_T_DWORD dwTokenSize
        public UInt32 dwTokenSize;

        // pbyTlsCert -> EC_T_BYTE* pbyTlsCert
        public IntPtr pbyTlsCert;
        // dwTlsCertSize -> EC_T_DWORD dwTlsCertSize
        public UInt32 dwTlsCertSize;
        // eTlsCertType -> EC_T_TLS_CERT_TYPE eTlsCertType
        public EC_T_TLS_CERT_TYPE eTlsCertType;
        // bRootCert -> EC_T_BOOL bIsRootCert
        public bool bIsRootCert;

        // pbyPrivKey -> EC_T_BYTE* pbyTlsPrivKey
        public IntPtr pbyTlsPrivKey;
        // dwTlsPrivKeySize -> EC_T_DWORD dwTlsPrivKeySize
        public UInt32 dwTlsPrivKeySize;
        // eTlsPrivKeyType -> EC_T_TLS_PRIVKEY_TYPE eTlsPrivKeyType
        // EC_T_TLS_PRIVKEY_TYPE enum alias to EC_T_TLS_CERT_TYPE
        public EC_T_TLS_PRIVKEY_TYPE eTlsPrivKeyType;
    }

    /// <summary>
    /// This struct embeds the connection descriptor by value, so any change in that descriptor
    /// shifts this whole layout.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    internal unsafe struct SDN_ECMASTERRAS_T_CLNTCONDESC
    {
        // oAddr->EC_T_BYTE[4]
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
        public Byte[] oAddr;
        // wPort->EC_T_WORD
        public UInt16 wPort;
        // dwWatchDog->EC_T_DWORD
        public UInt32 dwWatchDog;
        // dwCycleTime->EC_T_DWORD
        public UInt32 dwCycleTime;
        // dwWDTOLimit->EC_T_DWORD;
        public UInt32 dwWDTOLimit;
        // oCpuAffinityMask->EC_T_CPUSET
        public UInt64 cpuAffinityMask;
        // dwRecvPrio->EC_T_DWORD
        public UInt32 dwRecvPrio;
        // dwPktAdminSize->EC_T_DWORD
        public UInt32 dwPktAdminSize;
        // pvConHandle->EC_T_PVOID
        public IntPtr pvConHandle;
        // dwInstanceID->EC_T_DWORD
        public UInt32 dwInstanceID;
        // qwOemKey->EC_T_UINT64
        public UInt64 qwOemKey;
        // dwLogLevel->EC_T_DWORD
        public UInt32 dwLogLevel;
        // pfLogMsgCallBack->EC_T_LOG_CALLBACK_EX
        public IntPtr pfLogMsgCallBack;
        // pLogMsgContext->EC_T_LOG_CONTEXT
        public IntPtr pLogMsgContext;
        // ConExDesc->EC_T_CLNTCONEX_DESC
        public SDN_ECMASTERRAS_T_CLNTCONEX_DESC ConExDesc;
    }

    // RAS parameters
    [StructLayout(LayoutKind.Sequential)]
    internal unsafe struct SDN_ECMASTERRAS_T_CLNTPARMS
    {
        /// <summary>
        /// The UInt64 holds one bit per CPU, which limits affinity to CPUs 0..63.
        /// </summary>
        public UInt64 cpuAffinityMask;
        // CPU index (0..63) to which this thread is bound.
        // <0  -> thread not bound, delivered to any processors (OS decided)
        // >0 -> thread bound to processor defined by bit_pos(oCpuAffinityMask)

        //RecvThread
        public UInt32 dwAdmPrio;
        /// <summary>
        /// This is followed by the notification context and pointer, which are read as a pair.
        /// </summary>
        public UInt32 dwAdmStackSize;

        //EC_T_RAS_NOTIFY
        public IntPtr pvNotifCtxt;
        /// <summary>
        /// pfNotification must point to a delegate that is kept alive as long as the client runs.
        /// </summary>
        public IntPtr pfNotification;

        //Communication Thread
        public UInt32 dwCommThreadStackSize;

        /// <summary>
        /// The log callback and its context travel together and must both be set or both be left
        /// zero.
        /// </summary>
        public UInt32 dwLogLevel;
        public IntPtr pfLogMsgCallBack;
        public IntPtr pLogMsgContext;
    } // SDN_ECMASTERRAS_T_CLNTPARMS

    //slave connection state. Returned in the EC_T_NOTIFYPARMS of EC_NOTIFY_BAD_CONN
    // SDN_EC_T_BAD_CONNECTION_NTFY_DESC is copy of EC_T_BAD_CONNECTION_NTFY_DESC (Appdefs.h)
    // EC_T_SLAVE_PROP is copy of EC_T_SLAVE_PROP (ecatcmd.h).
    // Change of Ethercat.dll task response required to add appropriate alignment
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
    internal unsafe struct SDN_EC_T_BAD_CONNECTION_NTFY_DESC
    {
        /// EC_T_SLAVE_PROP->EC_T_SLAVE_PROP
        public SDN_EC_T_SLAVE_PROP SlavePropParent;

        /// EC_T_WORD->unsigned short
        public ushort wPortAtParent;

        /// EC_T_SLAVE_PROP->EC_T_SLAVE_PROP
        public SDN_EC_T_SLAVE_PROP SlavePropChild;

        /// EC_T_WORD->unsigned short
        public ushort wPortAtChild;
    }

    //slave connection state. Returned in the EC_T_NOTIFYPARMS of EC_NOTIFY_FRAMELOSS_AFTER_SLAVE
    // SDN_EC_T_FRAMELOSS_AFTER_SLAVE_NTFY_DESC is copy of EC_T_FRAMELOSS_AFTER_SLAVE_NTFY_DESC (Appdefs.h)
    // EC_T_SLAVE_PROP is copy of EC_T_SLAVE_PROP (ecatcmd.h).
    // Change of Ethercat.dll task response required to add appropriate alignment
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
    internal unsafe struct SDN_EC_T_FRAMELOSS_AFTER_SLAVE_NTFY_DESC
    {
        /// EC_T_SLAVE_PROP->EC_T_SLAVE_PROP
        public SDN_EC_T_SLAVE_PROP SlaveProp;

        /// EC_T_WORD->unsigned short
        public ushort wPort;
    }

    //slave connection state. Returned in the EC_T_NOTIFYPARMS of EC_NOTIFY_COMMUNICATION_TIMEOUT
    // SDN_EC_T_COMMUNICATION_TIMEOUT_NTFY_DESC is copy of EC_T_COMMUNICATION_TIMEOUT_NTFY_DESC (Appdefs.h)
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
    internal unsafe struct SDN_EC_T_COMMUNICATION_TIMEOUT_NTFY_DESC
    {
        /// EC_T_BOOL
        public bool bMainTapPortIn;

        /// EC_T_BOOL
        public bool bMainTapPortOut;
    }

    /// <summary>
    /// The sizes 2 + 1 + 5 bytes make up the standard 8-byte CoE emergency payload, and the station
    /// address follows after it.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
    internal unsafe struct SDN_EC_T_COE_EMERGENCY
    {
        /// EC_T_WORD->unsigned short
        public ushort wErrorCode;

        /// EC_T_BYTE->unsigned char->Byte
        public byte byErrorRegister;

        /// EC_T_BYTE[5]
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 5,
            ArraySubType = UnmanagedType.U1)]
        public byte[] abyData;

        /// EC_T_WORD->unsigned short
        public ushort wStationAddress;
    }

    /// <summary>
    /// Pack = 1 removes the padding after wSubIndex0, giving a 18-byte layout that matches the byte
    /// image of object 0x1018.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi, Pack = 1)]
    internal unsafe struct SDN_EC_T_COE_OBJ1018
    {
        /// EC_T_WORD->unsigned short
        public ushort wSubIndex0;

        /// EC_T_DWORD->unsigned int
        public uint dwVendorID;

        /// EC_T_DWORD->unsigned int
        public uint dwProductcode;

        /// EC_T_DWORD->unsigned int
        public uint dwRevision;

        /// EC_T_DWORD->unsigned int
        public uint dwSerialnumber;
    }

    /// <summary>
    /// The whole struct is a single 32-bit word.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
    internal unsafe struct SDN_EC_T_COE_OBJ2001
    {
        /// EC_T_DWORD->unsigned int
        public uint dwMasterStateSummary;
    }

    /// <summary>
    /// The name buffer is 255 bytes including its terminator, so names can be at most 254
    /// characters.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
    internal unsafe struct SDN_EC_T_COE_OBDESC
    {
        /// EC_T_WORD->unsigned short
        public ushort wObIndex;

        /// EC_T_WORD->unsigned short
        public ushort wDataType;

        /// EC_T_BYTE->unsigned char->Byte
        public byte byObjCode;

        /// EC_T_BYTE->unsigned char->Byte
        public byte byObjCategory;

        /// EC_T_BYTE->unsigned char->Byte
        public byte byMaxNumSubIndex;

        /// EC_T_CHAR[EC_MAXNAME+1]
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 255)]
        public string pchObName;
    }

    /// <summary>
    /// The control error values are signed nanoseconds, so negative values are valid.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    internal unsafe struct SDN_EC_T_DCM_SYNC_NTFY_DESC
    {
        // bIsInSync -> EC_T_DCM_SYNC_STATE
        public UInt32 IsInSync;
        // nCtlErrorNsecCur -> EC_T_INT
        public Int32 nCtlErrorNsecCur;
        // nCtlErrorNsecAvg -> EC_T_INT
        public Int32 nCtlErrorNsecAvg;
        // nCtlErrorNsecMax -> EC_T_INT
        public Int32 nCtlErrorNsecMax;
    }

    /// <summary>
    /// The Int64 field gets 8-byte alignment, which adds padding before it. Its offset depends on
    /// the fields before it.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    internal unsafe struct SDN_EC_T_DCX_SYNC_NTFY_DESC
    {
        // bIsInSync -> EC_T_DCM_SYNC_STATE
        public UInt32 IsInSync;
        // nCtlErrorNsecCur -> EC_T_INT
        public Int32 nCtlErrorNsecCur;
        // nCtlErrorNsecAvg -> EC_T_INT
        public Int32 nCtlErrorNsecAvg;
        // nCtlErrorNsecMax -> EC_T_INT
        public Int32 nCtlErrorNsecMax;

        // nTimeStampDiff -> EC_T_INT64
        public Int64 nTimeStampDiff;

        // dwErrorCode -> EC_T_DWORD
        public UInt32 dwErrorCode;
    }

    /// <summary>
    /// All mode sub-structs are always present. eMode selects which one the native side reads.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    internal unsafe struct SDN_EC_T_DCM_CONFIG
    {
        /// <summary>
        /// This is an enum with int width, so it takes 4 bytes.
        /// </summary>
        public DN_EC_T_DCM_MODE eMode;
        /// <summary>
        /// Each sub-struct is embedded by value, so a change in its size shifts every member after
        /// it.
        /// </summary>
        public SDN_EC_T_DCM_CONFIG_BUSSHIFT BusShift;
        public SDN_EC_T_DCM_CONFIG_MASTERSHIFT MasterShift;
        public SDN_EC_T_DCM_CONFIG_LINKLAYERREFCLOCK LinkLayerRefClock;
        public SDN_EC_T_DCM_CONFIG_MASTERREFCLOCK MasterRefClock;
        public SDN_EC_T_DCM_CONFIG_DCX Dcx;
    };

    /// <summary>
    /// The context pointer at the end takes 8 bytes on 64-bit and 4 on 32-bit, so the struct size
    /// depends on the process bitness.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    internal unsafe struct SDN_EC_T_DCM_CONFIG_BUSSHIFT
    {
        /// <summary>
        /// The Int32 fields are signed, so negative set values are valid.
        /// </summary>
        public Int32 nCtlSetVal;
        public Int32 nCtlGain;
        public Int32 nCtlDriftErrorGain;
        public Int32 nMaxValidVal;
        /// <summary>
        /// Boolean fields marshal as 4-byte BOOL.
        /// </summary>
        public Boolean bLogEnabled;
        public UInt32 dwInSyncLimit;
        public UInt32 dwInSyncSettleTime;
        public Boolean bCtlOff;
        public Boolean bUseDcLoopCtlStdValues;
        public UInt32 dwInSyncStartDelayCycle;
        /// <summary>
        /// This is passed through as an opaque context.
        /// </summary>
        public IntPtr pGetTimeElapsedSinceCycleStartContext;
    }

    /// <summary>
    /// MasterShift comes first and is embedded whole, so the DCX fields start after its full size.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    internal unsafe struct SDN_EC_T_DCM_CONFIG_DCX
    {
        /// <summary>
        /// This is the same layout as SDN_EC_T_DCM_CONFIG_MASTERSHIFT.
        /// </summary>
        public SDN_EC_T_DCM_CONFIG_MASTERSHIFT MasterShift;
        public Int32 nCtlSetVal;
        public Int32 nCtlGain;
        public Int32 nCtlDriftErrorGain;
        public Int32 nMaxValidVal;
        public Boolean bLogEnabled;
        public UInt32 dwInSyncLimit;
        public UInt32 dwInSyncSettleTime;
        public Boolean bCtlOff;
        /// <summary>
        /// The 2-byte address is followed by padding up to the next UInt32.
        /// </summary>
        public UInt16 wExtClockFixedAddr;
        public UInt32 dwExtClockTimeout;
        public UInt32 dwInSyncStartDelayCycle;
        public UInt32 dwMaxErrCompensableOnExtClockReconnect;
    }

    /// <summary>
    /// The start-time descriptor is embedded last and holds only a context pointer.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    internal unsafe struct SDN_EC_T_DCM_CONFIG_LINKLAYERREFCLOCK
    {
        /// <summary>
        /// The same pattern as the other modes, but with no gain fields.
        /// </summary>
        public Int32 nCtlSetVal;
        public Boolean bLogEnabled;
        public UInt32 dwInSyncLimit;
        public UInt32 dwInSyncSettleTime;
        public SDN_EC_T_DC_STARTTIME_CB_DESC DcStartTimeCallbackDesc;
    }

    /// <summary>
    /// pGetHostTimeContext is opaque and passed through unchanged.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    internal unsafe struct SDN_EC_T_DCM_CONFIG_MASTERREFCLOCK
    {
        /// <summary>
        /// This is the set value for the master reference clock mode.
        /// </summary>
        public Int32 nCtlSetVal;
        public Boolean bLogEnabled;
        public UInt32 dwInSyncLimit;
        public UInt32 dwInSyncSettleTime;
        public IntPtr pGetHostTimeContext;
    }

    /// <summary>
    /// This type is also embedded in SDN_EC_T_DCM_CONFIG_DCX, so a change here alters both structs.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    internal unsafe struct SDN_EC_T_DCM_CONFIG_MASTERSHIFT
    {
        /// <summary>
        /// The control values are signed 32-bit numbers.
        /// </summary>
        public Int32 nCtlSetVal;
        public Int32 nCtlGain;
        public Int32 nCtlDriftErrorGain;
        public Int32 nMaxValidVal;
        public Boolean bLogEnabled;
        public UInt32 dwInSyncLimit;
        public UInt32 dwInSyncSettleTime;
        public Boolean bCtlOff;
        public UInt32 dwInSyncStartDelayCycle;
        public IntPtr pGetTimeElapsedSinceCycleStartContext;
        public IntPtr pAdjustCycleTimeContext;
    }

    /// <summary>
    /// All fields are 4 bytes wide, so there is no padding.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
    internal unsafe struct SDN_EC_T_DC_CONFIGURE
    {
        // dwClntId->EC_T_DWORD
        public UInt32 dwClntId;
        // dwTimeout->EC_T_DWORD
        public UInt32 dwTimeout;
        // dwDevLimit->EC_T_DWORD
        public UInt32 dwDevLimit;
        // dwSettleTime->EC_T_DWORD
        public UInt32 dwSettleTime;

        /// <summary>
        /// These configure burst and bulk behaviour.
        /// </summary>
        public UInt32 dwTotalBurstLength;
        public UInt32 dwBurstBulk;
        public Boolean bBulkInLinkLayer;
        public Boolean bAcycDistributionDisabled;

        /// <summary>
        /// The start-time grid is given as a 32-bit value.
        /// </summary>
        public UInt32 dwDcStartTimeGrid;
        public Boolean bDcInitBeforeSlaveStateChange;
    }

    /// <summary>
    /// The wrapper holds only a context pointer here.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    internal unsafe struct SDN_EC_T_DC_STARTTIME_CB_DESC
    {
        /// <summary>
        /// This is an opaque context that is handed back to the caller.
        /// </summary>
        public IntPtr pvContext;
    }

    /// <summary>
    /// IsNegative gives the sign of dwDeviation, which is stored unsigned.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
    internal unsafe struct SDN_EC_T_DC_SYNC_NTFY_DESC
    {
        /// <summary>
        /// These are 32-bit values used as flags.
        /// </summary>
        public UInt32 IsInSync;
        public UInt32 IsNegative;
        public UInt32 dwDeviation;

        /// <summary>
        /// The slave properties are embedded by value at the end.
        /// </summary>
        public SDN_EC_T_SLAVE_PROP SlaveProp;
    }

    /// <summary>
    /// The order of the fields is slave, parent, then the port at the parent.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
    internal unsafe struct SDN_EC_T_EEPROM_ACCESS_DENIED_DESC
    {
        /// EC_T_SLAVE_PROP->EC_T_SLAVE_PROP
        public SDN_EC_T_SLAVE_PROP SlaveProp;

        /// EC_T_SLAVE_PROP->EC_T_SLAVE_PROP
        public SDN_EC_T_SLAVE_PROP SlavePropParent;

        /// EC_T_WORD->unsigned short
        public ushort wPortAtParent;
    }

    // SDN_EC_T_EEPROM_CHECKSUM_ERROR_DESC is copy of EC_T_EEPROM_CHECKSUM_ERROR_DESC (Appdefs.h)
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
    internal unsafe struct SDN_EC_T_EEPROM_CHECKSUM_ERROR_DESC
    {
        /// <summary>
        /// This is the only field, so the struct is the slave properties alone.
        /// </summary>
        public SDN_EC_T_SLAVE_PROP SlaveProp;
    }

    /// <summary>
    /// The bytes that follow the enum pack two per UInt16 slot before dwTaskId.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
    internal unsafe struct SDN_EC_T_FRAME_RSPERR_DESC
    {
        /// EC_T_BOOL
        public bool bIsCyclicFrame;

        /// EC_T_FRAMERSPERRTYPE
        public DN_EC_T_FRAME_RSPERR_TYPE EErrorType;

        /// EC_T_BYTE->unsigned char->Byte
        public byte byEcCmdHeaderIdxSet;

        /// EC_T_BYTE->unsigned char->Byte
        public byte byEcCmdHeaderIdxAct;

        /// EC_T_WORD->unsigned short
        public ushort wCycFrameNum;

        /// EC_T_DWORD->unsigned int
        public uint dwTaskId;
    }

    /// <summary>
    /// adwGroupMask always marshals as 100 entries. Only the first dwGroupCount entries are
    /// meaningful.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    internal unsafe struct SDN_EC_T_HC_DETECTALLGROUP_NTFY_DESC
    {

        /// EC_T_DWORD->unsigned int
        public uint dwResultCode;

        /// EC_T_DWORD->unsigned int
        public uint dwGroupCount;

        /// EC_T_DWORD->unsigned int
        public uint dwGroupsPresent;

        /// EC_T_DWORD->unsigned int
        public uint dwGroupMask;

        // adwGroupMask -> unsigned int [EC_HCGROUP_MAXGROUPNUM]
        [MarshalAs(
            UnmanagedType.ByValArray,
            SizeConst = 100,
            ArraySubType = UnmanagedType.U4)]
        public uint[] adwGroupMask;
    };

    // structure SDN_EC_T_AOE_NETID
    // Note: Content is also located in AdsDef.h.
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
    internal unsafe struct SDN_EC_T_AOE_NETID
    {

        /// EC_T_BYTE[6]
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 6,
        ArraySubType = UnmanagedType.U1)]
        public byte[] aby;
    }

    // structure SDN_EC_T_ADS_ADAPTER_START_PARMS
    // Note: Needed for wrapper only
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
    internal unsafe struct SDN_EC_T_ADS_ADAPTER_START_PARMS
    {
        /// EC_T_DWORD->unsigned int
        public uint dwSignature;

        /// EC_T_DWORD->unsigned int
        public uint dwSize;

        /// EC_T_CPUSET->EC_T_UINT64->__int64->long
        public ulong cpuAffinityMask;

        /// EC_T_DWORD->unsigned int
        public uint dwThreadPriority;

        /// EC_T_AOE_NETID->EC_T_AOE_NETID
        public SDN_EC_T_AOE_NETID targetNetID;

        /// EC_T_WORD->unsigned short
        public ushort targetPort;
    }

    // structure SDN_EC_T_AOE_CMD_RESPONSE
    // Note: Needed for wrapper only
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
    internal unsafe struct SDN_EC_T_AOE_CMD_RESPONSE
    {

        /// EC_T_DWORD->unsigned int
        public uint dwErrorCode;

        /// EC_T_DWORD->unsigned int
        public uint dwCmdResult;

        /// EC_T_DWORD->unsigned int
        public uint dwRsvd;
    }

    // non.error.memory.notification - description
    // Note: SDN_ECMASTERRAS_T_NONOTIFYMEMORYDESC is copy of EC_T_NONOTIFYMEMORYDESC (Appdefs.h).
    // Change of Ethercat.dll task response required to add appropriate alignment
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
    internal unsafe struct SDN_ECMASTERRAS_T_NONOTIFYMEMORYDESC
    {
        /// EC_T_DWORD->unsigned int
        public uint dwCookie;
        /// EC_T_DWORD->unsigned int
        public uint dwCode;
    }

    /// <summary>
    /// dwCookie ties this reply to the registration request it answers.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
    internal unsafe struct SDN_ECMASTERRAS_T_REGNOTIFYDESC
    {
        /// EC_T_DWORD->unsigned int
        public uint dwCookie;

        /// EC_T_DWORD->unsigned int
        public uint dwResult;

        /// EC_T_DWORD->unsigned int
        public uint dwInstanceId;

        /// EC_T_DWORD->unsigned int
        public uint dwClientId;
    }

    // RAS server parameters 
    [StructLayout(LayoutKind.Sequential)]
    internal unsafe struct SDN_ECMASTERRAS_T_SRVPARMS
    {
        /// <summary>
        /// The IPv4 address is 4 bytes in network order. The array must hold exactly 4 elements
        /// when marshaling.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
        public Byte[] oAddr;
        // EC_T_BYTE[EC_IPADDR_LEN] => 4x Byte
        public UInt16 wPort;
        /// <summary>
        /// This limits the number of connections at the same time.
        /// </summary>
        public UInt16 wMaxClientCnt;

        // Cycle time to be used by the DC mode. If zero use default constant (1ms).
        // This cycle is used to trigger the RAS notifications from master to clients.
        public UInt32 dwCycleTime;

        // Communication timeout for any connection in msec between 10 and 65535.
        // A client is disconnected if its corresponding connection exceeds this timeout.
        public UInt32 dwCommunicationTimeout;

        // Configuration of the Acceptor thread.
        public UInt64 oAcceptorThreadCpuAffinityMask;
        /// <summary>
        /// The prio and stack size both apply to the acceptor thread.
        /// </summary>
        public UInt32 dwAcceptorThreadPrio;
        public UInt32 dwAcceptorThreadStackSize;

        // Configuration of each client worker thread.
        public UInt64 oClientWorkerThreadCpuAffinityMask;
        /// <summary>
        /// These apply to every client worker thread.
        /// </summary>
        public UInt32 dwClientWorkerThreadPrio;
        public UInt32 dwClientWorkerThreadStackSize;

        // Maximum number of queued notifications for each connection. When the limit is reached a full
        // request with cyclic process data is queued and all older notifications are ignored.
        public UInt32 dwMaxQueuedNotificationCnt;

        // Maximum number of mailbox transfers in parallel. 
        public UInt32 dwMaxParallelMbxTferCnt;

        // Callback to be used when an error happened when using the RAS server.
        public IntPtr pfnRasNotify;
        /// <summary>
        /// This context is passed back to pfnRasNotify.
        /// </summary>
        public IntPtr pvRasNotifyCtxt;

        /// <summary>
        /// This is the interval for cyclic error reporting.
        /// </summary>
        public UInt32 dwCycErrInterval;

        // Log
        public UInt32 dwLogLevel;
        /// <summary>
        /// The log callback and its context form a pair.
        /// </summary>
        public IntPtr pfLogMsgCallBack;
        public IntPtr pLogMsgContext;

        // notification size (BTBC)
        public UInt32 dwMaxQueuedNotificationSize;

        // check token callback (BTBC)
        public IntPtr pfCheckToken;
        /// <summary>
        /// This context is passed back to pfCheckToken.
        /// </summary>
        public IntPtr pvCheckTokenContext;

        // TLS (BTBC)
        public IntPtr pbyTlsCert;
        /// <summary>
        /// This is the byte count of pbyTlsCert.
        /// </summary>
        public UInt32 dwTlsCertSize;
        /// <summary>
        /// This says whether pbyTlsCert holds a file name or raw data.
        /// </summary>
        public EC_T_TLS_CERT_TYPE eTlsCertType;
        /// <summary>
        /// The private key uses the same pointer, size and type pattern as the certificate.
        /// </summary>
        public IntPtr pbyTlsPrivKey;
        /// <summary>
        /// This is the byte count of pbyTlsPrivKey.
        /// </summary>
        public UInt32 dwTlsPrivKeySize;
        /// <summary>
        /// This is 4 bytes wide because of the 0xFFFFFFFF member.
        /// </summary>
        public EC_T_TLS_PRIVKEY_TYPE eTlsPrivKeyType;

    } // SDN_ECMASTERRAS_T_SRVPARMS

    /// <summary>
    /// dwCookie identifies the connection that the cause applies to.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    internal unsafe struct SDN_ECMASTERRAS_T_CONNOTIFYDESC
    {
        /// <summary>
        /// The order of these two fields is the reverse of the other cookie structs.
        /// </summary>
        public UInt32 dwCause;
        /// <summary>
        /// This is the cookie of the affected connection.
        /// </summary>
        public UInt32 dwCookie;
    } // SDN_ECMASTERRAS_T_CONNOTIFYDESC

    /// SDN_ECMASTERRAS_T_MARSHALERRORDESC is length differed of EC_T_MARSHALERRORDESC (Appdefs.h), according to EC_T_DWORD(4bytes)
    [StructLayout(LayoutKind.Sequential)]
    internal unsafe struct SDN_ECMASTERRAS_T_MARSHALERRORDESC
    {
        /// SDN_ECMASTERRAS_T_MARSHALERRORDESC = Transpacket.h::ST_RRASMARSHALERRORDESC
        public UInt32 dwCookie;
        /// <summary>
        /// All four fields are 4-byte DWORDs, making 16 bytes in total.
        /// </summary>
        public UInt32 dwCause;
        /// <summary>
        /// This is the length of the status or command.
        /// </summary>
        public UInt32 dwLenStatCmd;
        /// <summary>
        /// This is the command code that failed.
        /// </summary>
        public UInt32 dwCommandCode;
    }

    /// <summary>
    /// The strings are inline fixed buffers of 20 and 80 bytes, so the struct holds no pointers.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    internal unsafe struct SDN_EC_T_INITCMD_ERR_DESC
    {
        // tInitCmdInfo
        public SDN_EC_T_SLAVE_PROP SlaveProp;

        // Byte 'char' array to fixed length 20, size in ByValTStr
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 20)]
        public string achStateChangeName;

        // EErrorType
        public DN_EC_T_INITCMD_ERR_TYPE EErrorType;

        // Comment
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 80)]
        public string szComment;
    } // EC_T_INITCMD_ERR_DESC
}
