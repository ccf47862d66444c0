/*
 * Declares plain classes that hold counters, identifiers, settings and link parameters in public
 * fields, and one converter class between DN_EC_T_DEFTYPE values and text. Apart from the
 * converter, each class has only public fields and an empty constructor. After construction,
 * numbers are zero, bools are false, and every string, array and nested-object field is null.
 * Several classes nest others, such as master info holding mailbox statistics, which hold duplex,
 * transfer and statistic objects. Code that fills or reads a nested chain must allocate each level
 * first. The converter rebuilds its lookup table on every call and scans it linearly.
 */
namespace EcWrapperDotNet
{
	/// <summary>
	/// The empty constructor assigns nothing, so adwPortSlaveIds stays null and all counters stay
	/// zero until the filling code sets them.
	/// </summary>
	public class DN_EC_T_BUS_SLAVE_INFO
	{
		public uint dwSlaveId;
		/// <summary>
		/// No array is allocated here, so its length is whatever the assigning code chooses; check
		/// for null and length before indexing.
		/// </summary>
		public uint[] adwPortSlaveIds;
		public ushort wPortState;
		public ushort wAutoIncAddress;
		public bool bDcSupport;
		public bool bDc64Support;
		public uint dwVendorId;
		public uint dwProductCode;
		public uint dwRevisionNumber;
		public uint dwSerialNumber;
		public byte byESCType;
		public byte byESCRevision;
		public ushort wESCBuild;
		public byte byPortDescriptor;
		public ushort wFeaturesSupported;
		public ushort wStationAddress;
		public ushort wAliasAddress;
		public ushort wAlStatus;
		public ushort wAlStatusCode;
		public uint dwSystemTimeDifference;
		public ushort wMbxSupportedProtocols;
		public ushort wDlStatus;
		public ushort wPrevPort;
		public ushort wIdentifyData;
		public bool bLineCrossed;
		public uint dwSlaveDelay;
		public uint dwPropagDelay;
		public bool bIsRefClock;
		public bool bIsDeviceEmulation;
		public ushort wLineCrossedFlags;
		/// <summary>
		/// These three counts are uint, so values range from 0 to 4294967295 and wrap on overflow
		/// if incremented unchecked.
		/// </summary>
		public uint dwCyclicWkcErrorCnt;
		public uint dwSlaveAbsentCnt;
		public uint dwUnexpectedStateCnt;

		public DN_EC_T_BUS_SLAVE_INFO()
		{
		}
	}

	public class DN_EC_T_TRACE_DATA_INFO
	{
		/// <summary>
		/// nint is native-sized, 4 bytes in a 32-bit process and 8 in a 64-bit one; this class
		/// neither allocates nor frees anything the value may refer to.
		/// </summary>
		public nint pbyData;
		public uint dwOffset;
		/// <summary>
		/// As a ushort this size holds at most 65535.
		/// </summary>
		public ushort wSize;

		public DN_EC_T_TRACE_DATA_INFO()
		{
		}
	}

	public class DN_EC_T_BUS_DIAGNOSIS_INFO
	{
		public uint dwCRC32ConfigCheckSum;
		public uint dwNumSlavesFound;
		public uint dwNumDCSlavesFound;
		public uint dwNumCfgSlaves;
		public uint dwNumMbxSlaves;
		public uint dwTXFrames;
		public uint dwRXFrames;
		public uint dwLostFrames;
		public uint dwCyclicFrames;
		public uint dwCyclicDatagrams;
		public uint dwAcyclicFrames;
		public uint dwAcyclicDatagrams;
		public uint dwClearCounters;
		public uint dwCyclicLostFrames;
		public uint dwAcyclicLostFrames;
		/// <summary>
		/// Left null by the constructor; a reader must allocate or receive an array before indexing
		/// it.
		/// </summary>
		public uint[] dwRes;

		public DN_EC_T_BUS_DIAGNOSIS_INFO()
		{
		}
	}

	public class DN_EC_T_REDUNDANCY_DIAGNOSIS_INFO
	{
		public bool bRedEnabled;
		public uint dwMainSlaveCnt;
		public uint dwRedSlaveCnt;
		public bool bLineBreakDetected;
		/// <summary>
		/// Also null after construction, like the array in the bus diagnosis class.
		/// </summary>
		public uint[] dwRes;

		public DN_EC_T_REDUNDANCY_DIAGNOSIS_INFO()
		{
		}
	}

	/// <summary>
	/// The smallest statistic unit, a total and a last value, both starting at zero.
	/// </summary>
	public class DN_EC_T_STATISTIC
	{
		public uint dwTotal;
		public uint dwLast;

		public DN_EC_T_STATISTIC()
		{
		}
	}

	/// <summary>
	/// Pairs two statistic objects, one for Cnt and one for Bytes; both references are null until
	/// assigned.
	/// </summary>
	public class DN_EC_T_STATISTIC_TRANSFER
	{
		public DN_EC_T_STATISTIC Cnt;
		public DN_EC_T_STATISTIC Bytes;

		public DN_EC_T_STATISTIC_TRANSFER()
		{
		}
	}

