using System;

/*-NOTES---------------------------------------------------------*/
/** @file
 * @brief Defines the structures and enumerations used by the
 *   .NET wrapper for the EC-Master.
 *
 * Description
 * The file provides the data structures that are required to call the
 * ECMaster library from the .NET application.
 *
 * The Structures and enumerations have corresponding definitions (native)
 * in eccommon.h, ecmaster.h and ecerror.h
 *
 * Ensure to keep these native definitions in sync
 */

namespace EcWrapperDotNet
{
    /*-DEFINES-------------------------------------------------------*/
    public class DN_ETHERNET_ADDRESS
    {
        /// <summary>
        /// The array starts out null and its length is not enforced here; whoever fills it decides
        /// how many bytes it holds.
        /// </summary>
        public byte[] b;
    }

    /// <summary>
    /// The inner wrapper mirrors the nesting of the native address type, so the address bytes are
    /// reached through sAddr.by.
    /// </summary>
    public class DN_EC_T_INNER_IPADDR
    {
        public byte[] by;
    }

    public class DN_EC_T_IPADDR
    {
        /// <summary>
        /// This starts out null, so code that reads an address has to check sAddr before it reads
        /// sAddr.by.
        /// </summary>
        public DN_EC_T_INNER_IPADDR sAddr;
    }

    /// <summary>
    /// Diagnostic object classes are named after their object index; every one starts with
    /// wSubIndex0, which holds the number of subentries.
    /// </summary>
    public class DN_EC_T_OBJ2002
    {
        public ushort wSubIndex0;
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
        /// <summary>
        /// This is written alongside the counters above it, and not read, when those counters are
        /// to be cleared.
        /// </summary>
        public uint dwClearCounters;
    }

    public class DN_EC_T_OBJ2003
    {
        public ushort wSubIndex0;
        public byte byRedEnabled;
        public ushort wNumOfMainSlaves;
        public ushort wNumOfRedSlaves;
        /// <summary>
        /// This is a byte and not a bool, following the field width of the native structure it
        /// mirrors.
        /// </summary>
        public byte byLineBreak;
    }

    public class DN_EC_T_OBJ2005
    {
        public ushort wSubIndex0;
        /// <summary>
        /// These arrays start out null; their lengths come from whatever code fills them and are
        /// not fixed here.
        /// </summary>
        public byte[] abyHardware;
        public byte[] abyRedHardware;
        public byte[] abyCfgSource;
        public byte[] abyCfgDestination;
    }

    /// <summary>
    /// The version fields are packed unsigned integers, so show them with the version layout of the
    /// native library and not as plain decimal.
    /// </summary>
    public class DN_EC_T_OBJ2020
    {
        public ushort wSubIndex0;
        public uint dwApplicationVersion;
        public uint dwMasterVersion;
        public uint dwMaxSlavesProcessedPerCycle;
        public uint dwEcatCmdTimeout;
        public uint dwEcatCmdMaxRetries;
        public uint dwBusCycleTimeUsec;
        public uint dwEoeTimeout;
        public uint dwFoeBusyTimeout;
        public uint dwMaxAcycFramesQueued;
        public uint dwMaxAcycCmdsPerFrame;
        public uint dwMaxBusSlave;
        public uint dwStateChangeDebug;
        /// <summary>
        /// This string is converted from native characters, so its length is not limited by this
        /// class.
        /// </summary>
        public string szDriverIdent;
        public bool bPollingModeActive;
        public bool bAllocSendFrameActive;
    }

    /// <summary>
    /// The Min and Max values only make sense next to the Act value of the same unit; clearing is
    /// signalled through wClearCounters.
    /// </summary>
    public class DN_EC_T_OBJ2200
    {
        public ushort wSubIndex0;
        public uint dwBytesPerSecondAct;
        public uint dwBytesPerSecondMin;
        public uint dwBytesPerSecondMax;
        public uint dwBytesPerCycleAct;
        public uint dwBytesPerCycleMin;
        public uint dwBytesPerCycleMax;
        public ushort wClearCounters;
    }

    /// <summary>
    /// Name patterns such as 3XXX stand for a range of object indexes, so one instance of this
    /// class describes one slave entry in that range.
    /// </summary>
    public class DN_EC_T_OBJ3XXX
    {
        public ushort wSubIndex0;
        /// <summary>
        /// Treat the fields below as meaningless unless this flag is true.
        /// </summary>
        public bool bEntryValid;
        public uint dwVendorID;
        public uint dwProductCode;
        public uint dwRevisionNo;
        public uint dwSerialNo;
        public string szDeviceName;
        public ushort wAutoIncAddr;
        public ushort wPhysAddr;
        public ushort wConfigPhysAddr;
        public ushort wAliasAddr;
        /// <summary>
        /// This holds per-port state packed into bits, not a single count, so decode it bit by bit.
        /// </summary>
        public ushort wPortState;
        public bool bDCSupport;
        public bool bDC64Support;
        public bool bMailboxSupport;
        public uint dwReqState;
        public uint dwCurState;
        public bool bErrFlagSet;
        public bool bEnableLinkMsgs;
        public uint dwErrorCode;
        public bool bSyncPulseActive;
        public uint dwDCSync0Period;
        public uint dwDCSync1Period;
        public uint dwSBErrorCode;
        /// <summary>
        /// The counter fields numbered 0 to 3 map one to one onto slave ports 0 to 3.
        /// </summary>
        public ushort wRxErrorCounter0;
        public ushort wRxErrorCounter1;
        public ushort wRxErrorCounter2;
        public ushort wRxErrorCounter3;
        public byte byFwdRxErrorCounter0;
        public byte byFwdRxErrorCounter1;
        public byte byFwdRxErrorCounter2;
        public byte byFwdRxErrorCounter3;
        public byte byEcatProcUnitErrorCounter;
        public byte byPDIErrorCounter;
        public ushort wMbxSupportedProtocols;
        public byte byLostLinkCounter0;
        public byte byLostLinkCounter1;
        public byte byLostLinkCounter2;
        public byte byLostLinkCounter3;
        public byte byFmmusSupported;
        public byte bySyncManagersSupported;
        public byte byRamSizeKb;
        public byte byPortDescriptor;
        public byte byESCType;
        public bool bSlaveIsOptional;
        public bool bSlaveIsPresent;
        public uint dwHotConnectGroupId;
        /// <summary>
        /// This is unsigned, so a negative time difference would show up as a very large value
        /// unless the native side encodes the sign some other way.
        /// </summary>
        public uint dwSystemTimeDifference;
        /// <summary>
        /// The offset and size pairs locate the slave's data inside the process image; for example,
        /// offset 96 with size 16 covers 96 up to but not including 112, in the unit the native
        /// side uses.
        /// </summary>
        public uint dwPdOffsIn;
        public uint dwPdSizeIn;
        public uint dwPdOffsOut;
        public uint dwPdSizeOut;
    }

