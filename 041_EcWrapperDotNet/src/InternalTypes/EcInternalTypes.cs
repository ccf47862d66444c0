using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.InteropServices;
using Microsoft.Win32.SafeHandles;
using System.Diagnostics.CodeAnalysis;
using System.Diagnostics;

namespace EcWrapperDotNet.InternalTypes
{
    /// <summary>
    /// Fields are marshalled in declaration order into one flat native block, so adding, removing
    /// or reordering a member shifts every later offset the native stack reads. dwSize is meant to
    /// describe the size of that block.
    /// </summary>
    internal struct SDN_EC_T_INIT_MASTER_PARMS
    {
        public        uint       dwSignature;                        // EC-Master internal
        public        uint       dwSize;                             // init parm size
        public        SDN_EC_T_LINK_PARMS oLinkParms;                // link layer parameter
        public        SDN_EC_T_LINK_PARMS oLinkParmsRed;             // redundant link layer parameter
        /// <summary>
        /// The cycle time is split across this field and dwBusCycleTimeNsec further down. For
        /// example, 1000 here plus 500 in dwBusCycleTimeNsec describes 1000.5 µs.
        /// </summary>
        public        uint       dwBusCycleTimeUsec;
        public        uint       dwMaxBusSlaves;
        public        uint       dwMaxAcycFramesQueued;      // EC_T_LINK_FRAMEDESC objects are used for ACYC frame send and receive
                                                              // if all EC_T_LINK_FRAMEDESC objects are queued, EC_E_NOMEMORY is returned 
                                                              // (application gets out of send/receive descriptors)
        public        uint       dwAdditionalEoEEndpoints;   // number of additional EoE endpoints / additional EoE port instances
        public        uint       dwMaxAcycBytesPerCycle;
        public        uint       dwMaxAcycFramesPerCycle;
        public        uint       dwMaxAcycCmdsPerCycle;
        public        uint       dwMaxSlavesProcessedPerCycle;
        public        uint       dwEcatCmdMaxRetries;
        public        uint       dwEcatCmdTimeout;
        public        uint       dwEoETimeout;
        public        uint       dwFoEBusyTimeout;
        /// <summary>
        /// A C# bool with no MarshalAs attribute is marshalled as a 4-byte Win32 BOOL, not a single
        /// byte. The reserved slot therefore takes four bytes in the native layout.
        /// </summary>
        public        bool       bReserved; /* was bRasEnabled in v2.10 and before */
        public        ushort     wReserved; /* was wRasServerPort in v2.10 and before */
        public        byte       byReserved;
        public        uint       dwLogLevel;                 // debug messages verbosity
        /// <summary>
        /// This is a raw native function pointer. If it wraps a managed delegate, that delegate
        /// must be kept referenced for as long as the master may call it, or the collector can
        /// reclaim it while still in use.
        /// </summary>
        public        IntPtr     pfLogMsgCallBack;           // address of callback function
        /// <summary>
        /// This context is opaque to the marshaller and is passed back unchanged to the callback.
        /// </summary>
        public        IntPtr     pLogMsgContext;             // callback context
        public        SDN_EC_T_MASTER_RED_PARMS MasterRedParms;
        public        uint       dwMaxS2SMbxSize;
        public        uint       dwMaxQueuedS2SMbxTfer;
        /// <summary>
        /// Per the existing note, 0 lets the master choose the step size, so 0 is a valid setting
        /// here.
        /// </summary>
        public        ushort     wMaxSlavesProcessedPerBusScanStep; // use 0 if the master should determinate the number
        public        ushort     wReserved2;
        public        bool       bApiLockByApp;              // (from V2.11.2)
        public        SDN_EC_T_PERF_MEAS_INTERNAL_PARMS PerfMeasInternalParms; // internal performance measurement parameters (from V3.0.8)
        /// <summary>
        /// This holds only the sub-microsecond remainder that is added to dwBusCycleTimeUsec.
        /// Values of 1000 or more would overlap the microsecond part.
        /// </summary>
        public        uint       dwBusCycleTimeNsec; // nanoseconds part 
        public        bool       bNoConsecutiveAcycFrames; //when set to true, it forces the master not to send frames for AOE yet, as soon as other acyclic protocols are pending (from V3.1.9)
    }