	/// <summary>
	/// Groups Read and Write transfers; reaching a single number such as Read.Cnt.dwTotal needs
	/// both nested levels allocated first.
	/// </summary>
	public class DN_EC_T_STATISTIC_TRANSFER_DUPLEX
	{
		public DN_EC_T_STATISTIC_TRANSFER Read;
		public DN_EC_T_STATISTIC_TRANSFER Write;

		public DN_EC_T_STATISTIC_TRANSFER_DUPLEX()
		{
		}
	}

	/// <summary>
	/// Every protocol field is a separate duplex object, so a full tree needs eight duplex, sixteen
	/// transfer and thirty-two statistic allocations.
	/// </summary>
	public class DN_EC_T_MAILBOX_STATISTICS
	{
		public DN_EC_T_STATISTIC_TRANSFER_DUPLEX Aoe;
		public DN_EC_T_STATISTIC_TRANSFER_DUPLEX Coe;
		public DN_EC_T_STATISTIC_TRANSFER_DUPLEX Eoe;
		public DN_EC_T_STATISTIC_TRANSFER_DUPLEX Foe;
		public DN_EC_T_STATISTIC_TRANSFER_DUPLEX Soe;
		public DN_EC_T_STATISTIC_TRANSFER_DUPLEX Voe;
		public DN_EC_T_STATISTIC_TRANSFER_DUPLEX RawMbx;
		public DN_EC_T_STATISTIC_TRANSFER_DUPLEX aRes;

		public DN_EC_T_MAILBOX_STATISTICS()
		{
		}
	}

	/// <summary>
	/// Three nested references start null; writing MailboxStatistics.Coe.Read.Cnt.dwTotal needs
	/// four nested objects created first.
	/// </summary>
	public class DN_EC_T_MASTER_INFO
	{
		public uint dwMasterVersion;
		public DN_EC_T_BUS_DIAGNOSIS_INFO BusDiagnosisInfo;
		public DN_EC_T_MAILBOX_STATISTICS MailboxStatistics;
		public DN_EC_T_REDUNDANCY_DIAGNOSIS_INFO RedundancyDiagnosisInfo;
		public uint dwMasterStateSummary;
		public uint dwMasterVersionType;
		public ushort wMasterStateSummaryDiagBitOffset;
		public ushort wMasterStateSummaryDiagBitSize;

		public DN_EC_T_MASTER_INFO()
		{
		}
	}

	public class DN_EC_T_RAS_CONNECTION_INFO
	{
		public uint dwAccessControlActive;
		public uint dwAccessLevel;

		public DN_EC_T_RAS_CONNECTION_INFO()
		{
		}
	}

	public class DN_EC_T_MSU_INFO
	{
		public ushort wMsuId;
		public uint dwBitOffsIn;
		public uint dwBitSizeIn;
		public uint dwBitOffsOut;
		public uint dwBitSizeOut;
		public ushort wWkcStateDiagOffsIn;
		public ushort wWkcStateDiagOffsOut;

		public DN_EC_T_MSU_INFO()
		{
		}
	}

	public class DN_EC_T_REGISTERRESULTS
	{
		public uint dwClntId;
		/// <summary>
		/// The value is stored with dwPDInSize beside it; nothing here ties the two together, so
		/// they must be set as a pair.
		/// </summary>
		public nint pbyPDIn;
		public uint dwPDInSize;
		public nint pbyPDOut;
		public uint dwPDOutSize;

		public DN_EC_T_REGISTERRESULTS()
		{
		}
	}

	public class DN_EC_T_MASTER_RED_PARMS
	{
		public bool bEnabled;
		/// <summary>
		/// Both sizes are ushort, so each is limited to 65535.
		/// </summary>
		public ushort wMasterPdOutSize;
		public ushort wMasterPdInSize;
		public uint dwMaxAcycFramesPerCycle;
		public bool bUpdateSlavePdOut;
		public bool bUpdateSlavePdIn;

		public DN_EC_T_MASTER_RED_PARMS()
		{
		}
	}

	public class DN_EC_T_DC_CONFIGURE
	{
		public uint dwClntId;
		public uint dwTimeout;
		public uint dwDevLimit;
		public uint dwSettleTime;
		public uint dwTotalBurstLength;
		public uint dwBurstBulk;
		public bool bBulkInLinkLayer;
		public bool bAcycDistributionDisabled;
		public uint dwDcStartTimeGrid;
		public bool bDcInitBeforeSlaveStateChange;

		public DN_EC_T_DC_CONFIGURE()
		{
		}
	}

	public class DN_EC_T_DC_STARTTIME_CB_DESC
	{
		/// <summary>
		/// A native-sized context value; this class does nothing with it beyond storing it.
		/// </summary>
		public nint pvContext;

		public DN_EC_T_DC_STARTTIME_CB_DESC()
		{
		}
	}

	public class DN_EC_T_DCM_CONFIG_BUSSHIFT
	{
		public int nCtlSetVal;
		public int nCtlGain;
		public int nCtlDriftErrorGain;
		public int nMaxValidVal;
		public bool bLogEnabled;
		public uint dwInSyncLimit;
		public uint dwInSyncSettleTime;
		public bool bCtlOff;
		public bool bUseDcLoopCtlStdValues;
		public uint dwInSyncStartDelayCycle;
		/// <summary>
		/// Native-sized value like the other nint fields; width follows the process bitness.
		/// </summary>
		public nint pGetTimeElapsedSinceCycleStartContext;