    /// <summary>
    /// One instance describes one configured slave; szType and szName are strings converted from
    /// fixed native buffers.
    /// </summary>
    public class DN_EC_T_OBJ8XXX
    {
        public ushort wSubIndex0;
        public ushort wFixedStationAddr;
        public string szType;
        public string szName;
        public uint dwDeviceType;
        public uint dwVendorID;
        public uint dwProductCode;
        public uint dwRevision;
        public uint dwSerial;
        public ushort wMailboxOutSize;
        public ushort wMailboxInSize;
        public byte byLinkPreset;
        /// <summary>
        /// These are raw flag bits taken straight from the native side; no meaning is assigned to
        /// them here.
        /// </summary>
        public byte byFlags;
    }

    public class DN_EC_T_OBJ9XXX
    {
        public ushort wSubIndex0;
        public ushort wFixedStationAddr;
        public uint dwVendorID;
        public uint dwProductCode;
        public uint dwRevision;
        public uint dwSerial;
        public ushort wDLStatus;
    }

    /// <summary>
    /// The four ConnPort and CRC fields are indexed by port number 0 to 3, so they follow the same
    /// order as the port numbering.
    /// </summary>
    public class DN_EC_T_OBJAXXX
    {
        public ushort wSubIndex0;
        public ushort wALStatus;
        public ushort wALControl;
        public ushort wLastALStatusCode;
        public byte byLinkConnStatus;
        public byte byLinkControl;
        public ushort wFixedAddressConnPort0;
        public ushort wFixedAddressConnPort1;
        public ushort wFixedAddressConnPort2;
        public ushort wFixedAddressConnPort3;
        public uint dwCRCErrorCounterPort0;
        public uint dwCRCErrorCounterPort1;
        public uint dwCRCErrorCounterPort2;
        public uint dwCRCErrorCounterPort3;
        public uint dwCyclicWCErrorCounter;
        public uint dwSlaveNotPresentCounter;
        public uint dwAbnormalStateCounter;
        /// <summary>
        /// Byte-wide flag: 0 means false and any other value means true, matching the native field
        /// width.
        /// </summary>
        public byte bDisableAutomaticLinkControl;
    }

    public class DN_EC_T_OBJF000
    {
        public ushort wSubIndex0;
        public ushort wIndexDistance;
        public ushort wMaxModuleCnt;
        public uint dwGeneralCfg;
        public uint dwGeneralInfo;
    }

    /// <summary>
    /// Up to wSubIndex0 entries of awStationAddr are meaningful; the array itself may be null or
    /// longer than that.
    /// </summary>
    public class DN_EC_T_OBJF02X
    {
        public ushort wSubIndex0;
        public ushort[] awStationAddr;
    }

    public class DN_EC_T_OBJF04X
    {
        public ushort wSubIndex0;
        public ushort[] awStationAddr;
    }

    #region Notification defines

    /*-DEFINES-------------------------------------------------------*/
    public class DN_EC_T_SLAVE_PROP
    {
        /// <summary>
        /// This is the address to compare with wStationAddress in the entry lists below, and not
        /// wAutoIncAddr.
        /// </summary>
        public ushort wStationAddress;  /**< Fixed station address */
        public ushort wAutoIncAddr;     /**< Auto-increment address */
        public String achName;          /**< Slave name */
    }

    /** \brief EC_T_NOTIFYPARMS represents the EtherCAT master message format used when returning a message from the master. */
    public class DN_EC_T_NOTIFYPARMS
    {
        /// <summary>
        /// Leave this as it is; it is passed back unchanged for the native side's own use.
        /// </summary>
        public IntPtr pCallerData;              /**< Caller data - only for master internal use */
        /// <summary>
        /// May be IntPtr.Zero when a notification has no context data; check before reading
        /// dwInBufSize bytes from it.
        /// </summary>
        public IntPtr pbyInBuf;                 /**< [in]  notification context data - or NULL */
        public uint dwInBufSize;                /**< [in]  notification context data buffer size */
        public IntPtr pbyOutBuf;                /**< [out] notification response data */
        public uint dwOutBufSize;               /**< [out] notification response data buffer size */
        /// <summary>
        /// Despite the pointer-style prefix, this is a plain uint that holds the byte count written
        /// into pbyOutBuf, which must not exceed dwOutBufSize.
        /// </summary>
        public uint pdwNumOutData;              /**< [out] number of output bytes, set by the callback implementation */
    }


    /** \brief Describes a masters working counter error. */
    public class DN_EC_T_WKCERR_DESC
    {
        public DN_EC_T_SLAVE_PROP SlaveProp;
        public byte byCmd;          /**< [out] EtherCAT datagram identifier */
        /// <summary>
        /// Reserved bytes, kept only so the fields line up with the native structure.
        /// </summary>
        public byte[] byRsvd;

        public uint dwAddr;         /**< [out] physical address or offset */
        public ushort wWkcSet;      /**< [out] expected working counter */
        public ushort wWkcAct;      /**< [out] actual working counter */
        public uint dwTaskId;       /**< [out] task id of the task which was running when the error was detected */
        /// <summary>
        /// Always 0 here, as the field's own comment says.
        /// </summary>
        public ushort wMsuId;       /**< [out] moved bus units (currently always 0 since no support) */
    }


