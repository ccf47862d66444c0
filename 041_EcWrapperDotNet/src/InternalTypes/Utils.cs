/*
 * Declares native-layout mirrors of notification, parameter and status records so the interop
 * marshaler can copy them to and from unmanaged memory. No struct has a StructLayout attribute, so
 * each gets the C# default of sequential layout: fields keep their declaration order with natural
 * alignment, and reordering, inserting or retyping a field moves every later offset. Fixed buffers
 * use MarshalAs ByValArray or ByValTStr so they are stored inline, not as pointers. Many records
 * embed others, most often SDN_EC_T_SLAVE_PROP.
 */
using System;

namespace EcWrapperDotNet.InternalTypes
{
    /// <summary>
    /// A bool field marshals by default as a 4-byte integer, not one byte, so this record is
    /// 4+4+4+4 bytes plus 16 for dwRes, 32 in all.
    /// </summary>
    struct SDN_EC_T_REDUNDANCY_DIAGNOSIS_INFO
    {
        public bool bRedEnabled;
        public UInt32 dwMainSlaveCnt;
        public UInt32 dwRedSlaveCnt;
        public bool bLineBreakDetected;
        /// <summary>
        /// ByValArray stores the elements inline; when copying to native memory, a managed array
        /// shorter than SizeConst makes marshaling throw.
        /// </summary>
        [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.ByValArray, SizeConst = 4)]
        public UInt32[] dwRes;
    };

    struct SDN_EC_T_REFCLOCK_PRESENCE_NTFY_DESC
    {
        public bool bPresent;
        public SDN_EC_T_SLAVE_PROP SlaveProp;
    }

    /// <summary>
    /// IntPtr is pointer-sized, so this record is 8 bytes in a 32-bit process and 16 bytes in a
    /// 64-bit one.
    /// </summary>
    struct SDN_EC_T_REGISTERPARMS
    {
        public IntPtr pCallerData;
        public IntPtr pfnNotify;
    };

    /// <summary>
    /// Offsets depend on pointer size: in a 64-bit process dwClntId sits at 0, pbyPDIn at 8,
    /// dwPDInSize at 16, pbyPDOut at 24, dwPDOutSize at 32, for 40 bytes; in a 32-bit process the
    /// same fields take 20 bytes.
    /// </summary>
    struct SDN_EC_T_REGISTERRESULTS
    {
        public UInt32 dwClntId;
        public IntPtr pbyPDIn;
        public UInt32 dwPDInSize;
        public IntPtr pbyPDOut;
        public UInt32 dwPDOutSize;
    };

    struct SDN_EC_T_RELEASE_FORCED_PROCESSDATA_NTFY_DESC
    {
        public bool bOutput;
        public UInt32 dwOffset;
        public UInt16 wBitLength;
    }

    struct SDN_EC_T_S2SMBX_ERROR_DESC
    {
        public SDN_EC_T_SLAVE_PROP SlaveProp;
        public UInt16 wTargetFixedAddress;
        public UInt32 dwErrorCode;
    }

    struct SDN_EC_T_SB_MISMATCH_DESC
    {
        public UInt16 wPrevFixedAddress;
        public UInt16 wPrevPort;
        public UInt16 wPrevAIncAddress;
        public UInt16 wBusAIncAddress;
        public UInt32 dwBusVendorId;
        public UInt32 dwBusProdCode;
        public UInt32 dwBusRevisionNo;
        public UInt32 dwBusSerialNo;
        public UInt16 wBusFixedAddress;
        public bool bIdentificationError;
        public UInt16 wIdentificationAdo;
        public UInt16 wIdentificationVal;
        public UInt16 wIdentificationValExpected;
        public UInt16 wCfgFixedAddress;
        public UInt16 wCfgAIncAddress;
        public UInt32 dwCfgVendorId;
        public UInt32 dwCfgProdCode;
        public UInt32 dwCfgRevisionNo;
        public UInt32 dwCfgSerialNo;
    }

    struct SDN_EC_T_SB_SLAVEINFO_DESC
    {
        public UInt32 dwScanBusStatus;
        public UInt32 dwVendorId;
        public UInt32 dwProductCode;
        public UInt32 dwRevisionNumber;
        public UInt32 dwSerialNumber;
    }

    struct SDN_EC_T_SB_SLAVEINFO_REQ_DESC
    {
        public DN_EC_T_eINFOENTRY eInfoEntry;
        public UInt16 wAutoIncAddress;
    }

    /// <summary>
    /// pbyInfo marshals only an address, so the bytes it points to must be copied out separately,
    /// for example with Marshal.Copy.
    /// </summary>
    struct SDN_EC_T_SB_SLAVEINFO_RES_DESC
    {
        public DN_EC_T_eINFOENTRY eInfoEntry;
        public UInt32 dwInfoLength;
        public IntPtr pbyInfo;
    }

    struct SDN_EC_T_SB_STATUS_NTFY_DESC
    {
        public UInt32 dwResultCode;
        public UInt32 dwSlaveCount;
    }

    /// <summary>
    /// Five UInt32 fields fill offsets 0 to 19 and the 4-byte bool ends at 24, so the first UInt64
    /// starts already aligned; the trailing bool ends at 52 and the record is padded to 56, a
    /// multiple of 8.
    /// </summary>
    struct SDN_EC_T_SELFTESTSCAN_PARMS
    {
        public UInt32 dwTimeout;
        public UInt32 dwFrameCount;
        public UInt32 dwFrameSizeMin;
        public UInt32 dwFrameSizeMax;
        public UInt32 dwFrameSizeStep;
        public bool bDetectBadConnections;
        public UInt64 qwFrameRoundtripTimeAvg;
        public UInt64 qwFrameRoundtripTimeMin;
        public UInt64 qwFrameRoundtripTimeMax;
        public bool bMeasureRoundtripTimeForSingleFrame;
    };

    struct SDN_EC_T_SIMULATOR_DEVICE_CONNECTION_DESC
    {
        public UInt32 dwType;
        public UInt32 dwInstanceID;
        public UInt16 wCfgFixedAddress;
        public byte byPort;
    }

    struct SDN_EC_T_SIMULATOR_INIT_PARMS
    {
        public UInt32 dwSignature;
        public UInt32 dwSize;
        public UInt32 dwLogLevel;
        public IntPtr pfLogMsgCallBack;
        public IntPtr pLogMsgContext;
        public UInt32 dwSimulatorAddress;
        /// <summary>
        /// Four SDN_EC_T_LINK_PARMS records are embedded inline, so this record grows by four times
        /// that struct's size.
        /// </summary>
        [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.ByValArray, SizeConst = 4)]
        public SDN_EC_T_LINK_PARMS[] aoLinkParms;
        public UInt32 dwBusCycleTimeUsec;
        public bool bDisableProcessDataImage;
        public SDN_EC_T_SIMULATOR_DEVICE_CONNECTION_DESC oDeviceConnection;
        public bool bConnectHcGroups;
        public SDN_EC_T_PERF_MEAS_INTERNAL_PARMS PerfMeasInternalParms;
        public bool bApiLockByApp;
    }

    struct SDN_EC_T_SIM_SLAVE_CFG_INFO
    {
        public UInt16 wFixedAddress;
        public bool bPowerOff;
        public bool bSimulated;
        public bool bIgnoreCoeDownloadError;
        [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.ByValArray, SizeConst = 4)]
        public SDN_EC_T_SIMULATOR_DEVICE_CONNECTION_DESC[] aPortConnection;
        /// <summary>
        /// ByValTStr with SizeConst 128 reserves 128 characters including the terminating null, so
        /// at most 127 characters survive and longer strings are cut off; under the default ANSI
        /// character set that is 128 bytes inline.
        /// </summary>
        [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.ByValTStr, SizeConst = 128)]
        public string szApplicationName;
        [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.ByValTStr, SizeConst = 128)]
        public string szApplicationParms;
    }

    /// <summary>
    /// A nested struct field is laid out inline at its position, so oStatus begins right after the
    /// full size of oCfg.
    /// </summary>
    struct SDN_EC_T_SIM_SLAVE_INFO
    {
        public SDN_EC_T_SIM_SLAVE_CFG_INFO oCfg;
        public SDN_EC_T_SIM_SLAVE_STATUS_INFO oStatus;
    }

    struct SDN_EC_T_SIM_SLAVE_STATUS_INFO
    {
        public bool bIsPowerOn;
        public bool bIsPresent;
        public UInt16 wAlStatusReq;
        public UInt16 wAlStatusCodeReq;
        /// <summary>
        /// Both reserved-style arrays are inline: 4 and 16 UInt32 values, 16 and 64 bytes, which
        /// must be present even if unused.
        /// </summary>
        [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.ByValArray, SizeConst = 4)]
        public UInt32[] adwRes1;
        [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.ByValArray, SizeConst = 4)]
        public SDN_EC_T_SIMULATOR_DEVICE_CONNECTION_DESC[] aPortConnection;
        [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.ByValArray, SizeConst = 16)]
        public UInt32[] adwRes2;
    }

    struct SDN_EC_T_SLAVEREGISTER_TRANSFER_NTFY_DESC
    {
        public UInt32 dwTferId;
        public UInt32 dwResult;
        public bool bRead;
        public UInt16 wFixedAddr;
        public UInt16 wRegisterOffset;
        public UInt16 wLen;
        public IntPtr pbyData;
        public UInt16 wWkc;
    }

    /// <summary>
    /// Each entry is four UInt16 values, 8 bytes, so the 128-entry array takes 1024 bytes after the
    /// two UInt16 headers, 1028 in all.
    /// </summary>
    struct SDN_EC_T_SLAVES_ERROR_DESC
    {
        public UInt16 wCount;
        public UInt16 wRes;
        /// <summary>
        /// All 128 entries are always marshaled whatever wCount holds.
        /// </summary>
        [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.ByValArray, SizeConst = 128)]
        public SDN_EC_T_SLAVES_ERROR_DESC_ENTRY[] SlaveError;
    }

    struct SDN_EC_T_SLAVES_ERROR_DESC_ENTRY
    {
        public UInt16 wStationAddress;
        public UInt16 wStatus;
        public UInt16 wStatusCode;
        public UInt16 wRes;
    }

    struct SDN_EC_T_SLAVES_PRESENCE_NTFY_DESC
    {
        public UInt16 wCount;
        [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.ByValArray, SizeConst = 128)]
        public SDN_EC_T_SLAVE_PRESENCE_NTFY_DESC[] SlavePresence;
    }

    /// <summary>
    /// wCount takes offsets 0 and 1 and the entry array starts at 2, since entries align to 2
    /// bytes.
    /// </summary>
    struct SDN_EC_T_SLAVES_STATECHANGED_NTFY_DESC
    {
        public UInt16 wCount;
        [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.ByValArray, SizeConst = 128)]
        public SDN_EC_T_SLAVES_STATECHANGED_NTFY_DESC_ENTRY[] SlaveStates;
    }

    /// <summary>
    /// A UInt16 plus a byte is 3 bytes, padded to 4 so the next array entry stays aligned; 128
    /// entries take 512 bytes.
    /// </summary>
    struct SDN_EC_T_SLAVES_STATECHANGED_NTFY_DESC_ENTRY
    {
        public UInt16 wStationAddress;
        public byte byState;
    }

    struct SDN_EC_T_SLAVES_UNEXPECTED_STATE_DESC
    {
        public UInt16 wCount;
        public UInt16 wRes;
        [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.ByValArray, SizeConst = 128)]
        public SDN_EC_T_SLAVES_UNEXPECTED_STATE_DESC_ENTRY[] SlaveStates;
    }

    struct SDN_EC_T_SLAVES_UNEXPECTED_STATE_DESC_ENTRY
    {
        public UInt16 wStationAddress;
        public DN_EC_T_STATE curState;
        public DN_EC_T_STATE expState;
    }

    struct SDN_EC_T_SLAVE_ERROR_INFO_DESC
    {
        public SDN_EC_T_SLAVE_PROP SlaveProp;
        public UInt16 wStatus;
        public UInt16 wStatusCode;
    }

    struct SDN_EC_T_SLAVE_IDENTIFICATION_NTFY_DESC
    {
        public UInt32 dwTferId;
        public UInt32 dwResult;
        public SDN_EC_T_SLAVE_PROP SlaveProp;
        public UInt16 wAdo;
        public UInt16 wValue;
    }

    struct SDN_EC_T_SLAVE_IDENT_TIMEOUT_DESC
    {
        public SDN_EC_T_SLAVE_PROP SlaveProp;
        public SDN_EC_T_SLAVE_PROP SlavePropParent;
        public UInt16 wPortAtParent;
    }

    struct SDN_EC_T_SLAVE_NOTSUPPORTED_DESC
    {
        public SDN_EC_T_SLAVE_PROP SlaveProp;
    }

    /// <summary>
    /// bPresent is a byte, one byte wide, unlike the 4-byte bool fields elsewhere; the record is 3
    /// bytes padded to 4.
    /// </summary>
    struct SDN_EC_T_SLAVE_PRESENCE_NTFY_DESC
    {
        public UInt16 wStationAddress;
        public byte bPresent;
    }

    /// <summary>
    /// Two UInt16 fields plus an 80-character ANSI buffer give 84 bytes, and every record that
    /// embeds SlaveProp includes all of them.
    /// </summary>
    struct SDN_EC_T_SLAVE_PROP
    {
        public UInt16 wStationAddress;
        public UInt16 wAutoIncAddr;
        /// <summary>
        /// Holds at most 79 characters plus the terminating null.
        /// </summary>
        [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.ByValTStr, SizeConst = 80)]
        public string achName;
    }

    struct SDN_EC_T_SLAVE_STATECHANGED_NTFY_DESC
    {
        public SDN_EC_T_SLAVE_PROP SlaveProp;
        public DN_EC_T_STATE newState;
    }

    struct SDN_EC_T_SLAVE_UNEXPECTED_STATE_DESC
    {
        public SDN_EC_T_SLAVE_PROP SlaveProp;
        public DN_EC_T_STATE curState;
        public DN_EC_T_STATE expState;
    }

    struct SDN_EC_T_SLVSTATISTICS_DESC
    {
        [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.ByValArray, SizeConst = 4)]
        public byte[] abyInvalidFrameCnt;
        [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.ByValArray, SizeConst = 4)]
        public byte[] abyRxErrorCnt;
        [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.ByValArray, SizeConst = 4)]
        public byte[] abyFwdRxErrorCnt;
        public byte byProcessingUnitErrorCnt;
        public byte byPdiErrorCnt;
        public UInt16 wAlStatusCode;
        [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.ByValArray, SizeConst = 4)]
        public byte[] abyLostLinkCnt;
        public UInt64 qwReadTime;
        public UInt64 qwChangeTime;
    }

    /// <summary>
    /// abyData ends at offset 7, so one padding byte comes before wStationAddress, which starts at
    /// 8.
    /// </summary>
    struct SDN_EC_T_SOE_EMERGENCY
    {
        public UInt16 wHeader;
        [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.ByValArray, SizeConst = 5)]
        public byte[] abyData;
        public UInt16 wStationAddress;
    }

    /// <summary>
    /// wHeader and wIdn fill offsets 0 to 3, abyData fills 4 to 8, and one padding byte puts
    /// wStationAddress at 10.
    /// </summary>
    struct SDN_EC_T_SOE_NOTIFICATION
    {
        public UInt16 wHeader;
        public UInt16 wIdn;
        [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.ByValArray, SizeConst = 5)]
        public byte[] abyData;
        public UInt16 wStationAddress;
    }

    struct SDN_EC_T_STATECHANGE
    {
        public DN_EC_T_STATE oldState;
        public DN_EC_T_STATE newState;
    }

    struct SDN_EC_T_STATISTIC
    {
        public UInt32 dwTotal;
        public UInt32 dwLast;
    }

    struct SDN_EC_T_STATISTIC_TRANSFER
    {
        public SDN_EC_T_STATISTIC Cnt;
        public SDN_EC_T_STATISTIC Bytes;
    }

    /// <summary>
    /// Read and Write each hold Cnt and Bytes, and each of those holds dwTotal and dwLast, so this
    /// record is eight UInt32 values, 32 bytes.
    /// </summary>
    struct SDN_EC_T_STATISTIC_TRANSFER_DUPLEX
    {
        public SDN_EC_T_STATISTIC_TRANSFER Read;
        public SDN_EC_T_STATISTIC_TRANSFER Write;
    }

    struct SDN_EC_T_TAP_LINK_STATUS_NTFY_DESC
    {
        public bool bLinkConnected;
    
    }

    /// <summary>
    /// In a 64-bit process pbyData fills offsets 0 to 7, dwOffset 8 to 11 and wSize 12 to 13,
    /// padded to 16.
    /// </summary>
    struct SDN_EC_T_TRACE_DATA_INFO
    {
        public IntPtr pbyData;
        public UInt32 dwOffset;
        public UInt16 wSize;
    }

    struct SDN_EC_T_TX_PDO_NTFY_DESC
    {
        public UInt32 wPhysAddr;
        public UInt32 dwNumber;
        public UInt32 wLen;
        public IntPtr pbyData;
    }

    /// <summary>
    /// SlaveProp fills offsets 0 to 83, byCmd is 84 and byRsvd 85 to 87, so dwAddr lands on a
    /// 4-byte boundary at 88; the remaining fields end at 102 and the record is padded to 104.
    /// </summary>
    struct SDN_EC_T_WKCERR_DESC
    {
        public SDN_EC_T_SLAVE_PROP SlaveProp;
        public byte byCmd;
        [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.ByValArray, SizeConst = 3)]
        public byte[] byRsvd;
        public UInt32 dwAddr;
        public UInt16 wWkcSet;
        public UInt16 wWkcAct;
        public UInt32 dwTaskId;
        public UInt16 wMsuId;
    }

    /// <summary>
    /// Six bytes inline, with no padding because the element type is byte.
    /// </summary>
    struct SDN_ETHERNET_ADDRESS
    {
        [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.ByValArray, SizeConst = 6)]
        public byte[] b;
    }

    /// <summary>
    /// dwPrio fills offsets 0 to 3, then four padding bytes put the UInt64 at 8, so the record is
    /// 16 bytes.
    /// </summary>
    struct SDN_EC_T_WORKER_THREAD_PARMS
    {
        public uint dwPrio;
        public UInt64 cpuAffinityMask;
    }

}