		public DN_EC_T_DCM_CONFIG_BUSSHIFT()
		{
		}
	}

	public class DN_EC_T_DCM_CONFIG_MASTERSHIFT
	{
		public int nCtlSetVal;
		public int nCtlGain;
		public int nCtlDriftErrorGain;
		public int nMaxValidVal;
		public bool bLogEnabled;
		public uint dwInSyncLimit;
		public uint dwInSyncSettleTime;
		public bool bCtlOff;
		public uint dwInSyncStartDelayCycle;
		public nint pGetTimeElapsedSinceCycleStartContext;
		/// <summary>
		/// Second native-sized context value, kept apart from the one above.
		/// </summary>
		public nint pAdjustCycleTimeContext;

		public DN_EC_T_DCM_CONFIG_MASTERSHIFT()
		{
		}
	}

	public class DN_EC_T_DCM_CONFIG_LINKLAYERREFCLOCK
	{
		public int nCtlSetVal;
		public bool bLogEnabled;
		public uint dwInSyncLimit;
		public uint dwInSyncSettleTime;
		/// <summary>
		/// Nested object that starts null and must be allocated before its pvContext can be set.
		/// </summary>
		public DN_EC_T_DC_STARTTIME_CB_DESC DcStartTimeCallbackDesc;

		public DN_EC_T_DCM_CONFIG_LINKLAYERREFCLOCK()
		{
		}
	}

	public class DN_EC_T_DCM_CONFIG_MASTERREFCLOCK
	{
		public int nCtlSetVal;
		public bool bLogEnabled;
		public uint dwInSyncLimit;
		public uint dwInSyncSettleTime;
		public nint pGetHostTimeContext;

		public DN_EC_T_DCM_CONFIG_MASTERREFCLOCK()
		{
		}
	}

	/// <summary>
	/// Holds its own control fields and a separate MasterShift object; these are distinct fields,
	/// so setting nCtlGain here leaves MasterShift.nCtlGain unchanged.
	/// </summary>
	public class DN_EC_T_DCM_CONFIG_DCX
	{
		public DN_EC_T_DCM_CONFIG_MASTERSHIFT MasterShift;
		public int nCtlSetVal;
		public int nCtlGain;
		public int nCtlDriftErrorGain;
		public int nMaxValidVal;
		public bool bLogEnabled;
		public uint dwInSyncLimit;
		public uint dwInSyncSettleTime;
		public bool bCtlOff;
		public ushort wExtClockFixedAddr;
		public uint dwExtClockTimeout;
		public uint dwInSyncStartDelayCycle;
		public uint dwMaxErrCompensableOnExtClockReconnect;

		public DN_EC_T_DCM_CONFIG_DCX()
		{
		}
	}

	/// <summary>
	/// Carries eMode together with five sub-configuration references at once; the constructor
	/// allocates none of them.
	/// </summary>
	public class DN_EC_T_DCM_CONFIG
	{
		/// <summary>
		/// An enum field defaults to the value zero, which need not be a named member.
		/// </summary>
		public DN_EC_T_DCM_MODE eMode;
		public DN_EC_T_DCM_CONFIG_BUSSHIFT BusShift;
		public DN_EC_T_DCM_CONFIG_MASTERSHIFT MasterShift;
		public DN_EC_T_DCM_CONFIG_LINKLAYERREFCLOCK LinkLayerRefClock;
		public DN_EC_T_DCM_CONFIG_MASTERREFCLOCK MasterRefClock;
		public DN_EC_T_DCM_CONFIG_DCX Dcx;

		public DN_EC_T_DCM_CONFIG()
		{
		}
	}

	public class DN_EC_T_GET_SLAVE_INFO
	{
		public uint dwScanBusStatus;
		public uint dwVendorId;
		public uint dwProductCode;
		public uint dwRevisionNumber;
		public uint dwSerialNumber;
		public ushort wPortState;
		public bool bDcSupport;
		public bool bDc64Support;
		public ushort wAliasAddress;
		public ushort wPhysAddress;
		/// <summary>
		/// The unnumbered pair and the pairs suffixed 2, 3 and 4 are independent fields with no
		/// array behind them, so code must address each by name.
		/// </summary>
		public uint dwPdOffsIn;
		public uint dwPdSizeIn;
		public uint dwPdOffsOut;
		public uint dwPdSizeOut;
		public uint dwPdOffsIn2;
		public uint dwPdSizeIn2;
		public uint dwPdOffsOut2;
		public uint dwPdSizeOut2;
		public uint dwPdOffsIn3;
		public uint dwPdSizeIn3;
		public uint dwPdOffsOut3;
		public uint dwPdSizeOut3;
		public uint dwPdOffsIn4;
		public uint dwPdSizeIn4;
		public uint dwPdOffsOut4;
		public uint dwPdSizeOut4;
		public ushort wCfgPhyAddress;
		/// <summary>
		/// Declared as a managed string, so any length or encoding limit comes from whatever code
		/// fills it.
		/// </summary>
		public string abyDeviceName;
		public bool bIsMailboxSlave;
		public uint dwMbxOutSize;
		public uint dwMbxInSize;
		public uint dwMbxOutSize2;
		public uint dwMbxInSize2;
		public uint dwErrorCode;
		public uint dwSBErrorCode;
		public byte byPortDescriptor;
		public byte byESCType;
		public ushort wSupportedMbxProtocols;
		public ushort wAlStatusValue;
		public ushort wAlStatusCode;
		public bool bIsOptional;
		public bool bIsPresent;
		public ushort wNumProcessVarsInp;
		public ushort wNumProcessVarsOutp;
		public uint dwSlaveId;
		public bool bIsHCGroupPresent;
		/// <summary>
		/// Null after construction, as with the port array in the bus slave class.
		/// </summary>
		public uint[] aPortSlaveIds;
		public uint dwSystemTimeDifference;