    /** \brief Describes a frame response error */
    public class DN_EC_T_FRAME_RSPERR_DESC
    {
        public bool bIsCyclicFrame;                          /**< [out] set if the frame causing this notification was a cyclic frame. */
        public DN_EC_T_FRAME_RSPERR_TYPE EErrorType;    /**< [out] of type EC_T_FRAME_RSPERR_TYPE. */
        /// <summary>
        /// Both header indexes are stored plus one, so the value 3 means header index 2, and 0 is
        /// free to mean no header.
        /// </summary>
        public byte byEcCmdHeaderIdxSet;        /**< [out] expected EtherCAT command header index + 1 */
        public byte byEcCmdHeaderIdxAct;        /**< [out] actual EtherCAT command header index + 1 */
        public ushort wCycFrameNum;             /**< [out] index of cyclic frame */
        public uint dwTaskId;                   /**< [out] task id of the task which was running when the error was detected */
    }


    /** \brief Describes an initialization commands error. */
    public class DN_EC_T_INITCMD_ERR_DESC
    {
        public DN_EC_T_SLAVE_PROP SlaveProp;
        public string achStateChangeName;   /**< [out] name of invalid state change */
        public DN_EC_T_INITCMD_ERR_TYPE EErrorType;     /**< [out] error type */

        /// <summary>
        /// Null or empty when the command text would be longer than 64 characters.
        /// </summary>
        public string szComment;            /**< [out] string describing the command if max string length of 64 chars is not exceeded */
    }

    /** \brief Describes an slave error. */
    public class DN_EC_T_SLAVE_ERROR_INFO_DESC
    {
        public DN_EC_T_SLAVE_PROP SlaveProp;
        public ushort wStatus;
        public ushort wStatusCode;
    }

    /** \brief Describes a slave error entry. */
    public class DN_EC_T_SLAVES_ERROR_DESC_ENTRY
    {
        public ushort wStationAddress;
        public ushort wStatus;
        public ushort wStatusCode;
        public ushort wRes;
    }

    /** \brief Provides slaves error information. Used for EC_NOTIFY_ALL_SLAVES_SYNC (only changes) and EC_NOTIFY_SLAVE_ERROR_STATUS_INFO (status info) */
    public class DN_EC_T_SLAVES_ERROR_DESC
    {
        /// <summary>
        /// Read only wCount entries of the array, which may be longer than that or null when wCount
        /// is 0.
        /// </summary>
        public ushort wCount;               /**< [out] number of slave error descriptions following */
        public ushort wRes;                 /**< [out] reserved value */
        /// <summary>
        /// Entries past wCount carry no data.
        /// </summary>
        public DN_EC_T_SLAVES_ERROR_DESC_ENTRY[] SlaveError;
    }

    /** \brief Describes slave mailbox SDO abort. */
    public class DN_EC_T_MBOX_SDO_ABORT_DESC
    {
        public DN_EC_T_SLAVE_PROP SlaveProp;

        public uint dwErrorCode;        /**< [out] abort errorcode */
        public ushort wObjIndex;        /**< [out] object index */
        /// <summary>
        /// Together with wObjIndex this gives the object entry that was aborted, for example index
        /// 0x6040 subindex 0.
        /// </summary>
        public byte bySubIndex;         /**< [out] object subindex */
    }

    /** \brief Describes slave mailbox FOE abort. */
    public class DN_EC_T_MBOX_FOE_ABORT_DESC
    {
        public DN_EC_T_SLAVE_PROP SlaveProp;
        public uint dwErrorCode;         /**< [out] abort errorcode */
        public string achErrorString;    /**< [out] error string describing the error */
    }

    /** \brief Describes slave invalid mailbox data. */
    public class DN_EC_T_MBXRCV_INVALID_DATA_DESC
    {
        public DN_EC_T_SLAVE_PROP SlaveProp;
    }

    /** \brief Describes potential problems during the PDO cycle. EC_T_NOTIFY_PDIWATCHDOG */
    public class DN_EC_T_PDIWATCHDOG_DESC
    {
        public DN_EC_T_SLAVE_PROP SlaveProp;
    }

    /** \brief EC_T_NOTIFY_SLAVE_NOTSUPPORTED */
    public class DN_EC_T_SLAVE_NOTSUPPORTED_DESC
    {
        public DN_EC_T_SLAVE_PROP SlaveProp;
    }

    /** \brief EC_T_NOTIFY_SLAVE_UNEXPECTED_STATE */
    public class DN_EC_T_SLAVE_UNEXPECTED_STATE_DESC
    {
        public DN_EC_T_SLAVE_PROP SlaveProp;
        /// <summary>
        /// These two values differ whenever this notification fires; compare them to see which way
        /// the state went.
        /// </summary>
        public DN_EC_T_STATE curState;             /**< [out] current state */
        public DN_EC_T_STATE expState;             /**< [out] expected state */
    }

    /** \brief EC_T_NOTIFY_ALL_SLAVES_UNEXPECTED_STATE */
    public class DN_EC_T_SLAVES_UNEXPECTED_STATE_DESC_ENTRY
    {
        public ushort wStationAddress;
        public DN_EC_T_STATE curState;             /**< [out] current state */
        public DN_EC_T_STATE expState;             /**< [out] expected state */
    }

    /** \brief EC_T_NOTIFY_ALL_SLAVES_UNEXPECTED_STATE */
    public class DN_EC_T_SLAVES_UNEXPECTED_STATE_DESC
    {
        /// <summary>
        /// Read only wCount entries of SlaveStates; the array may be null when the count is 0.
        /// </summary>
        public ushort wCount;               /**< [out] number of unexpected state descriptions following */
        public ushort wRes;                 /**< [out] reserved value */
        public DN_EC_T_SLAVES_UNEXPECTED_STATE_DESC_ENTRY[] SlaveStates;
    }