    /** EtherCAT Master IP Address */
    internal struct SDN_EC_T_INNER_IPADDR
    {
        /// <summary>
        /// The marshaller copies exactly four bytes here. A managed array of a different length
        /// does not fit this fixed slot, so always allocate byte[4].
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)] public byte[]       by;
    }


    /** EtherCAT Master IP Address */
    internal struct SDN_EC_T_IPADDR
    {
        public        SDN_EC_T_INNER_IPADDR                sAddr;

    }


    /** Structure of SDN_EC_NOTIFY_JUNCTION_RED_CHANGE notify data */
    internal struct SDN_EC_T_JUNCTION_RED_CHANGE_DESC
    {
        public SDN_EC_T_SLAVE_PROP SlaveProp;   /** [out] Slave properties */
        /// <summary>
        /// This is a 4-byte BOOL in the native layout, so the wPort value that follows starts after
        /// four bytes.
        /// </summary>
        public bool bLineBreak;     /** [out] Line broken: Master and opposite side of break is in operational state or busscan running and slave found) */
        public ushort wPort;        /** [out] Slave port that caused this notification */
    }


    /** Structure of SDN_EC_NOTIFY_LINE_CROSSED notify data */
    internal struct SDN_EC_T_LINE_CROSSED_DESC
    {
        public SDN_EC_T_SLAVE_PROP SlaveProp;   /** [out] Slave properties */
        public ushort wInputPort;   /** [out] Slave port that caused this notification */
    }


    /** Link layer parameters. Use eLinkType for union member selection */
    internal struct SDN_EC_T_LINK_PARMS
    {
        public ELinkType                     eLinkType;           /**< [in] Type of the link layer. Selects the valid union member */
        public ELinkMode                     eLinkMode;           /**< [in] Link layer run mode */
        public uint                         dwInstance;          /**< [in] Instance number */
        /// <summary>
        /// This is a 64-bit mask, where each set bit selects one CPU. For example, 0x3 allows CPUs
        /// 0 and 1.
        /// </summary>
        public ulong                        cpuIstCpuAffinityMask;/**< [in] Interrupt service thread CPU Affinity Mask */ 
        public uint                         dwIstPriority;       /**< [in] Interrupt service thread priority */ 
        public uint                         dwIstStackSize;      /**< [in] Interrupt service thread stack size */ 
        public uint                         dwLinkSpeed;         /**< [in] Speed of the Ethernet interface 0=default speed (100), EC_LINKSPEED_AUTO=auto(if supported) */
        /// <summary>
        /// ByValTStr with SizeConst 256 reserves 256 characters, including the terminator. At most
        /// 255 characters of path survive, and longer strings are cut off.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 256)] public string szLoadPath; /**< [in] Path to the driver DLL (ex. c:\wind\) */
        /* union of ethercat master hardware driver interface */
        public SDN_EC_T_LINK_PARMS_DEFAULT                   oDefault;                    /**< [in] Default parameters (eLinkType is Parms.Default) */
        /// <summary>
        /// Every driver block below is laid out one after another, so the whole set is always
        /// marshalled. Only the one matching eLinkType carries meaning, but adding or resizing any
        /// of them changes the offset of everything after it.
        /// </summary>
        public SDN_EC_T_LINK_PARMS_WINPCAP                   oWinPcap;                    /**< [in] WinPCap network driver parameters (eLinkType==EcLinkType_WINPCAP) */
        public SDN_EC_T_LINK_PARMS_SOCKRAW                   oSockRaw;                    /**< [in] Generic socket raw network driver parameters (eLinkType==EcLinkType_SOCKRAW) */
        public SDN_EC_T_LINK_PARMS_I8254X                    oI8254x;                     /**< [in] Intel 8254X network driver parameters (eLinkType==EcLinkType_I8254X) */
        public SDN_EC_T_LINK_PARMS_NDIS                      oNdis;                       /**< [in] NDIS network driver parameters (eLinkType==EcLinkType_NDIS) */
        public SDN_EC_T_LINK_PARMS_REMOTE                    oRemote;                     /**< [in] REMOTE network driver parameters (eLinkType==EcLinkType_REMOTE) */
        public SDN_EC_T_LINK_PARMS_INTELGBE                  oIntelGbe;                   /**< [in] Intel Gigabit network driver parameters (eLinkType==EcLinkType_INTELGBE) */
        public SDN_EC_T_LINK_PARMS_TAP                       oTap;                        /**< [in] TAP (virtual ethernet) driver parameters (eLinkType==EcLinkType_TAP) */
        public SDN_EC_T_LINK_PARMS_BCMNETXTREME              oBcmNetXtreme;               /**< [in] Broadcom NetXtreme driver parameters (eLinkType==EcLinkType_BCMNETXTREME) */
        public SDN_EC_T_LINK_PARMS_DPDK                      oDpdk;                       /**< [in] Intel DPDK network driver parameters (eLinkType==EcLinkType_DPDK) */
        /// <summary>
        /// This member exists only in this struct and not in SDN_EC_T_LINK_PARMS_NIC. The two
        /// structs therefore differ in size, and one cannot stand in for the other.
        /// </summary>
        public SDN_EC_T_LINK_PARMS_SIMULATOR                 oSimulator;                  /**< [in] EtherCAT Slave Simulator parameters (eLinkType==EcLinkType_SIMULATOR) */
    }

    /** set of Ethernet settings for a network connection and stack configuration for the master endpoint. Do not use directly! */
    internal struct SDN_EC_T_LINK_PARMS_BCMNETXTREME
    {
        public        uint        dwRxBuffers;         /**< [in] Optional, number of rx buffers */
        public        uint        dwTxBuffers;         /**< [in] Optional, number of tx buffers */

    }


    /** set of Ethernet settings for a network connection and stack configuration for the MDP endpoint. Do not use directly! */
    internal struct SDN_EC_T_LINK_PARMS_DEFAULT
    {
        /// <summary>
        /// A struct with a single byte member still takes space, so the slot keeps a fixed size
        /// even though nothing reads it.
        /// </summary>
        public byte                 byReserved;    /**< Reserved for future use */
    }

    /** set of Ethernet settings for a network connection and stack configuration for the master endpoint. Do not use directly! */
    internal struct SDN_EC_T_LINK_PARMS_DPDK
    {
        /// <summary>
        /// Each DPDK device may carry only one driver instance, so two link configurations must not
        /// share the same port id.
        /// </summary>
        public        uint       dwPortId;                // port identifier of the DPDK device (up to 32 DPDK devices can be used, but only one EtherCAT driver instance can exist for each DPDK device)
        public        ushort     wRxBufferCnt;               /**< [in] Optional, number of Rx Buffers */
        public        ushort     wTxBufferCnt;               /**< [in] Optional, number of Tx Buffers */
        public        bool       bDontCheckLinkStatus;    /**< [in] Optional, Don't check link status before initialization */
        public        bool       bSetPromiscuousMode;     /**< [in] Optional, Whether we shall enable promiscuous mode or not */
        /// <summary>
        /// When this is set, the application owns EAL start-up and shut-down. The EAL must then
        /// already be running before the link opens.
        /// </summary>
        public        bool       bEalInitDeinitByApp;     /**< [in] Optional, Enables calling of rte_eal_init/rte_eal_deinit from the application. 
                                                                   EAL parameters can be passed to the master via OsParms.lpCreateDevicePara */
    }

    /** set of Ethernet settings for a network connection and stack configuration for the master endpoint. Do not use directly! */
    internal struct SDN_EC_T_LINK_PARMS_I8254X
    {
        public        ushort     wRxBufferCnt;               /**< [in] Optional, number of Rx Buffers */
        public        ushort     wRxBufferSize;              /**< [in] Optional, if only 8 Bytes are part of the Rx buffer size */
        public        ushort     wTxBufferCnt;               /**< [in] Optional, number of Tx Buffers */
        /// <summary>
        /// Zero here falls back to wRxBufferSize, so leaving both at zero leaves both sizes to the
        /// driver defaults.
        /// </summary>
        public        ushort     wTxBufferSize;              /**< [in] Optional, if zero wRxBufferSize is used */
        public        bool       bDisableLocks;              /**< [in] Optional, disables locks for debugging purposes */
        /// <summary>
        /// Zero selects the default auto-negotiation timeout.
        /// </summary>
        public        uint       dwAutoNegTimeout;           /**< [in] Optional, The default timeout is used if dwAutoNegTimeout passed to IOControl is zero */
        public        bool       bNotUseDmaBuffers;          /**< [in] Use OK if Filter drivers don't wait for completion if using these buffers. */
    }

    /** set of Ethernet settings for a network connection and stack configuration for the master endpoint. Do not use directly! */
    internal struct SDN_EC_T_LINK_PARMS_INTELGBE
    {
        public        ushort     wRxBufferCnt;               /**< [in] Optional, if 0 then default value will be used */
        public        ushort     wRxBufferSize;              /**< [in] Optional, if 0 then default value will be used */
        public        ushort     wTxBufferCnt;               /**< [in] Optional, if 0 then default value will be used */
        /// <summary>
        /// Zero reuses wRxBufferSize. Whichever size results must stay at or below 1512 bytes.
        /// </summary>
        public        ushort     wTxBufferSize;              /**< [in] Optional, if 0 then wRxBufferSize is used, maximum is 1512 bytes.  */
        public        bool       bDisableLocks;              /**< [in] Optional, disables locks for debugging purposes */
        public        uint       dwAutoNegTimeout;           /**< [in] Optional, The default timeout is used if dwAutoNegTimeout passed to IOControl is zero */
        public        bool       bNotUseDmaBuffers;          /**< [in] Use OK if Filter drivers don't wait for completion if using these buffers. */
        public        bool       bNoPhyCtrlOnConnect;       /**< [in] No PHY control commands (e.g. restart AutoNeg) on Connect. */
    }

    /** set of Ethernet settings for a network connection and stack configuration for the master endpoint. Do not use directly! */
    internal struct SDN_EC_T_LINK_PARMS_NDIS
    {
        /// <summary>
        /// This allows at most 63 adapter-name characters plus the terminator.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)]
        public string              szAdapterName;       /**< [in] The adapter name for NDIS driver */
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)] public byte[]       abyIpAddress;      /**< [in] The IP address for NDIS driver */
        public        bool       bDisablePromiscuousMode;/**< [in] Optional, */
        public        bool       bDisableForceBroadcast; /**< [in] Optional, if broadcast must not be set in ethernet header. */  
    }

    /** set of Ethernet settings for a network connection and stack configuration for the master endpoint. Do not use directly! */
    internal struct SDN_EC_T_LINK_PARMS_NIC
    {
        /// <summary>
        /// This mirrors the head of SDN_EC_T_LINK_PARMS member for member. It is used as a
        /// fixed-length array element in the simulator block, so both layouts must change together.
        /// </summary>
        public ELinkType                    eLinkType;           /**< [in] Type of the link layer. Selects the valid union member */
        public ELinkMode                    eLinkMode;           /**< [in] Link layer run mode */
        public uint                         dwInstance;          /**< [in] Instance number */
        public ulong                        cpuIstCpuAffinityMask;/**< [in] Interrupt service thread CPU Affinity Mask */ 
        public uint                         dwIstPriority;       /**< [in] Interrupt service thread priority */ 
        public uint                         dwIstStackSize;      /**< [in] Interrupt service thread stack size */ 
        public uint                         dwLinkSpeed;         /**< [in] Speed of the Ethernet interface 0=default speed (100), EC_LINKSPEED_AUTO=auto(if supported) */
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 256)] public string szLoadPath; /**< [in] Path to the driver DLL (ex. c:\wind\) */
        /* union of ethercat master hardware driver interface */
        public SDN_EC_T_LINK_PARMS_DEFAULT                  oDefault;                    /**< [in] Default parameters (eLinkType is Parms.Default) */
        public SDN_EC_T_LINK_PARMS_WINPCAP                  oWinPcap;                    /**< [in] WinPCap network driver parameters (eLinkType==EcLinkType_WINPCAP) */
        public SDN_EC_T_LINK_PARMS_SOCKRAW                  oSockRaw;                    /**< [in] Generic socket raw network driver parameters (eLinkType==EcLinkType_SOCKRAW) */
        public SDN_EC_T_LINK_PARMS_I8254X                   oI8254x;                     /**< [in] Intel 8254X network driver parameters (eLinkType==EcLinkType_I8254X) */
        public SDN_EC_T_LINK_PARMS_NDIS                     oNdis;                       /**< [in] NDIS network driver parameters (eLinkType==EcLinkType_NDIS) */
        public SDN_EC_T_LINK_PARMS_REMOTE                   oRemote;                     /**< [in] REMOTE network driver parameters (eLinkType==EcLinkType_REMOTE) */
        public SDN_EC_T_LINK_PARMS_INTELGBE                 oIntelGbe;                   /**< [in] Intel Gigabit network driver parameters (eLinkType==EcLinkType_INTELGBE) */
        public SDN_EC_T_LINK_PARMS_TAP                      oTap;                        /**< [in] TAP driver parameters (eLinkType==EcLinkType_TAP) */
        public SDN_EC_T_LINK_PARMS_BCMNETXTREME             oBcmNetXtreme;               /**< [in] Broadcom NetXtreme driver parameters (eLinkType==EcLinkType_BCMNETXTREME) */
        public SDN_EC_T_LINK_PARMS_DPDK                     oDpdk;                       /**< [in] Intel DPDK network driver parameters (eLinkType==EcLinkType_DPDK) */
    }

    /** set of Ethernet settings for a network connection and stack configuration for the master endpoint. Do not use directly! */
    internal struct SDN_EC_T_LINK_PARMS_REMOTE
    {
        /// <summary>
        /// Per the existing note, only 0 (TCP) is supported. The UDP-only fields below are then
        /// ignored.
        /// </summary>
        public        uint                       dwSocketType;        /**< [in] Socket type: 0 = TCP, 1 = UDP. For details about TCP and UDP see openEtherCATsocket (currently only TCP supported). */
        /// <summary>
        /// The marshaller expects exactly four bytes in this slot.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)] public byte[]       abySrcIpAddress;     /**< [in] IP-Address of local socket (ONLY USED FOR UDP SOCKET) */
        public        ushort     wSrcPort;            /**< [in] TCP/UDP port of the local socket (ONLY USED FOR UDP SOCKET) */
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)] public byte[]       abyDstIpAddress;     /**< [in] IP-Address of the remote socket (remote application/device) */
        public        ushort     wDstPort;            /**< [in] TCP/UDP port of the remote socket (remote application/device) */
        /// <summary>
        /// The marshaller expects exactly six bytes, one per MAC octet.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 6)] public byte[]       abyMac;              /**< [in] MAC Address for socket (NOT USED FOR TCP SOCKET) */
        public        uint       dwRxBufferCnt;       /**< [in] Number of Rx Buffers NOT USED FOR TCP SOCKET */
    }

    /** EtherCAT Slave Device Simulator connection description - Do not use directly! */
    internal struct SDN_EC_T_LINK_PARMS_SIMULATOR
    {
        /// <summary>
        /// This allows at most 255 characters of ENI path plus the terminator.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 256)] public string                             szEniFilename;       /**< [in] EtherCAT Network Information (ENI) xml-Filename. Tip: Use TwinCAT System manager to export EtherCAT network settings. */
        public        SDN_EC_T_SIMULATOR_DEVICE_CONNECTION_DESC oDeviceConnection;  /**< [in] Ethernet network connection settings for slave-device simulator connection */
        public        bool                                                        bConnectHcGroups;
        public        uint                                                       dwSimulatorAddress;
        public        uint                                                       dwBusCycleTimeUsec; 
        public        bool                                                        bDisableProcessDataImage;
        public        ulong                                                      qwOemKey;
        /// <summary>
        /// This is a six-byte MAC. The array length must match SizeConst.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 6)] public byte[] abyMac;
        public        uint                                                       dwRxBufferCnt;
        public        bool                                                        bJobsExecutedByApp;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 256)] public string                             szLicenseKey;
        /// <summary>
        /// Exactly four NIC link blocks are marshalled inline, so the managed array must hold four
        /// elements even when fewer links are used.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)] public SDN_EC_T_LINK_PARMS_NIC[]           aoLinkParms;
        public        bool                                                        bStartRasServer;
        public        ushort                                                     wRasServerPort;
        public        ulong                                                      oRasCpuAffinityMask;
        public        uint                                                       dwRasPriority;
        public        uint                                                       dwRasStackSize;
        public        SDN_EC_T_PERF_MEAS_INTERNAL_PARMS                           PerfMeasInternalParms;
    }

    /** set of Ethernet settings for a network connection and stack configuration for the master endpoint. Do not use directly! */
    internal struct SDN_EC_T_LINK_PARMS_SOCKRAW
    {
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)]
        public string              szAdapterName;       /**< [in] Network adapter name (leave blank for default), must be same name as the network controler shown in ifconfig. */
        public        bool       bDisableForceBroadcast;   /**< [in] Optional, if broadcast must not be set in ethernet header. */  
        /// <summary>
        /// Padding normally uses 0xffff. With this flag the padding becomes NOP commands of type 4
        /// instead.
        /// </summary>
        public        bool       bReplacePaddingWithNopCmd; /**< [in] Optional, replace the cmd padding (0xffff) with cmd type=4 (NOP) */  
        public        bool       bUsePacketMmapRx;
        public        bool       bSetCoalescingParms;      // set coalescing parameter (Linux only for testing cyclic frame jitter)
        public        bool       bSetPromiscuousMode;      // set promiscuous mode (Linux only). some switches need this to pass through the frames
    }

    /** set of Ethernet settings for a network connection and stack configuration for the master endpoint. Do not use directly! */
    internal struct SDN_EC_T_LINK_PARMS_TAP
    {
        /// <summary>
        /// The adapter name is a prefix and gets an Encap or NoEncap suffix appended. That suffix
        /// has to fit in the 64-character slot too.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)] public string              szAdapterName;       /**< [in] The adapter name for TAP driver instance ("tap0", "tap1", ...). Will be used as a prefix for the "...Encap", or "...NoEncap" suffix, whichever is appropriate to this instance (see TAP_NAME #defines in EcTapApi.h) depending on the EncapMode. */
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 128)] public string             szAdapterGuid;       /**< [in] Optional, Can be used under Linux to attach to a persistent bridged tap device which has got a different name, e.g. Previous) */
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 6)] public byte[]       abyMac;             /**< [in] Optional, The MAC address for driver */
        public        uint       dwRxBufferCnt;      /**< [in] Optional, Number of Rx buffers. */
    }

    /** set of Ethernet settings for a network connection and stack configuration for the master endpoint. Do not use directly! */
    internal struct SDN_EC_T_LINK_PARMS_WINPCAP
    {
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)] public byte[]       abyIpAddress;       /**< [in] The IP address for WinPcap driver */
        /// <summary>
        /// The 39-character slot leaves room for 38 characters of interface id plus the terminator.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 39)] public string             szAdapterId;        /**< [in] Interface id of the network interface*/
        public        bool       bFilterInput;       /**< [in] Optional, Filters MAC destination address of incoming frames (valid only for connected TCP/IP communication). */
    }


    /** log parameter description */
    internal struct SDN_EC_T_LOG_PARMS
    {
        public        uint  dwLogLevel;  /**< [in] see EC_LOG_LEVEL... */
    }


    /** Mailbox statistics */
    internal struct SDN_EC_T_MAILBOX_STATISTICS
    {
        /// <summary>
        /// Each protocol has its own duplex counter block. The order of these members fixes which
        /// native counters land in which field.
        /// </summary>
        public        SDN_EC_T_STATISTIC_TRANSFER_DUPLEX    Aoe;                     /**< [out] ADS over EtherCAT (AoE). Mailbox transfers initiated locally */
        public        SDN_EC_T_STATISTIC_TRANSFER_DUPLEX    Coe;                     /**< [out] CAN application protocol over EtherCAT (CoE). Mailbox transfers initiated locally */
        public        SDN_EC_T_STATISTIC_TRANSFER_DUPLEX    Eoe;                     /**< [out] Ethernet over EtherCAT (EoE). Mailbox transfers initiated locally */
        public        SDN_EC_T_STATISTIC_TRANSFER_DUPLEX    Foe;                     /**< [out] File over EtherCAT (FoE). Mailbox transfers initiated locally */
        public        SDN_EC_T_STATISTIC_TRANSFER_DUPLEX    Soe;                     /**< [out] Servo profile over EtherCAT (SoE). mailbox transfers initiated locally */
        public        SDN_EC_T_STATISTIC_TRANSFER_DUPLEX    Voe;                     /**< [out] Vendor specific profile over EtherCAT (VoE) mailbox transfers initiated locally */
        public        SDN_EC_T_STATISTIC_TRANSFER_DUPLEX    RawMbx;                  /**< [out] raw mailbox statistics */
        /// <summary>
        /// The reserved block still occupies space, so it must stay for the structure size to
        /// match.
        /// </summary>
        public        SDN_EC_T_STATISTIC_TRANSFER_DUPLEX    aRes;                    /**< [out] reserved for future usage */
    }

    /** master information struct, supports all fields of EC_T_MASTER_INFO_V1_2  */
    internal struct SDN_EC_T_MASTER_INFO
    {
        public        uint                              dwMasterVersion;                /**< [out] EC-Master version number */
        public        SDN_EC_T_BUS_DIAGNOSIS_INFO       BusDiagnosisInfo;               /**< [out] bus diagnosis information */
        public        SDN_EC_T_MAILBOX_STATISTICS       MailboxStatistics;              /**< [out] mailbox statistics */
        public        SDN_EC_T_REDUNDANCY_DIAGNOSIS_INFO RedundancyDiagnosisInfo;        /**< [out] redundancy diagnosis information */
        /// <summary>
        /// Per the existing note, this field may be filled by a different call on older masters.
        /// Treat it as valid only when the caller knows which path filled it.
        /// </summary>
        public        uint                              dwMasterStateSummary;           /**< [out] [ecatGetDiagnosisInfo if master <= V3.1.4] master state summary from process image */
        public        uint                              dwMasterVersionType;
        public        ushort                            wMasterStateSummaryDiagBitOffset; /**< [out] Diag bit offset of the master state summary */
        public        ushort                            wMasterStateSummaryDiagBitSize; /**< [out] Diag bit size of the master state summary */
    }

    /** Master redundancy configuration parameter */
    internal struct SDN_EC_T_MASTER_RED_PARMS
    {  
        public        bool           bEnabled;               /**< [in/out] Master redundancy enabled */
        public        ushort         wMasterPdOutSize;       /**< [in/out] Master redundancy PD Out size */
        public        ushort         wMasterPdInSize;        /**< [in/out] Master redundancy PD In size */
        /// <summary>
        /// Per the existing note, this value is only honoured on the initial request. Changing it
        /// later has no effect.
        /// </summary>
        public        uint           dwMaxAcycFramesPerCycle;/**< [in] Maximum number of Acyclic frames that is sent per cycle (only valid for the initial request) */
        public        bool           bUpdateSlavePdOut;      /**< [in] VolumeMultiply slave PD Out size by 2 */
        public        bool           bUpdateSlavePdIn;       /**< [in] VolumeMultiply slave PD In size by 2 */
    }

    /** EC_T_MBXTFER_NTFY_FOEABORT_DESC */
    internal struct SDN_EC_T_MBOX_FOE_ABORT_DESC
    {
        public        SDN_EC_T_SLAVE_PROP SlaveProp;    /**< [out] Slave properties */
        public        uint        dwErrorCode;    /**< [out] FoE Error Code */
        /// <summary>
        /// This is an 80-character buffer. The native string is truncated at the first terminator
        /// or at 80 characters.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 80)]
        public string               achErrorString; /**< [out] FoE Error Code */
    }

    /** EC_T_MBXTFER_NTFY_SDOABORT_DESC */
    internal struct SDN_EC_T_MBOX_SDO_ABORT_DESC
    {
        public SDN_EC_T_SLAVE_PROP SlaveProp;    /**< [out] Slave properties */
        public        uint        dwErrorCode;    /**< [out] SDO Error Code */
        public        ushort      wObjIndex;      /**< [out] Index of SDO object */
        /// <summary>
        /// SubIndex is one byte, so values run from 0 to 255.
        /// </summary>
        public        byte        bySubIndex;     /**< [out] SubIndex of SDO object */
    }

    /** EC_T_MBXRCV_INVALID_DATA_DESC */
    internal struct SDN_EC_T_MBXRCV_INVALID_DATA_DESC
    {
        public SDN_EC_T_SLAVE_PROP SlaveProp;    /**< [out] Slave properties */
    }

    /** Mailbox Transfer object description structure */
    internal struct SDN_EC_T_MBXTFER
    {
        public        DN_EC_T_MBXTFER_TYPE              eMbxTferType;       /**< [out] Mailbox transfer type. */
        /// <summary>
        /// This length excludes the mailbox header. A buffer sized from it holds payload only.
        /// </summary>
        public        uint                        dwDataLen;          /**< [out] Length of mailbox transfer data buffer (without header) in Bytes */
        public        DN_EC_T_MBXTFER_STATUS            eTferStatus;        /**< [out] Status of mailbox transfer object */
        public        uint                        dwErrorCode;        /**< [out] Zero on success. Error code of mailbox transfer layer otherwise. */
        /// <summary>
        /// Notifications carry this id, so matching on it ties a completion back to its request.
        /// </summary>
        public        uint                        dwTferId;           /**< [out] Mailbox transfer unique id. Use for EC_T_MBXTFER_NTFY_DESC.OUT.dwTferId check. */
    }

    /** Structure for data parameters of CoE (CAN Application Layer over EtherCAT) mailboxes */
    internal struct SDN_EC_T_MBX_DATA_COE
    {
        public        ushort      wStationAddress;    /**< [in] Station Address */
        public        ushort      wIndex;             /**< [in] Object Dictionary Index */
        public        byte        bySubIndex;         /**< [in] Object Dictionary SubIndex */
        /// <summary>
        /// With complete access, the transfer covers all sub-indices of wIndex, not just
        /// bySubIndex.
        /// </summary>
        public        bool        bCompleteAccess;    /**< [in] Toggles complete access */
    }

    /** Structure for supplementary data parameters of FoE (File transfer over EtherCAT) mailboxes */
    internal struct SDN_EC_T_MBX_DATA_FOE
    {
        /// <summary>
        /// Together, dwTransferredBytes and dwFileSize give progress. For example, 2048 of 8192 is
        /// 25 %.
        /// </summary>
        public        uint        dwTransferredBytes; /**< [in] Progress of file transfer */
        public        uint        dwRequestedBytes;   /**< [in] Requested number of Bytes (read operations) */
        /// <summary>
        /// dwBusyDone / dwBusyEntire gives busy progress. For example, 3 of 12 is 25 %. Guard
        /// against dwBusyEntire being 0 before dividing.
        /// </summary>
        public        uint        dwBusyDone;         /**< [in] Progress value when busy */
        public        uint        dwBusyEntire;       /**< [in] Maximum value when busy */
        /// <summary>
        /// This allows at most 31 characters of busy comment.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
        public string               szBusyComment;      /**< [out] Comment for busy value */
        public        uint        dwFileSize;         /**< [in] Current file size */
        public        ushort      wStationAddress;    /**< [in] Receiving Station Address */
    }

    /** FoE write and read request description structure */
    internal struct SDN_EC_T_MBX_DATA_FOE_REQ
    {
        public        ushort      wStationAddress;    /**< [in] Station Address */
        /// <summary>
        /// The password travels as a plain 32-bit value alongside the file request.
        /// </summary>
        public        uint        dwPassword;         /**< [in] Password to access file */
        /// <summary>
        /// This holds at most 63 characters of file name plus the terminator.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)]
        public string               szFileName;         /**< [in] File name */
    }

    /** Structure for parameters of the mailbox gateway client */
    internal struct SDN_EC_T_MBX_GATEWAY_CLNT_CONDESC
    {
        /// <summary>
        /// This must be exactly four IPv4 octets.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)] public byte[]       oAddr;           /**< [in] Gateway server's address */
        public        ushort     wPort;           /**< [in] Gateway server's port */
        public        uint       dwLogLevel;         /**< [in] Debug messages verbosity */
        public        IntPtr     pfLogMsgCallBack;   /**< [in] Address of application specific debug messages callback function */
        public        IntPtr     pLogMsgContext;     /**< [in] Application context */
    }

    /** Structure for common parameters of the mailbox gateway client */
    internal struct SDN_EC_T_MBX_GATEWAY_CLNT_PARMS
    {
        public        uint       dwSignature;        /**< [in] EC-Master internal */
        public        uint       dwSize;             /**< [in] Init parameter size */
        public        uint       dwLogLevel;         /**< [in] Debug messages verbosity */
        public        IntPtr     pfLogMsgCallBack;   /**< [in] Address of application specific debug messages callback function */
        public        IntPtr     pLogMsgContext;     /**< [in] Application context */
    }

    /** Structure for common parameters of the mailbox gateway server */
    internal struct SDN_EC_T_MBX_GATEWAY_SRV_PARMS
    {
        /// <summary>
        /// This must be exactly four IPv4 octets.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)] public byte[]       oAddr;              /**< [in] Listening address */
        public        ushort     wPort;              /**< [in] Listening port */
        public        uint       dwLogLevel;         /**< [in] Debug messages verbosity */
        public        IntPtr     pfLogMsgCallBack;   /**< [in] Address of application specific debug messages callback function */
        public        IntPtr     pLogMsgContext;     /**< [in] Application context */
        public        uint       dwMaxQueuedFrames;  /**< [in] Limitation of forwarding frames queues */
        public        uint       dwThreadPriority;   /**< [in] Receiving thread priority */
    }

    /** Init parameter for mailbox service. Suitable for C files compilation. */
    internal struct SDN_EC_T_MBX_PARMS
    {
        /// <summary>
        /// Zero leaves allocation of the mailbox pool to EC-Master. A non-zero value sets the pool
        /// size.
        /// </summary>
        public        uint           dwMemoryPoolSize;           /**< [in] If zero EC-Master allocates memory for mailbox services */
        public        SDN_EC_T_MBX_PARMS_COE   Coe;                        /**< [in] CoE bit-field for parameter explanation see EC_T_MBX_PARMS */
        public        SDN_EC_T_MBX_PARMS_FOE   Foe;                        /**< [in] FoE bit-field for parameter explanation see EC_T_MBX_PARMS */
    }

    /** Init parameter for CoE part of CAN application protocol mailbox service. */
    internal struct SDN_EC_T_MBX_PARMS_COE
    {
        public        bool           bDisableNotifications;  /**< [in] Disables notifications */
        public        bool           bDisableODStorage;      /**< [in] Disables Object Dictionary access */
    }

    /** Init parameter for FoE (File-Access) part of Mailbox service. */
    internal struct SDN_EC_T_MBX_PARMS_FOE
    {
        public        bool           bDisableNotifications;      /**< [in] Disables notitifications */
        public        bool           bDisableFileStorage;        /**< [in] Disables file storage */
        /// <summary>
        /// This limits how many transfers can be queued. Anything beyond it cannot be queued.
        /// </summary>
        public        uint          dwMaxQueuedMbxTransfers;    /**< [in] Allows choosing the number of MbxT's for queueing */
    }

    /** Init parameter for EC-Master. Suitable for C and C++ file compilation. */
    internal struct SDN_EC_T_MONITOR_INIT_PARMS
    {
        public        uint          dwSignature;                /**< [in] EC-Master internal */
        public        uint          dwSize;                     /**< [in] Init parameter size */
        /// <summary>
        /// The field widths match the master init block, but the order differs. This struct is its
        /// own layout and not a prefix of SDN_EC_T_INIT_MASTER_PARMS.
        /// </summary>
        public        uint       dwLogLevel;                 /**< [in] Debug messages verbosity */
        public        IntPtr     pfLogMsgCallBack;           /**< [in] Address of application specific debug messages callback function */
        public        IntPtr     pLogMsgContext;             /**< [in] Application context */
        public        SDN_EC_T_LINK_PARMS oLinkParms;                /**< [in] Link layer parameter */
        public        DN_EC_T_ETHERNET_TAP_TYPE eEthTapType;    /**< [in] Ethernet tap type */
        public        uint       dwBusCycleTimeUsec;
        public        uint       dwMaxBusSlaves;
        public        uint       dwBacktraceFrames;
        public        SDN_EC_T_PERF_MEAS_INTERNAL_PARMS PerfMeasInternalParms; /**< [in] Internal performance measurement parameters */
        public        SDN_EC_T_WORKER_THREAD_PARMS      WorkerThreadParms;     /**< [in] worker thread parameters */
        /// <summary>
        /// This slot must still be marshalled even though it is reserved, because later members
        /// depend on its offset.
        /// </summary>
        public        uint       dwCommunicationTimeoutMsec; //< [in] Reserved for future use! */
        public        bool       bApiLockByApp;              // (from V2.11.2)
        /// <summary>
        /// This allows at most 255 characters of storage path.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 256)] public string     szFileStoragePath; /**< [in] Path to store files via EtherCAT FoE (from V2.11.3) */
        /// <summary>
        /// This member is private but still marshalled in place. Removing it would shift
        /// bProcessRestructuredCyclicCmds.
        /// </summary>
        private       SDN_EC_T_MBX_PARMS  MbxParms;
        public        bool       bProcessRestructuredCyclicCmds;/**< [in] Initialize the whole process data image */
    }

    /** Monitor status  */
    internal struct SDN_EC_T_MONITOR_STATUS
    {
        public        bool                bNextFramesReceived;          /**< true if next cyclic frame readed                */
        public        uint               dwCyclesProcessed;            /**< number of cycles internally processed           */
        public        ushort              wEthTapPositionAutoIncAddr;   /**< tap position in ring                            */
        public        bool                bNextCyclicEntryReceived;     /**< true if next cyclic frame readed                */
        public        DN_EC_T_ETHERNET_TAP_TYPE eEthTapType; /**< [out] Ethernet tap type */
        public        bool                bTopologyKnown;   /**< [out] network topology known */
        public        bool                bPdoAssigned;     /**< [out] PDO assignment is active */
        public        bool                bPdoMapped;       /**< [out] PDO mapping is active */
        public        bool                bPdCommunicationDetected; /**< [out] If true master has detected other master frames before starting */
        /// <summary>
        /// This is a bit-field, so test individual flags rather than comparing the whole value.
        /// </summary>
        public        ushort              wDeviceStatesDetected;    /**< [out] Detected DeviceState bit-field: see EC_MONITOR_DEVICESTATESDETECTED_xx flags */
    }

    /**
    Structure to describe process image mapping of a slave within a single-input/output-data-unit MSU.
    - Inputs are slave output data, e.g. measured values by a sensor.
    - Outputs are slave input data, e.g. commands for an actor.
    */
    internal struct SDN_EC_T_MSU_INFO
    {
        public        ushort        wMsuId; /**< [out] Processdata Id for this SubDevice */
        /// <summary>
        /// Offsets and sizes are in bits. For example, an offset of 64 and a size of 16 mean bytes
        /// 8..9 of the image.
        /// </summary>
        public        uint       dwBitOffsIn; /**< [out] Bit offset of PD In in process img */
        public        uint       dwBitSizeIn; /**< [out] Bit size of PD In in process img */
        public        uint       dwBitOffsOut; /**< [out] Bit offset of PD Out in process img */
        public        uint       dwBitSizeOut; /**< [out] Bit size of PD Out in process img */
        /// <summary>
        /// These give a bit position in the diagnostic image, not a byte offset.
        /// </summary>
        public        ushort      wWkcStateDiagOffsIn; /**< [out] Diag bit offset of working counter (WKC) state for PD In in  process img */
        public        ushort      wWkcStateDiagOffsOut; /**< [out] Diag bit offset of working counter (WKC) state for PD Out in  process img */
    }


    /** Structure of EC_NOTIFY_APP_NOTIFICATION and EC_NOTIFY_API_STRUCT notify data */
    internal struct SDN_EC_T_NOTIFYPARMS
    {
        public        IntPtr     pCallerData;    /**< [out] Notification caller data */
        public        IntPtr     pbyInBuf;       /**< [out] Buffer for input data. */
        public        uint       dwInBufSize;    /**< [out] Size of input buffer */
        public        IntPtr     pbyOutBuf;      /**< [out] Buffer for output data. */
        public        uint       dwOutBufSize;   /**< [out] Size of output buffer. */
        /// <summary>
        /// Despite the pointer-style name, this is marshalled as a plain 32-bit value and not as an
        /// address.
        /// </summary>
        public        uint       pdwNumOutData;  /**< [out] AppNotification: if EC_NOTIFY_APP_NOTIFICATION_OK is returned and this parm is not NULL number of valid bytes in the buffer */
    }


    /** master object 0x2002 */
    internal struct SDN_EC_T_OBJ2002
    {
        /// <summary>
        /// This is the count of sub-objects that follow, as the object dictionary reports it.
        /// </summary>
        public        ushort      wSubIndex0;             /**< [out] Number of sub-objects */
        public        uint       dwCRC32ConfigCheckSum;  /**< [out] Calculated CRC checksum of configured station list */
        public        uint       dwNumSlavesFound;       /**< [out] Number of slaves found in the ethercat bus */
        public        uint       dwNumDCSlavesFound;     /**< [out] Number of DC slaves found in the ethercat bus */
        public        uint       dwNumCfgSlaves;         /**< [out] Number of configured slaves */
        public        uint       dwNumMbxSlaves;         /**< [out] Number of configured mailbox slaves */
        public        uint       dwTXFrames;             /**< [out] number of transmitted ethercat frames */
        public        uint       dwRXFrames;             /**< [out] number of received ethercat frames */
        public        uint       dwLostFrames;           /**< [out] lost ethercat frame received */
        public        uint       dwCyclicFrames;         /**< [out] cyclic ethercat frames (EtherCAT datagrams included in Ethernet frames) sent to the master */
        public        uint       dwCyclicDatagrams;      /**< [out] cyclic ethercat datagrams (EtherCAT sub-frame included in Ethernet frames) sent to the master */
        public        uint       dwAcyclicFrames;        /**< [out] acyclic ethercat frames (EtherCAT datagrams included in Ethernet frames)  */
        public        uint       dwAcyclicDatagrams;     /**< [out] acyclic ethercat datagrams (EtherCAT sub-frame included in Ethernet frames)  */
        /// <summary>
        /// This is the only input in the object. Writing the clear-counters value resets the
        /// counters that were read.
        /// </summary>
        public       uint       dwClearCounters;        /**< [in] if set to SLAVEREADALL_CLEARCOUNTERS the slave counters are cleared */
    }

    /** Master resgistered slave info CoE 0x2003h  */
    internal struct SDN_EC_T_OBJ2003
    {
        public        ushort       wSubIndex0;         /**< [out] Number of sub-objects */
        /// <summary>
        /// This is a byte-sized flag, unlike the 4-byte bool members elsewhere.
        /// </summary>
        public        byte       byRedEnabled;       /**< [out] Master redundancy enabled */
        public        ushort       wNumOfMainSlaves;   /**< [out] Number of registered Main device */
        public        ushort       wNumOfRedSlaves;    /**< [out] Number of registered Main and Redundancy device */
        public        byte       byLineBreak;        /**< [out] Line break present */
    }

     /** CyclicFramesMonitoring CoE 0x2004h  */
    /** do not use SDN_EC_T_OBJ2004 because no entries included */

    /** Master Interface ID Description CoE 0x2005h  */
    internal struct SDN_EC_T_OBJ2005
    {
        public        ushort       wSubIndex0;         /**< [out] Number of sub-objects */
        /// <summary>
        /// Each of these four arrays must be exactly six bytes, because the native struct holds
        /// them back to back.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 6)]
        public byte[]       abyHardware;        /**< [out] MAC address */
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 6)]
        public byte[]       abyRedHardware;     /**< [out] MAC address of redundancy */
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 6)]
        public byte[]       abyCfgSource;       /**< [out] Source ID */
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 6)]
        public byte[]       abyCfgDestination;  /**< [out] Destination ID */
    }

    /** master info CoE 0x2020h  */
    internal struct SDN_EC_T_OBJ2020
    {
        public        ushort     wSubIndex0;                   /**< [out] Number of sub-objects */
        /// <summary>
        /// Per the existing note, 0xFFFFFFFF is the default, meaning no application version was
        /// set.
        /// </summary>
        public        uint      dwApplicationVersion;         /**< [out] Application version number - default value 0xFFFFFFFF (7.Current Version)*/
        public        uint      dwMasterVersion;              /**< [out] EC-Master version number */
        public        uint      dwMaxSlavesProcessedPerCycle; /**< [out] Max slave processed per cycle (KB EC_K_MAX_SLAVES_PROCESSED_PER_CYCLE) */
        public        uint      dwEcatCmdTimeout;             /**< [out] Timeout of ethercat command (EC_T_INIT_MASTER_PARMS dwEcatCmdTimeout) */
        public        uint      dwEcatCmdMaxRetries;          /**< [out] Maximum retries an ethercat command shall be replayed in case of a timeout (EC_T_INIT_MASTER_PARMS dwEcatCmdMaxRetries) */
        public        uint      dwBusCycleTimeUsec;           /**< [out] BusCycleTime in micro seconds (KB EC_T_INIT_MASTER_PARMS dwBusCycleTimeUsec) */
        public        uint      dwEoeTimeout;                 /**< [out] EoE Timeout (EC_T_INIT_MASTER_PARMS dwEoEoStateCtrlTimeout) */
        public        uint      dwFoeBusyTimeout;             /**< [out] FoE busy timeout (EC_T_INIT_MASTER_PARMS dwFoeBusyTimeout) */
        public        uint      dwMaxAcycFramesQueued;        /**< [out] EC_T_INIT_MASTER_PARMS dwMaxAcycFramesQueued) */
        public        uint      dwMaxAcycCmdsPerFrame;        /**< [out] Max acyc ethercat cmds per ethernet frame (KB EC_K_MAX_QUEUED_CMDS_PER_FRAME) */
        public        uint      dwMaxBusSlave;                /**< [out] Max allowed slaves (EC_T_INIT_MASTER_PARMS dwMaxBusSlaves) */
        public        uint      dwStateChangeDebug;           /**< [out] For internal usage only */
        /// <summary>
        /// This allows at most 39 characters of driver identification plus the terminator.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 40)]
        public string              szDriverIdent;                /**< [out] Network driver identification string (instance, link layer mode, % send frame due to busy ) */
        public        bool      bPollingModeActive;           /**< [out] Polling mode active */
        public        bool      bAllocSendFrameActive;        /**< [out] dynamic SendFrame allocation active */
    }

    /** Master statistics CoE 0x2200h  */
    internal struct SDN_EC_T_OBJ2200
    {
        public        ushort      wSubIndex0;             /**< [out] Number of sub-objects */
        /// <summary>
        /// Act, Min and Max together form a running range. Min and Max only move when the counters
        /// are cleared through wClearCounters.
        /// </summary>
        public        uint       dwBytesPerSecondAct;    /**< [out] */
        public        uint       dwBytesPerSecondMin;    /**< [out] */
        public        uint       dwBytesPerSecondMax;    /**< [out] */
        public        uint       dwBytesPerCycleAct;     /**< [out] */
        public        uint       dwBytesPerCycleMin;     /**< [out] */
        public        uint       dwBytesPerCycleMax;     /**< [out] */
        public        ushort      wClearCounters;         /**< [in]  Counter clearing */
    }

    /** Detailed information about configured and discovered slaves 0x3NNNh  */
    internal struct SDN_EC_T_OBJ3XXX
    {
        public        ushort wSubIndex0;        /**< [out] Number of sub-objects */
        /// <summary>
        /// When this is false, the remaining fields of the entry carry no meaning.
        /// </summary>
        public        bool   bEntryValid;       /**< [out] Index is valid */
        /* CANopen Index (0x1018h) - SDO Identity */
        public        uint  dwVendorID;         /**< [out] Vendor identification (from SII or EEPROM reading) */
        public        uint  dwProductCode;      /**< [out] Product identification (from SII or EEPROM reading) */
        public        uint  dwRevisionNo;       /**< [out] Revision number (from SII or EEPROM reading) */
        public        uint  dwSerialNo;         /**< [out] Serial number (Product Identifier string) */
        /* Slave Information Interface (SII) - EEPROM items */
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 80)]
        public string      szDeviceName;          /**< [out] Device name (Product description string) */
        public        ushort wAutoIncAddr;          /**< [out] Auto inc address */
        public        ushort wPhysAddr;             /**< [out] Station address */
        public        ushort wConfigPhysAddr;       /**< [out] Configured station address */
        public        ushort wAliasAddr;            /**< [out] Alias address */
        /// <summary>
        /// Test each bit separately. For example, 0x9 means link detected (bit 0) and communication
        /// established (bit 3).
        /// </summary>
        public        ushort wPortState;            /**< [out] Bit 0: Port link state (linke detected)
                                                            *        Bit 1: Signal detection (0 = signal detected)
                                                            *        Bit 2: Loop status     (0 = port is opened) 
                                                            *        Bit 3: Port communication established (1 = communication established) */
        public        bool   bDCSupport;           /**< [out] DC (Distributed Clocks) supported? */
        public        bool   bDC64Support;         /**< [out] DC (Distributed Clocks) 64 Bit supported? */
        public        bool   bMailboxSupport;      /**< [out] Mailbox (CoE, ... ) supported? */
        public        uint  dwReqState;            /**< [out] ETG1000 state machine requested */
        public        uint  dwCurState;            /**< [out] ETG1000 state machine current */
        public        bool   bErrFlagSet;          /**< [out] Error becomes active */
        public        bool   bEnableLinkMsgs;      /**< [out] Auto EEPROM checksum  */
        public        uint  dwErrorCode;           /**< [out] Error code from AL status code */
        public        bool   bSyncPulseActive;     /**< [out] SYNC pulse is active */
        /// <summary>
        /// A period of 0 means Sync0 is off. For example, 1000000 means a 1 ms period.
        /// </summary>
        public        uint  dwDCSync0Period;       /**< [out] Sync0 period in ns (0 = syc0 is deactivated) */
        public        uint  dwDCSync1Period;       /**< [out] Sync1 period in ns (0 = syc1 is deactivated) */
        public        uint  dwSBErrorCode;         /**< [out] Error that rejects Transit into the requested state */
        /// <summary>
        /// One counter exists per port, from 0 to 3. The ushort values here, and the byte counters
        /// below, wrap at their type limits.
        /// </summary>
        public        ushort wRxErrorCounter0;      /**< [out] Port 0: Frame rejected because of CRC error (invalid frame CRC) */
        public        ushort wRxErrorCounter1;      /**< [out] Port 1: Frame rejected because of CRC error (invalid frame CRC) */
        public        ushort wRxErrorCounter2;      /**< [out] Port 2: Frame rejected because of CRC error (invalid frame CRC) */
        public        ushort wRxErrorCounter3;      /**< [out] Port 3: Frame rejected because of CRC error (invalid frame CRC) */
        public        byte byFwdRxErrorCounter0;  /**< [out] Port 0: Invalid frame received (this includes PHYSICAL ERROR counter) */
        public        byte byFwdRxErrorCounter1;  /**< [out] Port 1: Invalid frame received (this includes PHYSICAL ERROR counter) */
        public        byte byFwdRxErrorCounter2;  /**< [out] Port 2: Invalid frame received (this includes PHYSICAL ERROR counter) */
        public        byte byFwdRxErrorCounter3;  /**< [out] Port 3: Invalid frame received (this includes PHYSICAL ERROR counter) */
        public        byte byEcatProcUnitErrorCounter;/**< [out] EtherCAT processing unit has physical errors (frames damaged somehow) */
        public        byte byPDIErrorCounter;         /**< [out] PDI interface has physical errors (frames damaged somehow) */
        public        ushort wMbxSupportedProtocols;/**< [out] List of supported mailbox protocols */
        public        byte byLostLinkCounter0;    /**< [out] Port 0: Lost Link sum counter */
        public        byte byLostLinkCounter1;    /**< [out] Port 1: Lost Link sum counter */
        public        byte byLostLinkCounter2;    /**< [out] Port 2: Lost Link sum counter */
        public        byte byLostLinkCounter3;    /**< [out] Port 3: Lost Link sum counter */
        public        byte byFmmusSupported;     /**< [out] Supported number of FMMUs */
        public        byte bySyncManagersSupported;/**< [out] Supported number of SyncManagers */
        public        byte byRamSizeKb;          /**< [out] RAM size in KBytes */
        /// <summary>
        /// Two bits describe each port. For example, 0xC0 gives port 3 the value 3 (configured as
        /// EBUS), with ports 0 to 2 at 0.
        /// </summary>
        public        byte byPortDescriptor;     /**< [out] Bit 6..7: B11..B10 of Physical Port 3
                                                            *        0: not implemented or configured
                                                            *        1: not configurable, connected
                                                            *        2: configurable, but not configured
                                                            *        3: configurable, configured as EBUS 
                                                            *        Bit 4..5: B11..B10 of Physical Port 2
                                                            *        Bit 2..3: B11..B10 of Physical Port 1
                                                            *        Bit 0..1: B11..B10 of Physical Port 0*/
        public        byte byESCType;            /**< [out] ESC type */
        public        bool   bSlaveIsOptional;     /**< [out] Optional slave by INFO_FLAGS_OPTIONAL setting. */
        public        bool   bSlaveIsPresent;      /**< [out] Element present */
        public        uint  dwHotConnectGroupId; /**< [out] Hot connect group ID (SDN_ATEMRAS_IOCTL_RASNOTIFY_SLAVEPRES_CHANGE) */
        public        uint  dwSystemTimeDifference;//< [out] System time difference to AdsNet reference clock register 0x910; (SDN_ATEMRAS_IOCTL_RASNOTIFY_SLAVEPRES_CHANGE) */
        /// <summary>
        /// These are bit offsets and sizes. Divide by 8 only when they are byte-aligned. For
        /// example, an offset of 80 means byte 10.
        /// </summary>
        public         uint    dwPdOffsIn;         /**< [out] Bit offset of PD In in process img */
        public         uint    dwPdSizeIn;         /**< [out] Bit size of PD In in process img */
        public         uint    dwPdOffsOut;        /**< [out] Bit offset of PD Out in process img */
        public         uint    dwPdSizeOut;        /**< [out] Bit size of PD Out in process img */
    }

    /** Information about slave configuration 0x8NNN */
    internal struct SDN_EC_T_OBJ8XXX
    {
        public        ushort     wSubIndex0;             /**< [out] Number of sub-objects */
        public        ushort     wFixedStationAddr;      /**< [out] This address is used to address the slave via Ethercat */
        /// <summary>
        /// These hold at most 63 characters of type and name each.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)]
        public string              szType;                 /**< [out] E.g. 'EL3204' */
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)]
        public string              szName;                 /**< [out] Device name of the slave (taken from ENI data) */
        /// <summary>
        /// This is a code from 0 to 5 as listed, not a bit mask.
        /// </summary>
        public        uint      dwDeviceType;           /**< [out] Mode of connection to Ethercat: 0: connect (default), 1: dontscan 2: fixedaddr, 3: dont scan & fixed addr, 4: redundant, 5: don't scan & redundant */
        public        uint      dwVendorID;             /**< [out] From ENI data if valid, else zero */
        public        uint      dwProductCode;          /**< [out] From ENI data if valid, else zero */
        public        uint      dwRevision;             /**< [out] From ENI data if valid, else zero */
        public        uint      dwSerial;               /**< [out] From ENI data if valid, else zero */
        public        ushort     wMailboxOutSize;        /**< [out] Mailbox output size from ENI data */
        public        ushort     wMailboxInSize;         /**< [out] Mailbox input size from ENI data */
        /// <summary>
        /// These are independent flag bits. For example, 0x9 means a process-data link plus DC
        /// support.
        /// </summary>
        public        byte     byLinkPreset;           /**< [out] bit 0: process data image in- and output link definition; 
                                                    *                   bit 1: mailbox out/in; 
                                                    *                   bit 2: mailbox supported; 
                                                    *                   bit 3: DC supported */
        public        byte     byFlags;                 /**< [out] Globally unique SlaveID. Bit 0: strict device verification; Bit 1: plug/unplug support */
    }

    /** Information about slave state 0x9NNN */
    internal struct SDN_EC_T_OBJ9XXX
    {
        public        ushort wSubIndex0;        /**< [out] Number of sub-objects */
        public        ushort wFixedStationAddr; /**< [out] This address is used to address the slave via Ethercat */
        public        uint  dwVendorID;         /**< [out] From slave ESC if valid, else zero */
        public        uint  dwProductCode;      /**< [out] From slave ESC if valid, else zero */
        public        uint  dwRevision;         /**< [out] From ENI data if valid, else zero */
        public        uint  dwSerial;           /**< [out] From ENI data if valid, else zero */
        /// <summary>
        /// The low nibble gives loop state, the next nibble communication state, and bits 8 to 11
        /// link state, each per port.
        /// </summary>
        public        ushort wDLStatus;         /**< [out] ESC registers 0x000..0x001 unpacked from ESC frame:
                                                  *         Bit 3 = Loop port 3, Bit 2 = Loop port 2, Bit 1 = Loop port 1, Bit 0 = Loop port 1
                                                  *         Bit 7 = Comm. established port 3, Bit 6 = Comm. established port 2, Bit 5 = Comm. established port 1, Bit 4 = Comm. established port 1
                                                  *         Bit 11 = Link status port 3, Bit 10 = Link status port 2, Bit 9 = Link status port 1, Bit 8 = Link status port 1 */
    }

    /** Slave 0xANNN */
    internal struct SDN_EC_T_OBJAXXX
    {
        public        ushort      wSubIndex0;                   /**< [out] Number of sub-objects */
        public        ushort      wALStatus;                    /**< [out] Application Layer Status */
        public        ushort      wALControl;                   /**< [out] Application Layer Control */
        public        ushort      wLastALStatusCode;            /**< [out] Code for last Application Layer status change */
        public        byte      byLinkConnStatus;             /**< [out] Physical layer status */
        public        byte      byLinkControl;                /**< [in]  Manual PHY control (bit0=force link down) */
        /// <summary>
        /// 0 and 0xFFFF are markers rather than addresses, so check for them before using the value
        /// as a station address.
        /// </summary>
        public        ushort    wFixedAddressConnPort0;       /**< [out] Fixed address of slave connected to port 0 (0=none found, 0xFFFF=multiple values found) */
        public        ushort    wFixedAddressConnPort1;       /**< [out] Fixed address of slave connected to port 1 (0=none found, 0xFFFF=multiple values found) */
        public        ushort    wFixedAddressConnPort2;       /**< [out] Fixed address of slave connected to port 2 (0=none found, 0xFFFF=multiple values found) */
        public        ushort    wFixedAddressConnPort3;       /**< [out] Fixed address of slave connected to port 3 (0=none found, 0xFFFF=multiple values found) */

        public       uint        dwCRCErrorCounterPort0; /**< [out] Accumulated frame checksum (CRC) error counter */
        public       uint        dwCRCErrorCounterPort1; /**< [out] Accumulated frame checksum (CRC) error counter */
        public       uint        dwCRCErrorCounterPort2; /**< [out] Accumulated frame checksum (CRC) error counter */
        public       uint        dwCRCErrorCounterPort3; /**< [out] Accumulated frame checksum (CRC) error counter */
        public       uint        dwCyclicWCErrorCounter; /**< [out] Number of cyclic frame sum errors (WC check against master initial command setpoint) */
        public       uint        dwSlaveNotPresentCounter; /**< [out] Number of cyclic frame errors because configured slave is not present at all */
        public       uint        dwAbnormalStateCounter; /**< [out] Number of core transition errors */
        /// <summary>
        /// This is a byte flag where 1 disables automatic link control. It is an input, written
        /// back by the caller.
        /// </summary>
        public        byte      bDisableAutomaticLinkControl; /**< [in]  If set to 1, the automatic link control of port 0..3 is disabled */
    }

    /** Topology configuration 0xF000 */
    internal struct SDN_EC_T_OBJF000
    {
        public        ushort     wSubIndex0;             /**< [out] Number of sub-objects */
        /// <summary>
        /// This is the spacing between per-device sections inside 0x8000..0x8FFF.
        /// </summary>
        public        ushort     wIndexDistance;         /**< [out] Index distance of device section in Index range 0x8000 to 0x8FFF */
        public        ushort     wMaxModuleCnt;          /**< [out] Maximum number of modules supported */
        public        uint      dwGeneralCfg;           /**< [out] General configuration flags */
        public        uint      dwGeneralInfo;          /**< [out] General information flags */
    }

    /** Linktable from network topology (should fit the physical network)
        The config file entries described in EC_T_CFG_TOPOLOGY_DESC are not relevant 
        for this object. F020h is the result of the netstructure detection.
        This feature is only supported if bottom-up mode and cable redundancy is enabled */
    internal struct SDN_EC_T_OBJF02X
    {
        public        ushort     wSubIndex0;             /**< [out] Number of sub-objects */
        /// <summary>
        /// This is always 128 ushorts inline, and the managed array must have exactly that length.
        /// wSubIndex0 tells how many entries are meaningful.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 128)]
        public ushort[]  awStationAddr;          /**< [out] Station Address of each device (up to 128 elements) */
    }

    /** Redundancy network ring structure list
        This describes the network topology in case of redundancy mode.
        The first four entries describe the order of the network on the main line and the slave MainLEntries.
        The rest of the entries describes branches that were made by plug in sockets.
        The order in RedundancyLinkTable is the opposite order of the network. 
        This feature is only supported if bottom-up mode and cable redundancy is enabled */
    internal struct SDN_EC_T_OBJF04X 
    {
        public        ushort     wSubIndex0;             /**< [out] Number of sub-objects */
        /// <summary>
        /// The same rules apply as above: 128 inline entries, with wSubIndex0 giving how many are
        /// in use.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 128)]
        public ushort[]  awStationAddr;          /**< [out] Station Address of each device (up to 128 elements) */
    }

    /** PacketCapture info */
    internal struct SDN_EC_T_PACKETCAPTURE_INFO
    {
        public        DN_EC_T_PACKETCAPTURE_STATUS eStatus; /**< [out] see EC_T_DWORD */
        /// <summary>
        /// This is a fixed 256-character buffer. Names longer than 255 characters are cut off.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 256)]
        public string szFileName;/**< [out] null terminated filename */
        /// <summary>
        /// Current/total gives replay progress. For example, 500 of 2000 frames is 25 %.
        /// </summary>
        public        ulong  qwFrameNumberTotal; /**< [out] total number of frames */
        public        ulong  qwFrameNumberCur;   /**< [out] current frame number */
        public        ulong  qwBytesProcessed;   /**< [out] number of bytes read */
        public        ulong  qwFileSize;         /**< [out] total file size in bytes */
        /// <summary>
        /// The time stamp is in nanoseconds. Divide by 1e9 for seconds.
        /// </summary>
        public        ulong  qwTimeStamp;        /**< [out] current time stamp in ns */
        public        uint dwCyclesProcessed;  /**< [out] number of cycles processed so far */
    }

    /** PacketCapture parms */
    internal struct SDN_EC_T_PACKETCAPTURE_PARMS
    {
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 256)]
        public string                 szFileName;                 /**< [in] filename to read or write in external tool? */
        public        bool              bReadMultipleFiles;         /**< [in] read multiple files (CIRCLE mode) */
        /// <summary>
        /// Zero selects the default rather than meaning no frames.
        /// </summary>
        public        uint             dwMaxFrameCnt;              /**< [in] read only the first..first+cnt-1 frames (0=default) */
        public        uint             dwMaxFileSize;              /**< [in] CIRCLE: write new file if max file size is reached (0=default) */
        public        uint             dwRingBufferFileCnt;        /**< [in] CIRCLE: number of files that are to be written (0=default) */
    }

    /** EtherCAT Slave Controller - PDI Watchdog object (0xFFFB)) */
    internal struct SDN_EC_T_PDIWATCHDOG_DESC
    {
        public SDN_EC_T_SLAVE_PROP SlaveProp;    /**< [out] Slave properties */
    }

    /** Number of available measurements */
    internal struct SDN_EC_T_PERF_MEAS_APP_PARMS
    {
        public        uint                                               dwNumMeas;       /**< [out] Number of application based performance measurements */
        /// <summary>
        /// Exactly 20 info entries are marshalled inline. dwNumMeas tells how many hold data, and
        /// the managed array must have length 20.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 20)]
        public SDN_EC_T_PERF_MEAS_INFO_PARMS[]                                aPerfMeasInfos; /**< [out] application based performance measurement informations */
        public        SDN_EC_T_PERF_MEAS_COUNTER_PARMS   CounterParms;    /**< [out] Counter / Timer parameters */
        public        SDN_EC_T_PERF_MEAS_HISTOGRAM_PARMS HistogramParms;  /**< [out] Histogram parameters */
    }

    /** Timer / Counter performance measurement parameters */
    internal struct SDN_EC_T_PERF_MEAS_COUNTER_PARMS
    {
        /// <summary>
        /// Divide ticks by this value to get seconds. For example, 500 ticks at 10000000 Hz is 50
        /// µs.
        /// </summary>
        public        ulong      qwFrequency; /**< [out] Frequence (ticks per second) */
    }

    /** Performance measurement historgram */
    internal struct SDN_EC_T_PERF_MEAS_HISTOGRAM
    {
        /// <summary>
        /// dwBinCount gives how many elements aBins points to.
        /// </summary>
        public        uint      dwBinCount;     /**< [out] Amount of elements in aBins */
        /// <summary>
        /// This is a native pointer. The bins must be copied out before the owning buffer goes
        /// away.
        /// </summary>
        public        IntPtr    aBins;          /**< [out] Granularity of performance ticks for the measurements */
        public        ulong      qwMinTicks;     /**< [out] Minimum of the maximum amount of ticks that can be measured in the currently available histogram */
        public        ulong      qwMaxTicks;     /**< [out] Maximum of the maximum amount of ticks that can be measured in the currently available histogram */
    }

    /** Performance measurement historgram parameters */
    internal struct SDN_EC_T_PERF_MEAS_HISTOGRAM_PARMS
    {
        public        uint      dwBinCount;     /**< [out] Amount of elements in aBins */
        public        ulong      qwMinTicks;     /**< [out] Minimum of the maximum amount of ticks that can be measured in the currently available histogram */
        public        ulong      qwMaxTicks;     /**< [out] Maximum of the maximum amount of ticks that can be measured in the currently available histogram */
    }

    /** Performance meausrement information */
    internal struct SDN_EC_T_PERF_MEAS_INFO
    {
        /// <summary>
        /// This is an 80-character fixed name buffer.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 80)]
        public string              szName;                 /**< [in] Name */
        public        ulong      qwFrequency;            /**< [out] Frequency (ticks per second) */
        public        DN_EC_T_USER_JOB                     eUserJob;               /**< [out] User job the measurement belongs to */
        /// <summary>
        /// A value of 0 means no histogram was configured for this measurement.
        /// </summary>
        public        uint      dwBinCountHistogram;    /**< [out] Number of bins used for measurement histogram (0 if initial histogram was not configured) */
        public        uint      dwFlags;                /**< [out] Please see EC_T_PERF_MEAS_INFO_FLAGS_... */
    }

    /** Performance meausrement information */
    internal struct SDN_EC_T_PERF_MEAS_INFO_PARMS
    {
        /// <summary>
        /// This is an 80-character fixed name buffer.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 80)]
        public string              szName;                 /**< [in] Name (will be set by EcMasterDef_EnumAppDefPerfMeas()) */
        public        uint      dwFlags;                /**< [in] Flags (please see EC_T_PERF_MEAS_INFO_FLAGS_...) */
    }

    /** Initial performance measurement configuration */
    internal struct SDN_EC_T_PERF_MEAS_INTERNAL_PARMS
    {
        /// <summary>
        /// This only has effect when performance measurement is enabled at all.
        /// </summary>
        public        bool                                           bEnabled;               /**< [in] enable internal performance measurement (only set if performance measurement is enabled at all) */
        public        SDN_EC_T_PERF_MEAS_COUNTER_PARMS   CounterParms;           /**< [in] Counter/Timer parameters */
        public        SDN_EC_T_PERF_MEAS_HISTOGRAM_PARMS HistogramParms;         /**< [in] Initial histogram parameters */
    }

    /** Performance meausrement values (if not linked to an actual performance counter all fields are zero) */
    internal struct SDN_EC_T_PERF_MEAS_VAL
    {
        /// <summary>
        /// All four fields are zero when the entry is not linked to a counter. Zero does not mean a
        /// zero-length measurement.
        /// </summary>
        public        ulong     qwCurrTicks;            /**< [out] Current ticks of the last measurement entry */
        public        ulong     qwMinTicks;             /**< [out] Minimum measured ticks */
        public        ulong     qwMaxTicks;             /**< [out] Maximum measured ticks */
        public        ulong     qwAvgTicks;             /**< [out] Average of measured ticks */
    }

    /** Port Operation change notification (EC_NOTIFY_PORT_OPERATION) */
    internal struct SDN_EC_T_PORT_OPERATION_NTFY_DESC
    {
        public        uint                dwTferId;       /**< [out] Port Operation state machine mailbox transfer id (0 if internal transfer) */
        public        uint                dwResult;       /**< [out] FoE Error Code */
        public        SDN_EC_T_SLAVE_PROP SlaveProp;      /**< [out] Slave properties */
        public        ushort              wPortStateOld;  /**< [out] Old port operation state */
        public        ushort              wPortStateNew;  /**< [out] New port operation state */
    }

    /** Process variable information data structure */
    internal struct SDN_EC_T_PROCESS_VAR_INFO
    {
        /// <summary>
        /// This allows 71 characters of variable name. Longer names are cut off, unlike the
        /// 128-character name in the _EX form.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 72)]
        public string      szName;                      /**< [out] Requested address info full name e.g. Term 1 (EL1008).Channel 1.Input (identical to EC_T_PROCESS_VAR_INFO_EX::szName) */
        public        ushort wDataType;                   /**< [out] Data type of the entry ( ETG1020  Table 5 General data types, bit 1..7) */
        public        ushort wFixedAddr;                  /**< [out] Fixed address of the slave where the PDO entry is mapped on */
        /// <summary>
        /// This is a bit size. The byte size is (nBitSize+7)/8. For example, 12 bits give 2 bytes
        /// and 1 bit gives 1 byte.
        /// </summary>
        public        int   nBitSize;                     /**< [out] Size information provided by the slave vendor (named as 'SubIndex Size' in TwinCAT) */
        public        int   nBitOffs;                     /**< [out] Physical bit offset of the entry within the slave's process image */
        public        bool   bIsInputData;                 /**< [out] [ SDN_EC_T_PROCESS_VAR_INFO /-EX only ] Input/Output variable (input from master view) */
    }

    /** Structure of variable information and cyclic copy info parameters. */
    internal struct SDN_EC_T_PROCESS_VAR_INFO_EX
    {
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 128)]
        public string           szName;                 /**< [out] Requested address info full name e.g. Term 1 (EL1008).Channel 1.Input (identical to EC_T_PROCESS_VAR_INFO::szName) */
        public        ushort      wDataType;              /**< [out] Process variable data type (EC_T_DATATYPE_XXX) */
        /// <summary>
        /// Per the existing note, 0 means the auto-increment address applies instead of a fixed
        /// address.
        /// </summary>
        public        ushort      wFixedAddr;             /**< [out] Slave Fixed Address, if 0 then Autoincaddress is used */
        /// <summary>
        /// For example, nBitSize 12 gives (12+7)/8 = 2 bytes.
        /// </summary>
        public        int        nBitSize;               /**< [out] Size of variable in bits. Use (nBitSize+7)/8 for size in bytes */
        public        int        nBitOffs;               /**< [out] Bit Index in buffer 0..7 */
        public        bool        bIsInputData;           /**< [out] Input/Output variable (input from master view) */
        public        ushort      wIndex;                 /**< [out] PDO index */
        public        ushort      wSubIndex;              /**< [out] subindex */
        public        ushort      wPdoIndex;              /**< [out] PDO index */
        public        ushort      wWkcStateDiagOffs;      /**< [out] Diag bit offset of working counter (WKC) state */
        public        ushort      wMasterSyncUnit;        /**< [out] inputs: AdsSyncGroup, outputs: AdsSyncUnit */
        /// <summary>
        /// These reserved slots keep CopyInfo at its native offset, so they must stay.
        /// </summary>
        public        ushort      wRes1;
        public        uint       dwRes1;
        public        SDN_EC_T_CYC_COPY_INFO   CopyInfo;      /**< [out] Cyclic copy info if NotOwnCopy */
    }

    /** Profile or application channel information */
    internal struct SDN_EC_T_PROFILE_CHANNEL_INFO
    {
        public        ushort         wProfileNo;             /**< [out] Profile which can be used from this channel */
        public        ushort         wAddInfo;               /**< [out] Additional Information */
        /// <summary>
        /// This allows 79 characters of display name.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 80)]
        public string               szDisplayName;          /**< [out] Channel display name */
    }

    /** EtherCAT Tool Server (PTS) Init parameter. Suitable for C files compilation. */
    internal struct SDN_EC_T_PTS_SRV_START_PARMS
    {
        /// <summary>
        /// This must be exactly four IPv4 octets.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)] public byte[]           oIpAddr;                /**< [in]  Listening IP address */
        /// <summary>
        /// 0xFFFFFFFF selects the Windows thread priority path. Any other value is taken as an RTOS
        /// priority.
        /// </summary>
        public        uint           dwPtsThreadPriority;    /**< [in]  Thread 0xFFFFFFFF: Windows thread priority, else RTOS thred priority */
        public        ushort         wPort;                  /**< [in]  Listening port */
    }

    /** Connection information */
    internal struct SDN_EC_T_RAS_CONNECTION_INFO
    {
        /// <summary>
        /// This is a 1/0 value held in a 32-bit field, not a marshalled bool.
        /// </summary>
        public        uint           dwAccessControlActive;  /**< [out] 1: Access control activated, 0: not activated */
        public        uint           dwAccessLevel;          /**< [out] Access level which was set by Management_SetMode() (EC_RAS_INACTION_... ) */
    }

    /** raw command response notification structure */
    internal struct SDN_EC_T_RAWCMDRESPONSE_NTFY_DESC
    {
        public        uint       dwInvokeId;     /**< [out] Mailbox transfer invoke id */
        public        uint       dwResult;       /**< [out] FoE Error Code */
        public        uint       dwWkc;          /**< [out] Working counter */
        public        uint       dwCmdIdx;       /**< [out] Ethercat command index */
        public        uint       dwAddr;         /**< [out] Configured station address of the slave */
        /// <summary>
        /// dwLength is the byte count readable at pbyData. Copy out at most that many bytes while
        /// the notification is being handled.
        /// </summary>
        public        uint       dwLength;       /**< [out] Length of the input buffer (pbyData) */
        /// <summary>
        /// This is a native pointer into notification data. Do not keep it beyond the callback.
        /// </summary>
        public        IntPtr         pbyData;        /**< [out] Input buffer */
    }
}