		public DN_EC_T_GET_SLAVE_INFO()
		{
		}
	}

	public class DN_EC_T_PROCESS_VAR_INFO
	{
		public string szName;
		public ushort wDataType;
		public ushort wFixedAddr;
		/// <summary>
		/// Signed int, unlike the unsigned counters elsewhere, so the type itself permits negative
		/// values.
		/// </summary>
		public int nBitSize;
		public int nBitOffs;
		public bool bIsInputData;

		public DN_EC_T_PROCESS_VAR_INFO()
		{
		}
	}

	public class DN_EC_T_CYC_COPY_INFO
	{
		public ushort wSrcBitOffs;
		public ushort wDstBitOffs;
		public ushort wBitSize;
		public ushort wTaskId;
		public ushort wFlags;
		public ushort wRes;
		public uint dwRes;

		public DN_EC_T_CYC_COPY_INFO()
		{
		}
	}

	/// <summary>
	/// Repeats the six fields of DN_EC_T_PROCESS_VAR_INFO rather than deriving from it, so the two
	/// types are not assignable and copies must move each field by hand.
	/// </summary>
	public class DN_EC_T_PROCESS_VAR_INFO_EX
	{
		public string szName;
		public ushort wDataType;
		public ushort wFixedAddr;
		public int nBitSize;
		public int nBitOffs;
		public bool bIsInputData;
		public ushort wIndex;
		public ushort wSubIndex;
		public ushort wPdoIndex;
		public ushort wWkcStateDiagOffs;
		public ushort wMasterSyncUnit;
		public ushort wRes1;
		public uint dwRes1;
		/// <summary>
		/// Nested copy info that stays null until assigned.
		/// </summary>
		public DN_EC_T_CYC_COPY_INFO CopyInfo;

		public DN_EC_T_PROCESS_VAR_INFO_EX()
		{
		}
	}

	public class DN_EC_T_COE_EMERGENCY
	{
		public ushort wErrorCode;
		public byte byErrorRegister;
		/// <summary>
		/// Byte array left null; its length is set by the assigning code.
		/// </summary>
		public byte[] abyData;
		public ushort wStationAddress;

		public DN_EC_T_COE_EMERGENCY()
		{
		}
	}

	public class DN_EC_T_MBX_DATA_COE
	{
		public ushort wStationAddress;
		public ushort wIndex;
		public byte bySubIndex;
		public bool bCompleteAccess;

		public DN_EC_T_MBX_DATA_COE()
		{
		}
	}

	public class DN_EC_T_MBX_DATA_FOE
	{
		public uint dwTransferredBytes;
		public uint dwRequestedBytes;
		public uint dwBusyDone;
		public uint dwBusyEntire;
		/// <summary>
		/// Managed string that starts null.
		/// </summary>
		public string szBusyComment;
		public uint dwFileSize;
		public ushort wStationAddress;

		public DN_EC_T_MBX_DATA_FOE()
		{
		}
	}

	public class DN_EC_T_MBX_DATA_FOE_REQ
	{
		public ushort wStationAddress;
		public uint dwPassword;
		/// <summary>
		/// Managed string that starts null; no length rule is set here.
		/// </summary>
		public string szFileName;

		public DN_EC_T_MBX_DATA_FOE_REQ()
		{
		}
	}

	public class DN_EC_T_SOE_NOTIFICATION
	{
		public ushort wHeader;
		public ushort wIdn;
		/// <summary>
		/// Null until assigned, like the other data arrays.
		/// </summary>
		public byte[] abyData;
		public ushort wStationAddress;

		public DN_EC_T_SOE_NOTIFICATION()
		{
		}
	}

	public class DN_EC_T_SOE_EMERGENCY
	{
		public ushort wHeader;
		public byte[] abyData;
		public ushort wStationAddress;

		public DN_EC_T_SOE_EMERGENCY()
		{
		}
	}

	public class DN_EC_T_AOE_NETID
	{
		/// <summary>
		/// The only field; null until an array is assigned, with no length enforced.
		/// </summary>
		public byte[] aby;

		public DN_EC_T_AOE_NETID()
		{
		}
	}

	public class DN_EC_T_AOE_CMD_RESPONSE
	{
		public uint dwErrorCode;
		public uint dwCmdResult;
		public uint dwRsvd;