    /** \brief EC_T_NOTIFY_EEPROM_CHECKSUM_ERROR */
    public class DN_EC_T_EEPROM_CHECKSUM_ERROR_DESC
    {
        public DN_EC_T_SLAVE_PROP SlaveProp;
    }

    /** \brief EC_T_NOTIFY_EEPROM_NO_ACCESS */
    public class DN_EC_T_EEPROM_ACCESS_DENIED_DESC
    {
        public DN_EC_T_SLAVE_PROP SlaveProp;
        public DN_EC_T_SLAVE_PROP SlavePropParent;
        /// <summary>
        /// This is the port number on the parent slave, using the same numbering as the
        /// EC_SLAVEPORT_x values.
        /// </summary>
        public ushort wPortAtParent;
    }

    /** \brief Describes a slave identification timeout */
    public class DN_EC_T_SLAVE_IDENT_TIMEOUT_DESC
    {
        public DN_EC_T_SLAVE_PROP SlaveProp;
        public DN_EC_T_SLAVE_PROP SlavePropParent;
        public ushort wPortAtParent;
    }

    /** \brief EC_T_NOTIFY_JUNCTION_RED_CHANGE */
    public class DN_EC_T_JUNCTION_RED_CHANGE_DESC
    {
        public DN_EC_T_SLAVE_PROP SlaveProp;
        public bool bLineBreak;
        public ushort wPort;
    }

    /** \brief EC_T_NOTIFY_REF_CLOCK_PRESENCE_CHANGE */
    public class DN_EC_T_REFCLOCK_PRESENCE_NTFY_DESC
    {
        public bool bPresent;
        public DN_EC_T_SLAVE_PROP SlaveProp;
    }

    /** \brief EC_T_NOTIFY_DC_SYNC */
    public class DN_EC_T_DC_SYNC_NTFY_DESC
    {
        /// <summary>
        /// These fields are uints used as true or false, where any value other than 0 means true,
        /// following the native layout.
        /// </summary>
        public uint IsInSync;
        /// <summary>
        /// Gives the sign of dwDeviation, which is itself unsigned; for example IsNegative 1 with
        /// deviation 250 stands for minus 250.
        /// </summary>
        public uint IsNegative;
        public uint dwDeviation;
        public DN_EC_T_SLAVE_PROP SlaveProp;
    }

    /** \brief EC_T_NOTIFY_DCM_SYNC */
    public class DN_EC_T_DCM_SYNC_NTFY_DESC
    {
        public uint IsInSync;
        /// <summary>
        /// These are signed nanosecond control errors; Avg and Max summarise the series that Cur
        /// belongs to.
        /// </summary>
        public int nCtlErrorNsecCur;
        public int nCtlErrorNsecAvg;
        public int nCtlErrorNsecMax;
    }

    /** \brief EC_T_NOTIFY_DCX_SYNC */
    public class DN_EC_T_DCX_SYNC_NTFY_DESC
    {
        public uint IsInSync;
        public int nCtlErrorNsecCur;
        public int nCtlErrorNsecAvg;
        public int nCtlErrorNsecMax;
        /// <summary>
        /// A 64-bit signed difference, so it keeps its sign where the uint deviation fields above
        /// cannot.
        /// </summary>
        public long nTimeStampDiff;
        public uint dwErrorCode;
    }

    /** \brief EC_T_NOTIFY_SLAVE_STATECHANGED */
    public class DN_EC_T_SLAVE_STATECHANGED_NTFY_DESC
    {
        public DN_EC_T_SLAVE_PROP SlaveProp;
        public DN_EC_T_STATE newState; /* new state */
    }

    /** \brief Slave state changed notification entry. */
    public class DN_EC_T_SLAVES_STATECHANGED_NTFY_DESC_ENTRY
    {
        public ushort wStationAddress;
        /// <summary>
        /// The raw state byte, unlike the DN_EC_T_STATE enum used in the single-slave notification.
        /// </summary>
        public byte byState; /* new state */
    }

    /** \brief EC_T_NOTIFY_ALL_SLAVES_STATECHANGED */
    public class DN_EC_T_SLAVES_STATECHANGED_NTFY_DESC
    {
        /// <summary>
        /// Read only wCount entries of SlaveStates.
        /// </summary>
        public ushort wCount;                  /**< [out] number of state changed descriptions following */
        public DN_EC_T_SLAVES_STATECHANGED_NTFY_DESC_ENTRY[] SlaveStates;
    }

    /** \brief Describes frame losses after a slave was detected */
    public class DN_EC_T_FRAMELOSS_AFTER_SLAVE_NTFY_DESC
    {
        public DN_EC_T_SLAVE_PROP SlaveProp;
        public ushort wPort;                /**< [out] Port of EtherCAT slave. The values EC_SLAVEPORT_x are defined in EcType.h */
    }

    /** \brief EC_T_NOTIFY_BAD_CONNECTION */
    public class DN_EC_T_BAD_CONNECTION_NTFY_DESC
    {
        public DN_EC_T_SLAVE_PROP SlavePropParent;
        public ushort wPortAtParent;        /**< [out] Port of EtherCAT slave. The values EC_SLAVEPORT_x are defined in EcType.h */
        public DN_EC_T_SLAVE_PROP SlavePropChild;
        public ushort wPortAtChild;         /**< [out] Port of EtherCAT slave. The values EC_SLAVEPORT_x are defined in EcType.h */
    }

    /** \brief Describes a communication timeout */
    public class DN_EC_T_COMMUNICATION_TIMEOUT_NTFY_DESC
    {
        public bool bMainTapPortIn;
        public bool bMainTapPortOut;
    }

    /** \brief Describes the tap link status */
    public class DN_EC_T_TAP_LINK_STATUS_NTFY_DESC
    {
        public bool bLinkConnected;     /**< [out] Link status */
    }

    /** \brief Describes a bus scan status */
    public class DN_EC_T_SB_STATUS_NTFY_DESC
    {
        public uint dwResultCode;        /**< [out] Result code */
        public uint dwSlaveCount;        /**< [out] Number of slaves connected */
    }