		public DN_EC_T_AOE_CMD_RESPONSE()
		{
		}
	}

	public class DN_EC_T_ADS_ADAPTER_START_PARMS
	{
		public uint dwSignature;
		public uint dwSize;
		/// <summary>
		/// A 64-bit mask as ulong, so it can name positions 0 through 63.
		/// </summary>
		public ulong cpuAffinityMask;
		public uint dwThreadPriority;
		/// <summary>
		/// Nested net id object that starts null, and its aby array inside it is null too.
		/// </summary>
		public DN_EC_T_AOE_NETID targetNetID;
		public ushort targetPort;

		public DN_EC_T_ADS_ADAPTER_START_PARMS()
		{
		}
	}

	public class DN_EC_T_SELFTESTSCAN_PARMS
	{
		public uint dwTimeout;
		public uint dwFrameCount;
		public uint dwFrameSizeMin;
		public uint dwFrameSizeMax;
		public uint dwFrameSizeStep;
		public bool bDetectBadConnections;
		/// <summary>
		/// These three ulong fields share a single class with the input settings above.
		/// </summary>
		public ulong qwFrameRoundtripTimeAvg;
		public ulong qwFrameRoundtripTimeMin;
		public ulong qwFrameRoundtripTimeMax;
		public bool bMeasureRoundtripTimeForSingleFrame;

		public DN_EC_T_SELFTESTSCAN_PARMS()
		{
		}
	}

	public class DN_EC_T_SIMULATOR_DEVICE_CONNECTION_DESC
	{
		public uint dwType;
		public uint dwInstanceID;
		public ushort wCfgFixedAddress;
		public byte byPort;

		public DN_EC_T_SIMULATOR_DEVICE_CONNECTION_DESC()
		{
		}
	}

	public class DN_EC_T_LOG_PARMS
	{
		public uint dwLogLevel;

		public DN_EC_T_LOG_PARMS()
		{
		}
	}

	public class DN_EC_T_DAQ_REC_STATISTIC
	{
		public bool bStarted;
		public ulong qwCycles;
		public uint dwTriggers;

		public DN_EC_T_DAQ_REC_STATISTIC()
		{
		}
	}

	public class DN_EC_T_DAQ_MEMORY_INFO
	{
		public uint dwCycleCount;
		public uint dwVariablesCount;
		public uint dwDataEntrySize;

		public DN_EC_T_DAQ_MEMORY_INFO()
		{
		}
	}

	public class DN_EC_T_DAQ_MEMORY_VARIABLE
	{
		public string szName;
		public ushort wDataType;
		public int nBitOffs;
		public int nBitSize;
		
		public DN_EC_T_DAQ_MEMORY_VARIABLE()
		{
		}
	}

	public class DN_EC_T_DAQ_READER_INFO
	{
		public uint dwGroupCount;
		public uint dwVariablesCount;
		public uint dwRecordDataCount;
		public uint dwRecordDataSize;

		public DN_EC_T_DAQ_READER_INFO()
		{
		}
	}

	public class DN_EC_T_DAQ_READER_GROUP
	{
		public string szName;

		public DN_EC_T_DAQ_READER_GROUP()
		{
		}
	}

	public class DN_EC_T_DAQ_READER_VARIABLE
	{
		public string szName;
		public ushort wDataType;
		public int nBitOffs;
		public int nBitSize;
		public int nGroupIndex;

		public DN_EC_T_DAQ_READER_VARIABLE()
		{
		}
	}

	public class DN_EC_T_SIM_SLAVE_CFG_INFO
	{
		public ushort wFixedAddress;
		public bool bPowerOff;
		public bool bSimulated;
		public bool bIgnoreCoeDownloadError;
		/// <summary>
		/// Array of connection descriptors, null after construction; each element must also be
		/// allocated.
		/// </summary>
		public DN_EC_T_SIMULATOR_DEVICE_CONNECTION_DESC[] aPortConnection;
		public string szApplicationName;
		public string szApplicationParms;

		public DN_EC_T_SIM_SLAVE_CFG_INFO()
		{
		}
	}

	public class DN_EC_T_SIM_SLAVE_STATUS_INFO
	{
		public bool bIsPowerOn;
		public bool bIsPresent;
		public ushort wAlStatusReq;
		public ushort wAlStatusCodeReq;
		/// <summary>
		/// Separate from the array in the cfg class, so the two can differ.
		/// </summary>
		public DN_EC_T_SIMULATOR_DEVICE_CONNECTION_DESC[] aPortConnection;

		public DN_EC_T_SIM_SLAVE_STATUS_INFO()
		{
		}
	}

	public class DN_EC_T_SIM_SLAVE_INFO
	{
		/// <summary>
		/// Both oCfg and oStatus start null.
		/// </summary>
		public DN_EC_T_SIM_SLAVE_CFG_INFO oCfg;
		public DN_EC_T_SIM_SLAVE_STATUS_INFO oStatus;

		public DN_EC_T_SIM_SLAVE_INFO()
		{
		}
	}

	public class DN_EC_T_WORKER_THREAD_PARMS
	{
		public uint dwPrio;
		/// <summary>
		/// ulong mask, as in the adapter start parameters.
		/// </summary>
		public ulong cpuAffinityMask;

		public DN_EC_T_WORKER_THREAD_PARMS()
		{
		}
	}

	public class DN_EC_T_MBX_PARMS_COE
	{
		public bool bDisableNotifications;
		public bool bDisableODStorage;

		public DN_EC_T_MBX_PARMS_COE()
		{
		}
	}

	public class DN_EC_T_MBX_PARMS_FOE
	{
		public bool bDisableNotifications;
		public bool bDisableFileStorage;
		public uint dwMaxQueuedMbxTransfers;

		public DN_EC_T_MBX_PARMS_FOE()
		{
		}
	}

	public class DN_EC_T_MBX_PARMS
	{
		public uint dwMemoryPoolSize;
		/// <summary>
		/// Coe and Foe are nested objects that start null.
		/// </summary>
		public DN_EC_T_MBX_PARMS_COE Coe;
		public DN_EC_T_MBX_PARMS_FOE Foe;

		public DN_EC_T_MBX_PARMS()
		{
		}
	}

	public class DN_EC_T_PACKETCAPTURE_INFO
	{
		/// <summary>
		/// The enum field starts at zero whatever the enum defines.
		/// </summary>
		public DN_EC_T_PACKETCAPTURE_STATUS eStatus;
		public string szFileName;
		public ulong qwFrameNumberTotal;
		public ulong qwFrameNumberCur;
		public ulong qwBytesProcessed;
		public ulong qwFileSize;
		public ulong qwTimeStamp;
		public uint dwCyclesProcessed;

		public DN_EC_T_PACKETCAPTURE_INFO()
		{
		}
	}

	public class DN_EC_T_PACKETCAPTURE_PARMS
	{
		public string szFileName;
		public bool bReadMultipleFiles;
		public uint dwMaxFrameCnt;
		public uint dwMaxFileSize;
		/// <summary>
		/// uint counts and sizes start at zero; what zero means is decided by the code that reads
		/// them.
		/// </summary>
		public uint dwRingBufferFileCnt;

		public DN_EC_T_PACKETCAPTURE_PARMS()
		{
		}
	}

	public class DN_EC_T_MONITOR_STATUS
	{
		public bool bNextFramesReceived;
		public uint dwCyclesProcessed;
		public ushort wEthTapPositionAutoIncAddr;
		public bool bNextCyclicEntryReceived;
		/// <summary>
		/// Enum field that defaults to zero, like eStatus in the packet capture info.
		/// </summary>
		public DN_EC_T_ETHERNET_TAP_TYPE eEthTapType;
		public bool bTopologyKnown;
		public bool bPdoAssigned;
		public bool bPdoMapped;
		public bool bPdCommunicationDetected;
		public ushort wDeviceStatesDetected;

		public DN_EC_T_MONITOR_STATUS()
		{
		}
	}