    /** \brief Notifies of a configuration change. If the EC_T_NOTIFY_CONFIG_LOAD_NTFY_DESC.dwCnfType is set to
    *          return of provided configuration data, then the application is responsible of freeing the returned
    *          data buffer. The allocation takes place in EtherCAT master. The free should take place if the function
    *          called by the EtherCAT master through the notification callback function EC_CNFTYPE_ENI.
    *  @param poNfyDesc (in/out) Notification object of type EC_T_NOTIFY_CONFIG_LOAD_NTFY_DESC.
    */
    public class DN_EC_T_CONFIG_LOAD_NTFY_DESC
    {
        /// <summary>
        /// When this asks for configuration data to be returned, the buffer at pbyCnfData is
        /// allocated natively and the application must free it.
        /// </summary>
        public uint dwCnfType;          /* in: configuration type (ENI all or individual slave) */
        /// <summary>
        /// This is native memory; the managed object does not own it and does not free it.
        /// </summary>
        public IntPtr pbyCnfData;       /* in: configuration data buffer (e.g. ENI XML data) */
        public uint dwCnfDataLen;       /* in: configuration data length in bytes */
    }

    /** \brief Describes a slave-to-slave mismatch */
    public class DN_EC_T_SB_MISMATCH_DESC
    {
        public ushort wPrevFixedAddress;    /**< [out] FixedAddress of EtherCAT slave (previous) which reports the error. */
        public ushort wPrevPort;            /**< [out] Port of EtherCAT slave (previous) which reports the error. */

        public ushort wPrevAIncAddress;                     /**< [out] slave auto increment slave number of previous slave who reports the error. */

        public ushort wBusAIncAddress; /**< [out] slave auto increment slave number as available on the current bus */
        public uint dwBusVendorId;      /**< [out] Vendor ID as available on the current bus */
        public uint dwBusProdCode;      /**< [out] Product code as available on the current bus */
        public uint dwBusRevisionNo;    /**< [out] Revision number as available on the current bus */
        public uint dwBusSerialNo;      /**< [out] Serial number as available on the current bus */
        public ushort wBusFixedAddress;     /**< [out] fixed station address as available on the current bus */
        public bool bIdentificationError;                /**< [out] If set to true, the slave identification failed */
        /// <summary>
        /// Read this value only when bIdentificationError is set; wIdentificationVal and
        /// wIdentificationValExpected give the value found and the value expected at this address.
        /// </summary>
        public ushort wIdentificationAdo;   /**< [out] Address offset where the application can write a value for identification */
        public ushort wIdentificationVal;   /**< [out] The value that is available at the wIdentificationAdo address */
        public ushort wIdentificationValExpected;   /**< [out] The value that was expected at the wIdentificationAdo address */
        public ushort wCfgFixedAddress;     /**< [out] FixedAddress as defined in ENI */
        public ushort wCfgAIncAddress;      /**< [out] AI address as defined in ENI */
        public uint dwCfgVendorId;      /**< [out] Vendor ID as configured (ENI) */
        public uint dwCfgProdCode;      /**< [out] Product code as configured (ENI) */
        public uint dwCfgRevisionNo;    /**< [out] Revision number as configured (ENI) */
        public uint dwCfgSerialNo;      /**< [out] Serial number as configured (ENI) */
    }

    /** \brief Describes line crossed description */
    public class DN_EC_T_LINE_CROSSED_DESC
    {
        public DN_EC_T_SLAVE_PROP SlaveProp;
        public ushort wInputPort;                                    /**< [out] Slave port where the line crossing cable is attached. The values EC_SLAVEPORT_x are defined in EcType.h */
    }

    /** \brief Describes HC detect all group notify result*/
    public class DN_EC_T_HC_DETECTALLGROUP_NTFY_DESC
    {
        public uint dwResultCode;       /**< [out] Error code. */
        public uint dwGroupCount;              /**< [out] number of consecutive hot connect groups. */
        public uint dwGroupsPresent;           /**< [out] number of detected hot connect groups. */
        /// <summary>
        /// Holds at most 32 groups as bits; use adwGroupMask when dwGroupCount is larger.
        /// </summary>
        public uint dwGroupMask;               /**< [out] Bitmask of consecutive hot connect groups. Used for legacy discovery only */
        /// <summary>
        /// Bit n of word n/32 stands for group n; for example group 40 is bit 8 of word 1.
        /// </summary>
        public uint[] adwGroupMask;
    }

    /** \brief Describes raw command response notification */
    public class DN_EC_T_RAWCMDRESPONSE_NTFY_DESC
    {
        /// <summary>
        /// This matches the ID given when the raw command was sent, so the application can link the
        /// reply to its request.
        /// </summary>
        public uint dwInvokeId;        /**< [out] ID that was received within EC_T_SENDRAWCOMMAND_PARMS::dwInvokeId. */
        public uint dwResult;          /**< [out] Error code. */
        public uint dwWkc;             /**< [out] EtherCAT working counter */
        public uint dwCmdIdx;          /**< [out] EtherCAT command index for debugging */
        public uint dwAddr;            /**< [out] logical address */
        /// <summary>
        /// This is the number of bytes that can be read at pbyData, which points to native memory
        /// valid only while the notification is being handled.
        /// </summary>
        public uint dwLength;          /**< [out] number of octets available at \ref pbyData */
        public IntPtr pbyData;         /**< [out] raw EtherCAT data */
    }

    /** \brief Describes TX PDO notification */
    public class DN_EC_T_TX_PDO_NTFY_DESC
    {
        /// <summary>
        /// Although named with a w prefix, this field and wLen are uint.
        /// </summary>
        public uint wPhysAddr;         /**< [out] FMMU logical address */
        public uint dwNumber;          /**< [out] Number of sent frame. This value will be incremented for each sent frame. */
        /// <summary>
        /// This is the number of bytes readable at pbyData.
        /// </summary>
        public uint wLen;              /**< [out] number of octets available within \ref pbyData */
        public IntPtr pbyData;         /**< [out] raw EtherCAT data */
    }