	/// <summary>
	/// Translates between DN_EC_T_DEFTYPE values and text through one shared pair table.
	/// </summary>
	public class Conv_DN_EC_T_DEFTYPE
	{
		/// <summary>
		/// Builds a new table on every call; nothing is cached, so each conversion allocates and
		/// boxes the whole list again.
		/// </summary>
		private static object[] CreateMap()
		{			// Define map
			// Laid out as flat pairs: even indexes hold boxed enum values and odd indexes hold
			// their text; breaking the pairing makes the casts in both lookups throw or misread.
			object[] aMap = new object[]
			{
				DN_EC_T_DEFTYPE.NULL, "NULL",
				DN_EC_T_DEFTYPE.BOOLEAN, "BOOLEAN",
				DN_EC_T_DEFTYPE.INTEGER8, "INTEGER8",
				DN_EC_T_DEFTYPE.INTEGER16, "INTEGER16",
				DN_EC_T_DEFTYPE.INTEGER32, "INTEGER32",
				DN_EC_T_DEFTYPE.UNSIGNED8, "UNSIGNED8",
				DN_EC_T_DEFTYPE.UNSIGNED16, "UNSIGNED16",
				DN_EC_T_DEFTYPE.UNSIGNED32, "UNSIGNED32",
				DN_EC_T_DEFTYPE.REAL32, "REAL32",
				DN_EC_T_DEFTYPE.VISIBLESTRING, "VISIBLESTRING",
				DN_EC_T_DEFTYPE.TIMEOFDAY, "TIMEOFDAY",
				DN_EC_T_DEFTYPE.TIMEDIFFERENCE, "TIMEDIFFERENCE",
				DN_EC_T_DEFTYPE.DOMAIN, "DOMAIN",
				DN_EC_T_DEFTYPE.INTEGER24, "INTEGER24",
				DN_EC_T_DEFTYPE.REAL64, "REAL64",
				DN_EC_T_DEFTYPE.INTEGER40, "INTEGER40",
				DN_EC_T_DEFTYPE.INTEGER48, "INTEGER48",
				DN_EC_T_DEFTYPE.INTEGER56, "INTEGER56",
				DN_EC_T_DEFTYPE.INTEGER64, "INTEGER64",
				DN_EC_T_DEFTYPE.UNSIGNED24, "UNSIGNED24",
				DN_EC_T_DEFTYPE.UNSIGNED40, "UNSIGNED40",
				DN_EC_T_DEFTYPE.UNSIGNED48, "UNSIGNED48",
				DN_EC_T_DEFTYPE.UNSIGNED56, "UNSIGNED56",
				DN_EC_T_DEFTYPE.UNSIGNED64, "UNSIGNED64",
				DN_EC_T_DEFTYPE.GUID, "GUID",
				DN_EC_T_DEFTYPE.BYTE, "BYTE",
				DN_EC_T_DEFTYPE.WORD, "WORD",
				DN_EC_T_DEFTYPE.DWORD, "DWORD",
				DN_EC_T_DEFTYPE.PDOMAPPING, "PDOMAPPING",
				DN_EC_T_DEFTYPE.IDENTITY, "IDENTITY",
				DN_EC_T_DEFTYPE.COMMAND, "COMMAND",
				DN_EC_T_DEFTYPE.PDOCOMPAR, "PDOCOMPAR",
				DN_EC_T_DEFTYPE.ENUM, "ENUM",
				DN_EC_T_DEFTYPE.SMPAR, "SMPAR",
				DN_EC_T_DEFTYPE.RECORD, "RECORD",
				DN_EC_T_DEFTYPE.BACKUP_PARAMETER, "BACKUP_PARAMETER",
				DN_EC_T_DEFTYPE.MODULAR_DEVICE_PROFILE, "MODULAR_DEVICE_PROFILE",
				DN_EC_T_DEFTYPE.BITARR8, "BITARR8",
				DN_EC_T_DEFTYPE.BITARR16, "BITARR16",
				DN_EC_T_DEFTYPE.BITARR32, "BITARR32",
				DN_EC_T_DEFTYPE.BIT1, "BIT1",
				DN_EC_T_DEFTYPE.BIT2, "BIT2",
				DN_EC_T_DEFTYPE.BIT3, "BIT3",
				DN_EC_T_DEFTYPE.BIT4, "BIT4",
				DN_EC_T_DEFTYPE.BIT5, "BIT5",
				DN_EC_T_DEFTYPE.BIT6, "BIT6",
				DN_EC_T_DEFTYPE.BIT7, "BIT7",
				DN_EC_T_DEFTYPE.BIT8, "BIT8",
				DN_EC_T_DEFTYPE.BIT9, "BIT9",
				DN_EC_T_DEFTYPE.BIT10, "BIT10",
				DN_EC_T_DEFTYPE.BIT11, "BIT11",
				DN_EC_T_DEFTYPE.BIT12, "BIT12",
				DN_EC_T_DEFTYPE.BIT13, "BIT13",
				DN_EC_T_DEFTYPE.BIT14, "BIT14",
				DN_EC_T_DEFTYPE.BIT15, "BIT15",
				DN_EC_T_DEFTYPE.BIT16, "BIT16",
				DN_EC_T_DEFTYPE.OCTETSTRING, "ARRAY_OF_BYTE",
				DN_EC_T_DEFTYPE.UNICODESTRING, "ARRAY_OF_UINT",
				DN_EC_T_DEFTYPE.ARRAY_OF_INT, "ARRAY_OF_INT",
				DN_EC_T_DEFTYPE.ARRAY_OF_SINT, "ARRAY_OF_SINT",
				DN_EC_T_DEFTYPE.ARRAY_OF_DINT, "ARRAY_OF_DINT",
				DN_EC_T_DEFTYPE.ARRAY_OF_UDINT, "ARRAY_OF_UDINT",
				DN_EC_T_DEFTYPE.ERROR_SETTING, "ERROR_SETTING",
				DN_EC_T_DEFTYPE.HISTORY, "HISTORY",
				DN_EC_T_DEFTYPE.HISTORY, "DIAGNOSIS_OBJECT",
				DN_EC_T_DEFTYPE.EXTERNAL_SYNC_STATUS, "EXTERNAL_SYNC_STATUS",
				DN_EC_T_DEFTYPE.EXTERNAL_SYNC_SETTINGS, "EXTERNAL_SYNC_SETTINGS",
				DN_EC_T_DEFTYPE.FSOEFRAME, "FSOEFRAME",
				DN_EC_T_DEFTYPE.FSOECOMMPAR, "FSOECOMMPAR"
			};

			// A fresh array each time, so callers cannot alter the table seen by later calls.
			return aMap;
		}

		/// <summary>
		/// Scans even indexes for the given value and returns the text beside it; a value absent
		/// from the table returns the DN_EC_T_DEFTYPE.NULL text. For example, OCTETSTRING yields
		/// "ARRAY_OF_BYTE".
		/// </summary>
		public static string TypeToString(DN_EC_T_DEFTYPE type)
		{
			// Set default
			string strType = DN_EC_T_DEFTYPE.NULL.ToString();

			// Create map
			object[] aMap = CreateMap();


			// Iterate over
			for (int i = 0; i < aMap.Length; i+=2)
			{
				// Check if match found
				if ((DN_EC_T_DEFTYPE)aMap[i] == type)
				{
					// Apply
					strType = (string)aMap[i+1];
					// Stops at the first match, so HISTORY always yields "HISTORY" and never the
					// later "DIAGNOSIS_OBJECT" entry.
					break;
				}
			}

			// Return string type
			return strType;
		}