    /** \brief Describes a state change event */
    public class DN_EC_T_STATECHANGE
    {
        public DN_EC_T_STATE oldState;
        public DN_EC_T_STATE newState;
    }

    /** \brief Describes a slave register transfer notification */
    public class DN_EC_T_SLAVEREGISTER_TRANSFER_NTFY_DESC
    {
        public uint dwTferId;          /**< [out] Transfer ID (returned by asynchronous functions). */
        public uint dwResult;          /**< [out] Transfer result. */
        public bool bRead;             /**< [out] read (TRUE) or write (FALSE) access. */
        public ushort wFixedAddr;      /**< [out] EtherCAT slave physical address (fixed address). */
        /// <summary>
        /// This is the only field marked [in]; it carries the register offset that the transfer was
        /// made at.
        /// </summary>
        public ushort wRegisterOffset; /**< [in]  the logical address offset*/
        /// <summary>
        /// This is the number of bytes readable at pbyData; for a write, the data may not be filled
        /// in.
        /// </summary>
        public ushort wLen;            /**< [out] number of octets available at \ref pbyData */
        public IntPtr pbyData;         /**< [out] EtherCAT slave register content. */
        public ushort wWkc;            /**< [out] EtherCAT working counter. */
    }

    /** \brief Describes a port operation notification */
    public class DN_EC_T_PORT_OPERATION_NTFY_DESC
    {
        public uint dwTferId;          /**< [out] Transfer ID */
        public uint dwResult;          /**< [out] Transfer result */
        public DN_EC_T_SLAVE_PROP SlaveProp;        /**< [out] EtherCAT slave properties. Currently only wStationAddress  */
        /// <summary>
        /// Packed per-port bits covering ports D down to A, two bits for each port.
        /// </summary>
        public ushort wPortStateOld;    /**< [out] State of Port D:A 1:1 1:1 */
        public ushort wPortStateNew;    /**< [out] State of Port D:A 1:1 1:1 */
    }


    /** \brief Describes a slave identification notification */
    public class DN_EC_T_SLAVE_IDENTIFICATION_NTFY_DESC
    {
        public uint dwTferId;          /**< [out] Transfer ID */
        public uint dwResult;          /**< [out] Transfer result */
        public DN_EC_T_SLAVE_PROP SlaveProp;                 /**< [out] EtherCAT slave properties. Currently only wStationAddress  */
        public ushort wAdo;            /**< [out] ADO logical address */
        public ushort wValue;          /**< [out] Value */
    }

    /** \brief Describes a forced process data */
    public class DN_EC_T_RELEASE_FORCED_PROCESSDATA_NTFY_DESC
    {
        public bool bOutput;           /**< [out] Direction, TRUE for outputs, FALSE for inputs */
        public uint dwOffset;          /**< [out] Process data address offset */
        /// <summary>
        /// Measured in bits, starting from dwOffset within the input or output image chosen by
        /// bOutput.
        /// </summary>
        public ushort wBitLength;      /**< [out] Length of forced process data */
    }

    /** \brief Describes a slave presence property */
    public class DN_EC_T_SLAVE_PRESENCE_NTFY_DESC
    {
        public ushort wStationAddress; /** EtherCAT fixed slave address */
        /// <summary>
        /// Byte-wide flag: 0 means absent and any other value means present.
        /// </summary>
        public byte bPresent;           /* presence flag */
    }

    /** \brief Describes a slave presence properties for EC_NOTIFY_ALL_SLAVES_PRESENCE_CHANGE */
    public class DN_EC_T_SLAVES_PRESENCE_NTFY_DESC
    {
        /// <summary>
        /// Read only wCount entries of SlavePresence.
        /// </summary>
        public ushort wCount;           /**< [out] number of slave presence properties following */
        public DN_EC_T_SLAVE_PRESENCE_NTFY_DESC[] SlavePresence;
    }
    #endregion

    #region Slave-to-Slave mailbox communication
    /** \brief Defines slave-to-slave mailbox communication error */
    public class DN_EC_T_S2SMBX_ERROR_DESC
    {
        public DN_EC_T_SLAVE_PROP SlaveProp; /**< [out] Source EtherCAT slave properties */
        public ushort wTargetFixedAddress;  /**< [out] Target EtherCAT slave physical address (fixed address). */
        public uint dwErrorCode;            /**< [out] Slave-to-Slave mailbox error. */
    }
    #endregion

    /** \brief Describes a slave info request*/
    public class DN_EC_T_SB_SLAVEINFO_REQ_DESC
    {
        public DN_EC_T_eINFOENTRY eInfoEntry;   /**< [out] Slave info entry */
        public ushort wAutoIncAddress;              /**< [out] Slave auto increment address */
    }

    /** \brief Describes a slave info result*/
    public class DN_EC_T_SB_SLAVEINFO_RES_DESC
    {
        public DN_EC_T_eINFOENTRY eInfoEntry;   /**< [out] Slave info entry */
        public uint dwInfoLength;               /**< [out] Length of the info entry */
        public IntPtr pbyInfo;                  /**< [out] Slave info */
    }


    /** \brief Describes slave error counters, link lost etc. */
    public class DN_EC_T_SLVSTATISTICS_DESC
    {
        /// <summary>
        /// Each of these arrays is indexed by port 0 to 3, with one byte taken from the low or high
        /// byte of that port's register.
        /// </summary>
        public byte[] abyInvalidFrameCnt;     /**< [out] EC_SLVREG_RXERRPORT0_B.0 .. EC_SLVREG_RXERRPORT3_B.0 */
        public byte[] abyRxErrorCnt;          /**< [out] EC_SLVREG_RXERRPORT0_B.1 .. EC_SLVREG_RXERRPORT3_B.1 */
        public byte[] abyFwdRxErrorCnt;       /**< [out] EC_SLVREG_FWDRXERRPORT0 .. EC_SLVREG_FWDRXERRPORT3 */