		/// <summary>
		/// Scans odd indexes with an ordinal, case-sensitive compare; unknown text, null input and
		/// "NULL" itself all return DN_EC_T_DEFTYPE.NULL, so the result cannot tell them apart.
		/// "OCTETSTRING" gives NULL because the table text for that value is "ARRAY_OF_BYTE".
		/// </summary>
		public static DN_EC_T_DEFTYPE TypeFromString(string type)
		{
			// Set default
			DN_EC_T_DEFTYPE eType = DN_EC_T_DEFTYPE.NULL;
			
			// Create map
			object[] aMap = CreateMap();
			

			// Iterate over
			for (int i = 0; i < aMap.Length; i+=2)
			{
				// Check if match found
				if (((string) aMap[i+1]) == type)
				{
					// Apply
					eType = (DN_EC_T_DEFTYPE)aMap[i];
					// First match wins; both "HISTORY" and "DIAGNOSIS_OBJECT" map to HISTORY.
					break;
				}
			}

			// Return type
			return eType;
		}
	}


	/// <summary>
	/// The link parameter classes share no base type, so each variant is handled as a distinct
	/// class.
	/// </summary>
	public class DN_EC_T_LINK_PARMS_DEFAULT
	{
		public byte byReserved;

		public DN_EC_T_LINK_PARMS_DEFAULT()
		{
		}
	}


	public class DN_EC_T_LINK_PARMS_WINPCAP
	{
		/// <summary>
		/// Byte array left null; its length is not fixed here.
		/// </summary>
		public byte[] abyIpAddress;
		public string szAdapterId;
		public bool bFilterInput;

		public DN_EC_T_LINK_PARMS_WINPCAP()
		{
		}
	}

	public class DN_EC_T_LINK_PARMS_SOCKRAW
	{
		public string szAdapterName;
		public bool bDisableForceBroadcast;
		public bool bReplacePaddingWithNopCmd;
		public bool bUsePacketMmapRx;
		public bool bSetCoalescingParms;
		public bool bSetPromiscuousMode;

		public DN_EC_T_LINK_PARMS_SOCKRAW()
		{
		}
	}

	public class DN_EC_T_LINK_PARMS_BCMNETXTREME
	{
		public uint dwRxBuffers;
		public uint dwTxBuffers;

		public DN_EC_T_LINK_PARMS_BCMNETXTREME()
		{
		}
	}

	public class DN_EC_T_LINK_PARMS_DPDK
	{
		public uint dwPortId;
		public ushort wRxBufferCnt;
		public ushort wTxBufferCnt;
		public bool bDontCheckLinkStatus;
		public bool bSetPromiscuousMode;
		public bool bEalInitDeinitByApp;

		public DN_EC_T_LINK_PARMS_DPDK()
		{
		}
	}

	public class DN_EC_T_LINK_PARMS_INTELGBE
	{
		public ushort wRxBufferCnt;
		public ushort wRxBufferSize;
		public ushort wTxBufferCnt;
		public ushort wTxBufferSize;
		public bool bDisableLocks;
		public uint dwAutoNegTimeout;
		public bool bNotUseDmaBuffers;
		public bool bNoPhyCtrlOnConnect;

		public DN_EC_T_LINK_PARMS_INTELGBE()
		{
		}
	}

	public class DN_EC_T_LINK_PARMS_I8254X
	{
		public ushort wRxBufferCnt;
		public ushort wRxBufferSize;
		public ushort wTxBufferCnt;
		public ushort wTxBufferSize;
		public bool bDisableLocks;
		public uint dwAutoNegTimeout;
		public bool bNotUseDmaBuffers;

		public DN_EC_T_LINK_PARMS_I8254X()
		{
		}
	}

	public class DN_EC_T_LINK_PARMS_NDIS
	{
		public string szAdapterName;
		/// <summary>
		/// Null until assigned, with no length enforced.
		/// </summary>
		public byte[] abyIpAddress;
		public bool bDisablePromiscuousMode;
		public bool bDisableForceBroadcast;

		public DN_EC_T_LINK_PARMS_NDIS()
		{
		}
	}

	public class DN_EC_T_LINK_PARMS_REMOTE
	{
		public uint dwSocketType;
		/// <summary>
		/// The source and destination address arrays and abyMac all start null and must be assigned
		/// separately.
		/// </summary>
		public byte[] abySrcIpAddress;
		public ushort wSrcPort;
		public byte[] abyDstIpAddress;
		/// <summary>
		/// As a ushort the port ranges from 0 to 65535.
		/// </summary>
		public ushort wDstPort;
		public byte[] abyMac;
		public uint dwRxBufferCnt;

		public DN_EC_T_LINK_PARMS_REMOTE()
		{
		}
	}

	public class DN_EC_T_LINK_PARMS_TAP
	{
		public string szAdapterName;
		public string szAdapterGuid;
		/// <summary>
		/// Null after construction, like abyMac in the remote parameters.
		/// </summary>
		public byte[] abyMac;
		public uint dwRxBufferCnt;

		public DN_EC_T_LINK_PARMS_TAP()
		{
		}
	}

}