        public byte byProcessingUnitErrorCnt;   /**< [out] EC_SLVREG_ECATPROCERRCNT */
        public byte byPdiErrorCnt;              /**< [out] EC_SLVREG_PDIERRCNT */
        public ushort wAlStatusCode;            /**< [out] EC_SLVREG_ALSTATUSCODE */

        public byte[] abyLostLinkCnt;         /**< [out] EC_SLVREG_ECATLOSTLINK_PORT0 .. EC_SLVREG_ECATLOSTLINK_PORT3 */

        /// <summary>
        /// Compare with qwChangeTime: when the two are equal, the change was spotted in the latest
        /// read.
        /// </summary>
        public ulong qwReadTime;                /**< [out] This is the time when the EtherCAT links where read in order to compute the statistics */
        public ulong qwChangeTime;              /**< [out] This is the time of the last detected change on the network */
    }

    /** \brief EtherCAT slave COE communication parameter */
    public class DN_EC_T_CFG_SLAVE_INFO
    {
        public uint dwSlaveId;                  /**< [out] EtherCAT slave ID */
        public string abyDeviceName;            /**< [out] Device name */

        public uint dwHCGroupIdx;               /**< [out] HotConnect group index */
        public bool bIsPresent;                  /**< [out] TRUE if slave is present, otherwise FALSE */
        public bool bIsHCGroupPresent;           /**< [out] TRUE if slave hot connect group is present, otherwise FALSE */
        public uint dwVendorId;                 /**< [out] EtherCAT slave Vendor ID */
        public uint dwProductCode;              /**< [out] EtherCAT slave product code */
        public uint dwRevisionNumber;           /**< [out] EtherCAT slave revision number */
        public uint dwSerialNumber;             /**< [out] EtherCAT slave serial number */
        /// <summary>
        /// Upper 16 bits of the device ID; for example a device ID of 0x03E90000 gives station
        /// address 0x03E9.
        /// </summary>
        public ushort wStationAddress;              /**< [out] EtherCAT slave fixed address (upper 16 bit of dwDevId) */
        public ushort wAutoIncAddress;              /**< [out] EtherCAT slave autoincrement address */

        public uint dwPdOffsIn;                 /**< [out] EtherCAT slave input process data offset */
        public uint dwPdSizeIn;                 /**< [out] EtherCAT slave input process data size */
        public uint dwPdOffsOut;                /**< [out] EtherCAT slave output process data offset */
        public uint dwPdSizeOut;                /**< [out] EtherCAT slave output process data size */
        /// <summary>
        /// Each additional FMMU pair is zero when that mapping does not exist, so check the size
        /// before using the offset.
        /// </summary>
        public uint dwPdOffsIn2;                /**< [out] EtherCAT FMMU2 slave input process data offset, otherwise zero */
        public uint dwPdSizeIn2;                /**< [out] EtherCAT FMMU2 slave input process data size, otherwise zero. */
        public uint dwPdOffsOut2;               /**< [out] EtherCAT slave output process data offset of an additional mapping, otherwise zero */
        public uint dwPdSizeOut2;               /**< [out] EtherCAT slave output process data size of an additional mapping, otherwise zero */
        public uint dwPdOffsIn3;                /**< [out] EtherCAT FMMU3 slave input process data offset, otherwise zero */
        public uint dwPdSizeIn3;                /**< [out] EtherCAT FMMU3 slave input process data size, otherwise zero */
        public uint dwPdOffsOut3;               /**< [out] EtherCAT slave output process data offset of an additional mapping, otherwise zero */
        public uint dwPdSizeOut3;               /**< [out] EtherCAT slave output process data size of an additional mapping, otherwise zero */
        public uint dwPdOffsIn4;                /**< [out] EtherCAT FMMU4 slave input process data offset, otherwise zero */
        public uint dwPdSizeIn4;                /**< [out] EtherCAT FMMU4 slave input process data size, otherwise zero */
        public uint dwPdOffsOut4;               /**< [out] EtherCAT slave output process data offset of an additional mapping, otherwise zero */
        public uint dwPdSizeOut4;               /**< [out] EtherCAT slave output process data size of an additional mapping, otherwise zero */

        public uint dwMbxSupportedProtocols;    /**< [out] Supported mailbox protocols (EC_MBOXPROT_xxx) */
        public uint dwMbxOutSize;               /**< [out] Standard mailbox RX length (write) in octets */
        public uint dwMbxInSize;                /**< [out] Standard mailbox TX length (read) in octets */
        /// <summary>
        /// The numbered 2 fields hold the bootstrap mailbox sizes; the plain fields hold the
        /// standard mailbox sizes.
        /// </summary>
        public uint dwMbxOutSize2;              /**< [out] Bootstrap mailbox RX length (write) in octets */
        public uint dwMbxInSize2;               /**< [out] Bootstrap mailbox TX length (read) in octets */
        public bool bDcSupport;                  /**< [out] DC support for this slave */

        public ushort wNumProcessVarsInp;           /**< [out] Number process variables in the slaves input process data */
        public ushort wNumProcessVarsOutp;          /**< [out] Number process variables in the slaves output process data */
        public ushort wPrevStationAddress;          /**< [out] The address of the previous slave. */
        public ushort wPrevPort;                    /**< [out] The port of the previous slave. */
        public ushort wIdentifyAdo;                 /**< [out] ADO of slave which identifies the slave in the S2S mismatch detection. */
        public ushort wIdentifyData;                /**< [out] Identification value of the slave in the S2S mismatch detection. */
        public byte byPortDescriptor;               /**< [out] port configuration of junction slaves*/
        /// <summary>
        /// These arrays are indexed by sync unit and their lengths come from whatever code fills
        /// them.
        /// </summary>
        public ushort[] wWkcStateDiagOffsIn;        /**< [out] Offsets in input process data for the WKC state change of a slave */
        public ushort[] wWkcStateDiagOffsOut;       /**< [out] Offsets in output process data for the WKC state change of a slave */
        public ushort[] awMasterSyncUnitIn;          /**< [out] Master sync unit responsible for the input pd of the slave */
        public ushort[] awMasterSyncUnitOut;         /**< [out] Master sync unit responsible for the output pd of the slave */
        public bool bDisabled;                   /**< [out] Slave is disabled (see ENI Slave->Info->Disabled). */
        public bool bDisconnected;               /**< [out] Slave disconnected (see ENI Slave->Info->Physics). */
        public bool bExtended;                   /**< [out] the slave is extended */
        public bool bDcReferenceClock;           /**< [out] The slave is a reference clock */
        public bool bDcPotentialRefClock;        /**< [out] The slave is capable to act as reference clock */
        /// <summary>
        /// A value of zero means the SYNC0 signal, or SYNC1 below, is off and not a period of zero.
        /// </summary>
        public uint dwDcCycleTime0;             /**< [out] SYNC0 interval or zero if no SYNC0 signal is enabled (see ENI Slave->Dc->CycleTime0). */
        public uint dwDcCycleTime1;             /**< [out] SYNC1 interval or zero if no SYNC1 signal is enabled (see ENI Slave->Dc->CycleTime1). */
        /// <summary>
        /// Signed, so a negative value places SYNC0 before the start of the cycle.
        /// </summary>
        public int nDcShiftTime;                /**< [out] The time offset of the synchronous output (SYNC0) after the start of the cycle in [ns] */
    }
    public class DN_EC_T_PROFILE_CHANNEL_INFO
    {
        /// <summary>
        /// LSB holds the channel count, at most 15 per data type, and MSB holds the profile number;
        /// for example 0x0203 means profile 2 with 3 channels.
        /// </summary>
        public ushort wProfileNo;                   /**< [out]
                                                         LSB = the number of channels in one data type (up to 15 per data type). MSB = the number of the profile this channel belongs to */
        public ushort wAddInfo;                     /**< [out]
                                                           Bitmask for especial process data and data properties. Bit i for channel with number i, e.g. bit 0 for channel 0, bit 8 for channel 8.
                                                        - \ref EC_ADDINFO_GENERIC_COUNTER - generic counter
                                                        - \ref EC_ADDINFO_GENERIC_MOVE_SET - generic output for move blocks
                                                        - \ref EC_ADDINFO_GENERIC_MOVE_CLR - generic output for move blocks
                                                        - \ref EC_ADDINFO_TYPED_STRING_LEN - length of string (string is always in complex byte)
                                                        - \ref EC_ADDINFO_TYPED_CODE_LEN   - length of code (code is always in unsigned byte)
                                                        - \ref EC_ADDINFO_TYPED_ANALOG - analog data (1-8 bits in byte)
                                                        - \ref EC_ADDINFO_TYPED_BCD - bcd data type (more than 8 bits in byte, i.e. 0..63 for 6 bits)
                                                        - \ref EC_ADDINFO_TYPED_TIMESTAMP - timestamp (is always 32 bits in unsigned dint)
                                                        @ingroup EC_TYPES */
        public string szDisplayName;            /**< [out] Channel name*/
    }

    public class DN_EC_T_CFG_SLAVE_EOE_INFO
    {
        public uint dwSlaveId;                  /**< [out] EtherCAT slave ID */

        /// <summary>
        /// Each bool in this class says whether the value after it is valid; read that value only
        /// when its flag is true.
        /// </summary>
        public bool bMacAddr;                    /**< [out] TRUE if MAC address is available, otherwise FALSE */
        public byte[] abyMacAddr;                /**< [out] EtherCAT slave MAC address */

        public bool bIpAddr;                     /**< [out] TRUE if IP address is available, otherwise FALSE */
        public DN_EC_T_IPADDR oIpAddr;          /**< [out] EtherCAT slave IP address */

        public bool bSubnetMask;                 /**< [out] TRUE if subnet mask address is available, otherwise FALSE */
        public DN_EC_T_IPADDR oSubnetMask;      /**< [out] EtherCAT slave subnet mask */

        public bool bDefaultGateway;             /**< [out] TRUE if the address of the default gateway is available, otherwise FALSE */
        public DN_EC_T_IPADDR oDefaultGateway;  /**< [out] EtherCAT slave default gateway address */

        public bool bDnsServer;                  /**< [out] TRUE if the address of a DNS server is available, otherwise FALSE */
        public DN_EC_T_IPADDR oDnsServer;       /**< [out] EtherCAT slave DNS server address */

        public bool bDnsName;                    /**< [out] TRUE if a DNS name is available, otherwise FALSE */
        public string szDnsName;                /**< [out] The EtherCAT slave DNS name */
    }

    public class DN_EC_T_CFG_SLAVE_SM_ENTRY
    {
        public ushort wPhysAddr;
        public ushort wLength;
        public byte byOpMode;                    /**< [out] operation mode 0...in 1...out */
        /// <summary>
        /// This is a bit set and not an enum: 1 means input, 2 means output, and 3 means both.
        /// </summary>
        public byte byDirection;             /**< [out] bit0: input, bit1: output (bit in bit set) */
        public uint dwPdBitOffs;                /**< [out] pd bit offset */
        public uint dwPdBitSize;                /**< [out] pd bit size */
        public ushort wWkcStateDiagBitOffs;         /**< [out] pd bit offset */
        public ushort wMasterSyncUnit;              /**< [out] responsible master sync unit */
    }

    public class DN_EC_T_CFG_SLAVE_SM_INFO
    {
        /// <summary>
        /// Packs two 16-bit addresses, autoinc in the upper half and fixed in the lower; for
        /// example 0xFFFF03E9 gives autoinc 0xFFFF and fixed 0x03E9.
        /// </summary>
        public uint dwSlaveId;           // [out] EC_T_DWORD: slaveId (upper 16-bit=autoinc, lower 16-bit=fixed)
        /// <summary>
        /// Read only this many entries of aoSmInfos.
        /// </summary>
        public uint dwSmInfoNumOf;
        public DN_EC_T_CFG_SLAVE_SM_ENTRY[] aoSmInfos;
    }
}
