using System;
using System.Text;
using System.Runtime.InteropServices;
using System.Threading;


namespace EcWrapperDotNet
{
    #region EC_T_LINK_PARMS

    /// <summary>
    /// Link settings for one network adapter. Same fields as DN_EC_T_LINK_PARMS but without the
    /// simulator block, so a simulator's own links cannot nest another simulator.
    /// </summary>
    public class DN_EC_T_LINK_PARMS_NIC
    {
        public ELinkType eLinkType;
        public ELinkMode eLinkMode;
        public uint dwInstance;
        public ulong cpuIstCpuAffinityMask;
        public uint dwIstPriority;
        public uint dwIstStackSize;
        public uint dwLinkSpeed;
        public String szLoadPath;
        public DN_EC_T_LINK_PARMS_DEFAULT oDefault;
        public DN_EC_T_LINK_PARMS_WINPCAP oWinPcap;
        public DN_EC_T_LINK_PARMS_SOCKRAW oSockRaw;
        public DN_EC_T_LINK_PARMS_I8254X oI8254x;
        public DN_EC_T_LINK_PARMS_NDIS oNdis;
        public DN_EC_T_LINK_PARMS_REMOTE oRemote;
        public DN_EC_T_LINK_PARMS_INTELGBE oIntelGbe;
        public DN_EC_T_LINK_PARMS_TAP oTap;
        public DN_EC_T_LINK_PARMS_BCMNETXTREME oBcmNetXtreme;
        public DN_EC_T_LINK_PARMS_DPDK oDpdk;
    }

    /// <summary>
    /// Simulator settings carried inside a link description, holding up to four adapter links of
    /// its own plus remote access and performance settings.
    /// </summary>
    public class DN_EC_T_LINK_PARMS_SIMULATOR
    {
        /// <summary>
        /// Fixed at four entries that all start as null; each slot used must be filled with a new
        /// DN_EC_T_LINK_PARMS_NIC before it is read.
        /// </summary>
        public DN_EC_T_LINK_PARMS_NIC[] aoLinkParms = new DN_EC_T_LINK_PARMS_NIC[4];
        public String szEniFilename;
        public DN_EC_T_SIMULATOR_DEVICE_CONNECTION_DESC oDeviceConnection;
        public bool bConnectHcGroups;
        public uint dwSimulatorAddress;
        public uint dwBusCycleTimeUsec;
        public bool bDisableProcessDataImage;
        public ulong qwOemKey;
        public byte[] abyMac;
        public uint dwRxBufferCnt;
        public bool bJobsExecutedByApp;
        public String szLicenseKey;
        public bool bStartRasServer;
        public ushort wRasServerPort;
        public ulong oRasCpuAffinityMask;
        public uint dwRasPriority;
        public uint dwRasStackSize;
        public DN_EC_T_PERF_MEAS_INTERNAL_PARMS PerfMeasInternalParms;
    }
    
    /// <summary>
    /// Link settings that pick the network driver via eLinkType. Only the driver-specific block
    /// that matches eLinkType is expected to be filled; the others may stay null.
    /// </summary>
    public class DN_EC_T_LINK_PARMS
    {
        public ELinkType eLinkType;
        public ELinkMode eLinkMode;
        public uint dwInstance;
        public ulong cpuIstCpuAffinityMask;
        public uint dwIstPriority;
        public uint dwIstStackSize;
        public uint dwLinkSpeed;
        public String szLoadPath;
        public DN_EC_T_LINK_PARMS_DEFAULT oDefault;
        public DN_EC_T_LINK_PARMS_WINPCAP oWinPcap;
        public DN_EC_T_LINK_PARMS_SOCKRAW oSockRaw;
        public DN_EC_T_LINK_PARMS_I8254X oI8254x;
        public DN_EC_T_LINK_PARMS_NDIS oNdis;
        public DN_EC_T_LINK_PARMS_REMOTE oRemote;
        public DN_EC_T_LINK_PARMS_INTELGBE oIntelGbe;
        public DN_EC_T_LINK_PARMS_TAP oTap;
        public DN_EC_T_LINK_PARMS_BCMNETXTREME oBcmNetXtreme;
        public DN_EC_T_LINK_PARMS_DPDK oDpdk;
        public DN_EC_T_LINK_PARMS_SIMULATOR oSimulator;

        /// <summary>
        /// Copies every shared link field except oSimulator, which the NIC type lacks, so a
        /// simulator link nested here cannot nest another simulator. Sub-structures are assigned by
        /// reference, not cloned, so changing one through the result also changes it on this
        /// object.
        /// </summary>
        public DN_EC_T_LINK_PARMS_NIC ToNic()
        {
            DN_EC_T_LINK_PARMS_NIC v_oLinkParms = new DN_EC_T_LINK_PARMS_NIC();

            v_oLinkParms.eLinkType = this.eLinkType;
            v_oLinkParms.eLinkMode = this.eLinkMode;
            v_oLinkParms.dwInstance = this.dwInstance;
            v_oLinkParms.cpuIstCpuAffinityMask = this.cpuIstCpuAffinityMask;
            v_oLinkParms.dwIstPriority = this.dwIstPriority;
            v_oLinkParms.dwIstStackSize = this.dwIstStackSize;
            v_oLinkParms.dwLinkSpeed = this.dwLinkSpeed;
            v_oLinkParms.szLoadPath = this.szLoadPath;
            v_oLinkParms.oDefault = this.oDefault;
            v_oLinkParms.oWinPcap = this.oWinPcap;
            v_oLinkParms.oSockRaw = this.oSockRaw;
            v_oLinkParms.oI8254x = this.oI8254x;
            v_oLinkParms.oNdis = this.oNdis;
            v_oLinkParms.oRemote = this.oRemote;
            v_oLinkParms.oIntelGbe = this.oIntelGbe;
            v_oLinkParms.oTap = this.oTap;
            v_oLinkParms.oBcmNetXtreme = this.oBcmNetXtreme;
            v_oLinkParms.oDpdk = this.oDpdk;

            return v_oLinkParms;
        }
    }
    #endregion EC_T_LINK_PARMS

    #region EC_T_INIT_MASTER_PARMS
    /// <summary>
    /// Master start-up settings. Its Ras fields do not apply here; dwBusCycleTimeUsec and
    /// dwBusCycleTimeNsec are mutually exclusive per their own notes, so only one should be
    /// non-zero.
    /// </summary>
    public class DN_EC_T_INIT_MASTER_PARMS
    {
        public uint dwSignature;                       /**< [in]  Signature */
        public uint dwSize;                            /**< [in]  Size of this structure in bytes */
        public DN_EC_T_LINK_PARMS oLinkParms;          /**< [in]  Link parameters */
        public DN_EC_T_LINK_PARMS oLinkParmsRed;       /**< [in]  Redundancy Link parameters (set all with zero, if no redundancy link is used) */
        public uint dwBusCycleTimeUsec;                /**< [in]  Basic EtherCAT cycle time in us. Set '0' for stack to select a valid cycle time. */
        public uint dwMaxBusSlaves;                    /**< [in]  Maximum number of EtherCAT slaves on the bus */
        public uint dwMaxAcycFramesQueued;             /**< [in]  Maximum number of acyclic EtherCAT command frames that shall be queued in the master layer */
        public uint dwAdditionalEoEEndpoints;          /**< [in]  Maximum number of additional endpoints for EoE (normally 'ecat0' is only one the master supports) */
        public uint dwMaxAcycBytesPerCycle;            /**< [in]  Maximum number of bytes sent acyclically per EtherCAT cycle */
        public uint dwMaxAcycFramesPerCycle;           /**< [in]  Maximum number of EtherCAT frames sent acyclically per EtherCAT cycle */
        public uint dwMaxAcycCmdsPerCycle;             /**< [in]  Maximum number of EtherCAT commands sent acyclically per EtherCAT cycle (including commands in cylic frames) */
        public uint dwMaxSlavesProcessedPerCycle;      /**< [in]  Maximum number of EtherCAT slaves that are processed per cycle (Bus scanning, topology changing, DC register measurement) */
        public uint dwEcatCmdMaxRetries;               /**< [in]  Maximum number of task runs at which acyclic EtherCAT commands are sent unchanged */
        public uint dwEcatCmdTimeout;                  /**< [in]  Maximum number of us an acyclic EtherCAT command is waiting for a response, before changed  */
        public uint dwEoETimeout;                      /**< [in]  Maximum number of ms an EoE request is waiting for a response, before timed out */
        public uint dwFoEBusyTimeout;                  /**< [in]  Maximum number of ms to wait before file access is retried on EC_E_BUSY */
        public bool bReserved;                         /**< [in]  Reserved */
        public ushort wReserved;                       /**< [in]  Reserved */
        public byte byReserved;                        /**< [in]  Reserved */
        public DN_EC_LOG_LEVEL dwLogLevel;             /**< [in]  Initial log level */
        public DN_EC_T_MASTER_RED_PARMS MasterRedParms;    /**< [in]  Master Redundancy parameter*/
        public uint dwMaxS2SMbxSize;                   /**< [in]  Size of S2S Mbx will be allocated for each slave (stack will calculate the maximum size of the mailbox)*/
        public uint dwMaxQueuedS2SMbxTfer;             /**< [in]  Maximum number of pending S2S mailbox transfers between two slaves (stack uses this parameter for every permutation) */
        public ushort wMaxSlavesProcessedPerBusScanStep; /**< [in]  Additional parameter that specifies how many slaves in result list shall be processed within a single bus scan step (increases cycle time only in disconnect and reconnect case) (i.e. configured slave) */
        public ushort wReserved2;                      /**< [in]  Reserved */
        public bool bApiLockByApp;                     /**< [in]  Flag indicating that that application uses own API serialisation for ecatXxxx() calls. S2S callback function must not call ecatXxxx() API functions. */
        public DN_EC_T_PERF_MEAS_INTERNAL_PARMS PerfMeasInternalParms;  /**< [in]  performance measurement parameters */
        public uint dwBusCycleTimeNsec;                /**< [in]  Basic EtherCAT cycle time in ns (us and ns are mutual exclusive) */
        public bool bNoConsecutiveAcycFrames;          /**< [in]  Allow to send no consecutive acyclic frames (default = false) */
    }
    #endregion  // EC_T_INIT_MASTER_PARMS
    #region EC_T_INIT_XXX_PARMS

    /// <summary>
    /// Common base so that one call can accept any of the start-up parameter kinds below; it holds
    /// no fields itself.
    /// </summary>
    public abstract class DN_EC_T_INIT_PARMS
    {
    }

    /*********************
    * Master parameters  *
    **********************/
    public class DN_EC_T_INIT_PARMS_MASTER : DN_EC_T_INIT_PARMS
    {
        public uint dwMasterInstanceId;               /**< Instance #ID of the master layer */
        public DN_EC_T_INIT_MASTER_PARMS oMaster;     /**< Master parameters */

        /// <summary>
        /// Creates oMaster up front so callers can set fields straight away, but oMaster.oLinkParms
        /// and the other nested objects are still null.
        /// </summary>
        public DN_EC_T_INIT_PARMS_MASTER()
        {
            oMaster = new DN_EC_T_INIT_MASTER_PARMS();
        }
    }

    /* Ras Client */
    public class DN_EC_T_INIT_PARMS_RAS_CLIENT : DN_EC_T_INIT_PARMS
    {
        public uint dwMasterInstanceId;               /**< Instance #ID of the master layer */
        public DN_EC_T_INITRASPARAMS oRas;            /**< Ras client parameters */

        /// <summary>
        /// Only the outer Ras block is created; its ConExDesc and abyIpAddr stay null until set.
        /// </summary>
        public DN_EC_T_INIT_PARMS_RAS_CLIENT()
        {
            oRas = new DN_EC_T_INITRASPARAMS();
        }
    };

    /// <summary>
    /// Ras server settings for a master; unlike the client variant it has no instance id field.
    /// </summary>
    public class DN_EC_T_INIT_PARMS_MASTER_RAS_SERVER : DN_EC_T_INIT_PARMS
    {
        public DN_EC_T_INITRASPARAMS oRas;            /**< Ras server parameters */

        public DN_EC_T_INIT_PARMS_MASTER_RAS_SERVER()
        {
            oRas = new DN_EC_T_INITRASPARAMS();
        }
    }

    /*****************
    * MbxGateway     *
    *****************/
    public class DN_EC_T_INIT_PARMS_MBXGATEWAY_CLIENT : DN_EC_T_INIT_PARMS
    {
        public DN_EC_T_INIT_MBXGATEWAY_PARMS oMbxGateway;  /**< MbxGateway parameters */

        public DN_EC_T_INIT_PARMS_MBXGATEWAY_CLIENT()
        {
            oMbxGateway = new DN_EC_T_INIT_MBXGATEWAY_PARMS();
        }
    }


    /*****************
    *  MbxGateway Server *
    *****************/
    public class DN_EC_T_INIT_PARMS_MBXGATEWAY_SERVER : DN_EC_T_INIT_PARMS
    {
        public uint dwMasterInstanceId;                /**< Instance #ID of the master layer */
        public DN_EC_T_INIT_MBXGATEWAY_PARMS oMbxGateway;  /**< MbxGateway parameters */

        public DN_EC_T_INIT_PARMS_MBXGATEWAY_SERVER()
        {
            oMbxGateway = new DN_EC_T_INIT_MBXGATEWAY_PARMS();
        }
    }

    /*********************
    *  Simulator         *
    **********************/
    public class DN_EC_T_INIT_PARMS_SIMULATOR : DN_EC_T_INIT_PARMS
    {
        public uint dwSimulatorInstanceId;              /**< Instance #ID of the master layer */
        public DN_EC_T_SIMULATOR_INIT_PARMS oSimulator; /**< Simulator parameters */

        public DN_EC_T_INIT_PARMS_SIMULATOR()
        {
            oSimulator = new DN_EC_T_SIMULATOR_INIT_PARMS();
        }
    }
    /// <summary>
    /// Ras server settings for the simulator, shaped the same as the master's server variant.
    /// </summary>
    public class DN_EC_T_INIT_PARMS_SIMULATOR_RAS_SERVER : DN_EC_T_INIT_PARMS
    {
        public DN_EC_T_INITRASPARAMS oRas;                    /**< Ras server parameters */

        public DN_EC_T_INIT_PARMS_SIMULATOR_RAS_SERVER()
        {
            oRas = new DN_EC_T_INITRASPARAMS();
        }
    }

    /*********************
    * Monitor parameters *
    **********************/
    public class DN_EC_T_INIT_PARMS_MONITOR : DN_EC_T_INIT_PARMS
    {
        public uint dwMonitorInstanceId;               /**< Instance #ID of the monitor layer */
        public DN_EC_T_MONITOR_INIT_PARMS oMonitor;    /**< Monitor parameters */

        public DN_EC_T_INIT_PARMS_MONITOR()
        {
            oMonitor = new DN_EC_T_MONITOR_INIT_PARMS();
        }
    }
    /// <summary>
    /// Ras server settings for the monitor, shaped the same as the master's server variant.
    /// </summary>
    public class DN_EC_T_INIT_PARMS_MONITOR_RAS_SERVER : DN_EC_T_INIT_PARMS
    {
        public DN_EC_T_INITRASPARAMS oRas;                    /**< Ras server parameters */

        public DN_EC_T_INIT_PARMS_MONITOR_RAS_SERVER()
        {
            oRas = new DN_EC_T_INITRASPARAMS();
        }
    }

    /*********************
     * DAQ parameters *
     **********************/
    public class DN_EC_T_INIT_PARMS_DAQ : DN_EC_T_INIT_PARMS
    {
        public DN_EC_T_DAQ_INIT_PARMS oDaq;            /**< DAQ parameters */

        public DN_EC_T_INIT_PARMS_DAQ()
        {
            oDaq = new DN_EC_T_DAQ_INIT_PARMS();
        }
    }

    /*********************
     * DAQ reader parameters *
     **********************/
    public class DN_EC_T_INIT_PARMS_DAQ_READER : DN_EC_T_INIT_PARMS
    {
        public DN_EC_T_DAQ_READER_PARMS oDaqReader;    /**< DAQ reader parameters */

        public DN_EC_T_INIT_PARMS_DAQ_READER()
        {
            oDaqReader = new DN_EC_T_DAQ_READER_PARMS();
        }
    }
    #endregion

    #region EC_T_SB_SLAVEINFO_DESC
    public class DN_EC_T_SB_SLAVEINFO_DESC
    {
        /// <summary>
        /// Unlike the other fields this is filled after a scan-bus status notification rather than
        /// marked [out].
        /// </summary>
        public uint dwScanBusStatus;                  /**< Scan bus status of slave after EC_T_CB_SB_STATUS callback notification. To request this information use T_EC_SB_SLAVEINFO_DESC together with EC_IOCTL_SB_GET_SLAVEINFO. */
        public uint dwVendorId;                       /**< [out] Slave Vendor ID. */
        public uint dwProductCode;                    /**< [out] Slave Product Code. */
        public uint dwRevisionNumber;                 /**< [out] Slave Revision Number. */
        public uint dwSerialNumber;                   /**< [out] Slave Serial Number. */
    }
    #endregion  // EC_T_SB_SLAVEINFO_DESC
    #region EC_T_COE_OBDESC
    public class DN_EC_T_COE_OBDESC
    {
        public ushort wObIndex;                       /**< [out] Object index. */
        public ushort wDataType;                      /**< [out] Data type (see ETG.1000, 0x0001...0x001B = fixed length, 0x0020...0x0027 = variable length). */
        public byte byObjCode;                        /**< [out] 7=VAR, 9=ARRAY, 8=RECORD. */
        public byte byObjCategory;                    /**< [out] 0=mandatory, 1=optional. */
        public byte byMaxNumSubIndex;                 /**< [out] Max sub index. */
        public String pchObName;                      /**< [out] Name of the object. */
    }
    #endregion  // EC_T_COE_OBDESC
    #region EC_T_COE_ENTRYDESC

    public class DN_EC_T_COE_ENTRYDESC
    {
        public ushort wObIndex;                       /**< [out] Object index. */
        public byte byObSubIndex;                     /**< [out] Object sub index. */
        public byte byValueInfo;                      /**< [out] Value info. */
        public ushort wDataType;                      /**< [out] Data type. */
        public ushort wBitLen;                        /**< [out] Bit length. */
        /// <summary>
        /// The listed flags go up to 0x0020, so all of them fit in this byte despite the four-digit
        /// spelling.
        /// </summary>
        public byte byObAccess;                       /**< [out] Access flags: 0x0001 read access in PREOP
                                                                0x0002 read access in SAFEOP
                                                                0x0004 read access in OP
                                                                0x0008 write access in PREOP
                                                                0x0010 write access in SAFEOP
                                                                0x0020 write access in OP. */
        public bool bRxPdoMapping;                    /**< True, if the entry is an RxPdo assignable PDO otherwise false. */
        public bool bTxPdoMapping;                    /**< True, if the entry is an TxPdo assignable PDO otherwise false. */
        public bool bObCanBeUsedForBackup;            /**< Backup is not supported. */
        public bool bObCanBeUsedForSettings;          /**< Restore is not supported. */
        /// <summary>
        /// Holds a unit code in a ushort despite the dw prefix; 0 when the object does not provide
        /// one.
        /// </summary>
        public ushort dwUnitType;                     /**< SI unit type (only available for CoE 2.6, otherwise 0). */
        public String szObName;                       /**< [out] Name of the object. */
    }
    #endregion  // ETC_COE_ENTRYDESC
    #region EC_T_MASTERRAS_XXX
    public class DN_ECMASTERRAS_T_CONNOTIFYDESC
    {
        public uint dwCause;                          /**< [out] Notification cause */
        public uint dwCookie;                         /**< [out] Cookie */
    }
    public class DN_ECMASTERRAS_T_REGNOTIFYDESC
    {
        public uint dwCookie;                         /**< [out] Cookie */
        public uint dwResult;                         /**< [out] Registration result */
        public uint dwInstanceId;                     /**< [out] Assigned instance Id */
        public uint dwClientId;                       /**< [out] Assigned client Id */
    }
    public class DN_ECMASTERRAS_T_MARSHALERRORDESC
    {
        public uint dwCookie;
        public uint dwCause;
        public uint dwLenStatCmd;
        public uint dwCommandCode;
    }
    public class DN_ECMASTERRAS_T_NONOTIFYMEMORYDESC
    {
        public uint dwCookie;                         /**< [out] Cookie */
        public uint dwCode;                           /**< [out] Notification code */
    }
    /// <summary>
    /// Each byte array goes with a separate size field; the two must agree, since the size is not
    /// taken from the array length here.
    /// </summary>
    public class DN_ECMASTERRAS_T_CLNTCONEX_DESC
    {
        public byte[] pbyToken;                       /**< [in]  token (only required for authorization) */
        public uint dwTokenSize;                      /**< [in]  size of the token  (only required for authorization)*/
        public byte[] pbyTlsCert;                     /**< [in]  TLS certificate (only required for authorization) */
        public uint dwTlsCertSize;                    /**< [in]  size of the TLS certificate (only required for authorization) */
        public EC_T_TLS_CERT_TYPE eTlsCertType;       /**< [in]  TLS certificate type in DER or PEM format. This member used for the client-server authentication only. */
        public bool bIsRootCert;                      /**< [in]  TRUE stack will not free root certificate. */
        public byte[] pbyTlsPrivKey;                  /**< [in]  TLS client private key (only required for authorization) */
        public uint dwTlsPrivKeySize;                 /**< [in]  size of the TLS client private key (only required for authorization) */
        public EC_T_TLS_PRIVKEY_TYPE eTlsPrivKeyType; /**< [in]  TLS private key type in DER or PEM format. This member used for the client-server authentication only. */
    }
    #endregion  // EC_T_MASTERRAS_XXX
    #region EC_T_INITRASPARAM
    public class DN_EC_T_INITRASPARAMS
    {
        /// <summary>
        /// Four bytes in network order, most significant first as in the example; null or empty
        /// means the loopback address is used.
        /// </summary>
        public byte[] abyIpAddr;                      /**< [in] Client's IP address. If no address is given "127.0.0.1" will be used.
                                                            Example: abyIpAddr[0] = 192; abyIpAddr[1] = 168;
                                                                     abyIpAddr[2] = 1;   abyIpAddr[3] = 2;  */
        public ushort wPort;                          /**< [in] Client's port number  (0 = automatic)*/
        public uint dwWatchDog;                       /**< [in] User maintained watchdog counter. The ADS interface server clears this counter on each received command (ADS requests from an IPC remote client). A value of '0' disables the ADS interface server watchdog function altogether. */
        public uint dwCycleTime;                      /**< [in] ADS interface cycle time in [msec] */
        public uint dwCommunicationTimeout;           /**< [in] Maximum time for blocking on slow connections [msec] */
        public ulong qwOemKey;                        /**< [in] Key which is used when authorization access to AdsAdapter is necessary */
        public DN_EC_LOG_LEVEL dwLogLevel;            /**< [in] Init log level */
        public uint dwMaxQueuedNotificationSize;      /**< [in] Max. amount of queued NotifyMemory (Default = DEFAULT_NOTIFY_MEM_QUEUE_SIZE) */
        public DN_ECMASTERRAS_T_CLNTCONEX_DESC ConExDesc;    /**< [in] Connection Descriptor */

        /// <summary>
        /// Null leaves token checks to the server's built-in handler, which accepts every token.
        /// </summary>
        public RasCheckTokenCallback pfCheckToken;    /**< [in] Pointer to the token handler callback function, if set to NULL
                                                                    ADS RAS server will use the internal default token handler which returns EC_S_SUCCESS always and won't perform any token related handling.
                                                                    You can find token handler test examples in RAS server tools/exampleclient directory. */
    }
    #endregion  // EC_T_INITRASPARAM

    #region EC_T_INIT_MBXGATEWAY_PARMS
    public class DN_EC_T_INIT_MBXGATEWAY_PARMS
    {
        public byte[] abyIpAddr;                      /**< [in]  IP Address */
        public ushort wPort;                          /**< [in]  TCP port */
        public DN_EC_LOG_LEVEL dwLogLevel;            /**< [in]  Initial log level */
    }
    #endregion  // EC_T_INIT_MBXGATEWAY_PARMS

    #region EC_T_CYCLIC_CONFIG
    public class DN_EC_T_CYC_CONFIG_DESC
    {
        public uint dwTaskId;                         /**< The Task Id for this task */
        public uint dwPriority;                       /**< The priority of the task */
        public uint dwCycleTime;                      /**< The cycle time of the task */
    }
    #endregion  // EC_T_CYCLIC_CONFIG

    #region EC_T_PTS_SRV_START_PARMS
    public class DN_EC_T_PTS_SRV_START_PARMS
    {
        public byte[] oIpAddr;                        /**< [in] IP Address the TCP server binds to, if NULL value is defaulted */
        public uint dwPtsThreadPriority;              /**< [in] Thread priority of the PTS thread */
        public ushort wPort;                          /**< [in] TCP Port number */
    }
    #endregion  // EC_T_PTS_SRV_START_PARMS

    #region EC_T_SIMULATOR

    public class DN_EC_T_SIMULATOR_INIT_PARMS 
    {
        public DN_EC_LOG_LEVEL dwLogLevel;            /**< [in]  Init log level */
        /// <summary>
        /// Four slots that all start as null; fill only the links in use before passing this on.
        /// </summary>
        public DN_EC_T_LINK_PARMS[] aoLinkParms = new DN_EC_T_LINK_PARMS[4];
                                                      /**< [in]  Link parameters */
        public uint dwSimulatorAddress;               /**< [in] Simulator Station Address */
        public uint dwBusCycleTimeUsec;               /**< [in]  Basic EtherCAT cycle time in us. Set '0' for stack to select a valid cycle time. */
        public bool bDisableProcessDataImage;         /**< [in]  If true, no ProcessDataImage is created, managed and maintained by the EcMaster */
        public DN_EC_T_SIMULATOR_DEVICE_CONNECTION_DESC oDeviceConnection;
                                                      /**< [in]  The Simulator connections. Refer to description of EC_T_SIMULATOR_DEVICE_CONNECTION_DESC. */
        public bool bConnectHcGroups;                 /**< [in]  If true, the Hc groups are connected according to the connection information given in the eni. */
        public DN_EC_T_PERF_MEAS_INTERNAL_PARMS PerfMeasInternalParms;  /**< [in]  performance measurement parameters (see EC_T_PERF_MEAS_INTERNAL_PARMS) */
        public bool bApiLockByApp;                     /**< [in]  Flag indicating that that application uses own API serialisation for ecatXxxx() calls. S2S callback function must not call ecatXxxx() API functions. */
    }
    #endregion  // EC_T_SIMULATOR

    #region EC_T_ETHERCAT_MONITOR
    public class DN_EC_T_MONITOR_INIT_PARMS
    {
        public DN_EC_LOG_LEVEL dwLogLevel;            /**< [in]  Init log level */
        public DN_EC_T_LINK_PARMS oLinkParms;         /**< [in]  Link parameters of real EtherCAT rail */
        public DN_EC_T_ETHERNET_TAP_TYPE eEthTapType; /**< [in]  Real ETHERNET TAP type */
        public uint dwBusCycleTimeUsec;               /**< [in]  Basic EtherCAT cycle time in us. Set '0' for stack to select a valid cycle time. */
        public uint dwMaxBusSlaves;                   /**< [in]  Maximum number of supported EtherCAT slaves on the real bus system (e.g. needed for the LRU buffers) */
        public uint dwBacktraceFrames;                /**< [in]  Number of frames to be recorded within one cycle (also refer to Monitor Manual/Registers) */
        public DN_EC_T_PERF_MEAS_INTERNAL_PARMS PerfMeasInternalParms;  /**< [in]  performance measurement parameters (see EC_T_PERF_MEAS_INTERNAL_PARMS) */
        public DN_EC_T_WORKER_THREAD_PARMS WorkerThreadParms;          /**< [in]  Optional worker thread parameters */
        public uint dwCommunicationTimeoutMsec;       /**< [in]  Maximum time for blocking on slow connections [msec] */
        public bool bApiLockByApp;                    /**< [in]  Flag indicating that that application uses own API serialisation for ecatXxxx() calls. S2S callback function must not call ecatXxxx() API functions. */
        public String szFileStoragePath;              /**< [in]  Path where the declaration of the EtherCAT connected devices from the SoftMaster are stored */
        public DN_EC_T_MBX_PARMS MbxParms;            /**< [in]  Optional, common mailbox transfer parameters, EC_NULL indicates that default mailbox transfer parameters are used */
        public bool bProcessRestructuredCyclicCmds;   /**< [in]  Flag indicating that the cyclic commands (e.g. logical WRWR) are not recorded as sent by the SoftMaster later on should be re-created by the Monitor. */
    };
    #endregion  // EC_T_MONITOR_INIT_PARMS

    #region EC_T_DAQ
    public class DN_EC_T_DAQ_INIT_PARMS
    {
        public DN_EC_LOG_LEVEL dwLogLevel;            /**< [in]  Init log level */
        public uint dwMasterInstanceId;               /**< [in]  Instance #ID of the master layer */
        public String szWriter;                       /**< [in]  writer name, "SCHAFWRITER" | "NIMWRITER" | "BINWRITER" | "ORCAWRITER" */
        public String szName;                         /**< [in]  e.g. CU-CD-AA-P3-Cycles */
        public String szFile;                         /**< [in]  output file */
        public uint dwSampleRate;                     /**< [in]  sample rate [us], 0 = no sampling */
        public uint dwBusCycleTimeUsec;               /**< [in]  Basic EtherCAT cycle time in us. Set '0' for stack to select a valid cycle time. */
        public bool bRealTimeStamp;                   /**< [in]  time stamp */
        public bool bCycleCounter;                    /**< [in]  cycle count */
        public bool bElapsedTimeMsec;                 /**< [in]  elapsed time [msec] */
        public bool bElapsedTimeUsec;                 /**< [in]  elapsed time [usec] */
        public uint dwLimitsMaxFileSize;              /**< [in]  max. file size in [byte] */
        public uint dwLimitsMaxDuration;              /**< [in]  max. duration in [ms] */
        public uint dwLimitsMaxFiles;                 /**< [in]  max. number of files > 1: multi-file with post-fix index */
        public uint dwThreadMaxPendingDataSets;       /**< [in]  max. data sets pending to be written (max. needed memory = ]max. data set size in byte] * dwThreadMaxPendingDataSets [byte])*/
        public uint dwThreadCpuSet;                   /**< [in]  CPU set the data acq thread is running on */
        public uint dwThreadPrio;                     /**< [in]  thread priority */
        public uint dwThreadStackSize;                /**< [in]  thread stack size [byte] */
        public uint dwOversamplingMaxRate;            /**< [in]  Maximum oversampling rate */
        public uint dwMemoryCycleCount;               /**< [in]  Number of daq cycles @dwBusCycleTimeUsec to be stored in memory - independent of oversampling rate */
    };
    #endregion  // EC_T_DAQ

    #region EC_T_DAQ_READER
    public class DN_EC_T_DAQ_READER_PARMS
    {
        public DN_EC_LOG_LEVEL dwLogLevel;            /**< [in]  Init log level */
        public String szFile;                         /**< [in]  output file */
        public String szFormat;                       /**< [in]  output file format, "SCHAF", "AUTO" */
    };
    #endregion  // EC_T_DAQ_READER

    #region EC_T_COE_OBJ1018
    public class DN_EC_T_COE_OBJ1018
    {
        public ushort wSubIndex0;
        public uint dwVendorID;
        public uint dwProductcode;
        public uint dwRevision;
        public uint dwSerialnumber;
    }
    #endregion  // EC_T_COE_OBJ1018
    #region EC_T_COE_OBJ2001

    public class DN_EC_T_COE_OBJ2001
    {
        public uint dwMasterStateSummary;
    }

    /// <summary>
    /// Decoded form of the master state summary word, one flag per bit.
    /// </summary>
    public class DN_EC_T_COE_OBJ2001_DESC
    {
        public bool bMasterOk;
        public DN_EC_T_STATE masterState;
        public bool bSlaveInReqState;
        public bool bMasterInReqState;
        public bool bBusScanMatch;
        public bool bDCEnabled;
        public bool bDCInSync;
        public bool bDCBusy;
        public bool bLinkUp;

        /// <summary>
        /// Each flag is set when its bit is on in the word. Example: 0x00012081 gives bMasterOk,
        /// bLinkUp and bDCInSync true and state OP. Only one state is reported: when more than one
        /// state bit is on, the lowest wins, checked INIT, PREOP, SAFEOP, OP; none set gives
        /// UNKNOWN. Bit 0x0800 and the bits above 0x10000 are ignored.
        /// </summary>
        public static DN_EC_T_COE_OBJ2001_DESC Create(DN_EC_T_COE_OBJ2001 obj2001) {
            const uint EC_MASTERSTATESUM_MASTER_OK = 0x00000001;
            const uint EC_MASTERSTATESUM_STAT_INIT = 0x00000010;
            const uint EC_MASTERSTATESUM_STAT_PREOP = 0x00000020;
            const uint EC_MASTERSTATESUM_STAT_SAFEOP = 0x00000040;
            const uint EC_MASTERSTATESUM_STAT_OP = 0x00000080;
            const uint EC_MASTERSTATESUM_STAT_SLAVE_REQ = 0x00000100;
            const uint EC_MASTERSTATESUM_STAT_MASTER_REQ = 0x00000200;
            const uint EC_MASTERSTATESUM_BUSSCAN_MATCH = 0x00000400;
            const uint EC_MASTERSTATESUM_DC_ENABLED = 0x00001000;
            const uint EC_MASTERSTATESUM_DC_INSYNC = 0x00002000;
            const uint EC_MASTERSTATESUM_DC_BUSY = 0x00004000;
            const uint EC_MASTERSTATESUM_LINK_UP = 0x00010000;

            uint dwMasterState_Sum = obj2001.dwMasterStateSummary;
            DN_EC_T_COE_OBJ2001_DESC oDesc = new DN_EC_T_COE_OBJ2001_DESC();
            oDesc.bMasterOk = ((dwMasterState_Sum & EC_MASTERSTATESUM_MASTER_OK) == EC_MASTERSTATESUM_MASTER_OK);
            oDesc.bBusScanMatch = ((dwMasterState_Sum & EC_MASTERSTATESUM_BUSSCAN_MATCH) == EC_MASTERSTATESUM_BUSSCAN_MATCH);
            oDesc.bDCBusy = ((dwMasterState_Sum & EC_MASTERSTATESUM_DC_BUSY) == EC_MASTERSTATESUM_DC_BUSY);
            oDesc.bDCEnabled = ((dwMasterState_Sum & EC_MASTERSTATESUM_DC_ENABLED) == EC_MASTERSTATESUM_DC_ENABLED);
            oDesc.bDCInSync = ((dwMasterState_Sum & EC_MASTERSTATESUM_DC_INSYNC) == EC_MASTERSTATESUM_DC_INSYNC);
            oDesc.bLinkUp = ((dwMasterState_Sum & EC_MASTERSTATESUM_LINK_UP) == EC_MASTERSTATESUM_LINK_UP);
            oDesc.bSlaveInReqState = ((dwMasterState_Sum & EC_MASTERSTATESUM_STAT_SLAVE_REQ) == EC_MASTERSTATESUM_STAT_SLAVE_REQ);
            oDesc.bMasterInReqState = ((dwMasterState_Sum & EC_MASTERSTATESUM_STAT_MASTER_REQ) == EC_MASTERSTATESUM_STAT_MASTER_REQ);
            // The order of these tests decides the result when more than one state bit is set.
            if ((dwMasterState_Sum & EC_MASTERSTATESUM_STAT_INIT) == EC_MASTERSTATESUM_STAT_INIT)
            {
                oDesc.masterState = DN_EC_T_STATE.INIT;
            }
            else if ((dwMasterState_Sum & EC_MASTERSTATESUM_STAT_PREOP) == EC_MASTERSTATESUM_STAT_PREOP)
            {
                oDesc.masterState = DN_EC_T_STATE.PREOP;
            }
            else if ((dwMasterState_Sum & EC_MASTERSTATESUM_STAT_SAFEOP) == EC_MASTERSTATESUM_STAT_SAFEOP)
            {
                oDesc.masterState = DN_EC_T_STATE.SAFEOP;
            }
            else if ((dwMasterState_Sum & EC_MASTERSTATESUM_STAT_OP) == EC_MASTERSTATESUM_STAT_OP)
            {
                oDesc.masterState = DN_EC_T_STATE.OP;
            }
            else
            {
                oDesc.masterState = DN_EC_T_STATE.UNKNOWN;
            }
            return oDesc;
        }
    }
    #endregion  // EC_T_COE_OBJ2001


    #region EC_T_MBOXRCV_XXX
    public class DN_EC_T_MBOXRCV
    {
        public DN_EC_T_MBXTFER_TYPE eMbxTferType;    /**< Mailbox transfer type (@see EC_T_MBXTFER_TYPE) */
        public DN_EC_T_MBXTFER_STATUS eTferStatus;   /**< Transfer status (@see EC_T_MBXTFER_STATUS) */
        public uint dwErrorCode;                     /**< Protocol specific code */
        public uint dwTferId;                        /**< E.g. needed to acknowledge notification */
        /// <summary>
        /// Holds the decoded reply, whose type depends on eMbxTferType; MbxTferData holds the raw
        /// bytes.
        /// </summary>
        public Object MbxData;                        /**< A pointer to the mailbox protocol specific response data */
        public byte[] MbxTferData;                   /**< A pointer to a copy of the mailbox data */
    }
    #endregion  // EC_T_MBOXRCV_XXX

    #region EC_T_PERF_MEAS_SRV_INFO

    public class DN_EC_T_PERF_MEAS_INFO
    {
        public String szName;                       /**< Info name */
        public ulong qwFrequency;                   /**< Counter frequency */
        public DN_EC_T_USER_JOB eUserJob;           /**< corresponding service */
        public uint dwBinCountHistogram;            /**< Maximum number of bins */
        public uint dwFlags;                        /**< Info flags */
    }

    /*-T_EC_PERF_MEAS_HISTOGRAM------------------------------------------------------------*/
    public class DN_EC_T_PERF_MEAS_HISTOGRAM
    {
        public uint dwBinCount;
        /// <summary>
        /// Native pointer to the bins; aBinsObj is the managed copy with dwBinCount entries.
        /// </summary>
        public IntPtr aBins;                                   /**< Bin Array with pairs of Kickout value for each bin */
                                                               /*       If the value is greater than the kickout value  */
                                                               /*       the counter has to count up the next bin        */
        public uint[] aBinsObj;
        public ulong qwMinTicks;
        public ulong qwMaxTicks;
    }

    /*-EC_T_PERF_MEAS_VAL------------------------------------------------------------*/
    public class DN_EC_T_PERF_MEAS_VAL
    {
        public ulong qwCurrTicks;
        public ulong qwMinTicks;
        public ulong qwMaxTicks;
        public ulong qwAvgTicks;
    }
    #endregion  // EC_T_PERF_MEAS_SRV_INFO

    #region EC_T_PERF_MEAS_PARMS

    /*-EC_T_PERF_MEAS_COUNTER_PARMS--------------------------------------------------*/
    public class DN_EC_T_PERF_MEAS_COUNTER_PARMS
    {
        public ulong qwFrequency;        /**< Frequency */
    }

    /*-EC_T_PERF_MEAS_HISTOGRAM_PARMS------------------------------------------------*/
    public class DN_EC_T_PERF_MEAS_HISTOGRAM_PARMS
    {
            public uint dwBinCount;
        public ulong qwMinTicks;
        public ulong qwMaxTicks;
    }

    /*-EC_T_PERF_MEAS_INFO_PARMS------------------------------------------------*/
    public class DN_EC_T_PERF_MEAS_INFO_PARMS
    {
        public String szName;                               /**< Info name */
        public uint dwFlags;                                /**< Info flags */
    }
    #endregion /* EC_T_PERF_MEAS_PARMS */

    public class DN_EC_T_PERF_MEAS_INTERNAL_PARMS
    {
        public bool bEnabled;                                /* Enable internal performance measurement */
        public DN_EC_T_PERF_MEAS_COUNTER_PARMS CounterParms;
        public DN_EC_T_PERF_MEAS_HISTOGRAM_PARMS HistogramParms;
    }

    public class DN_EC_T_PERF_MEAS_APP_PARMS
    {
        public uint dwNumMeas;
        public DN_EC_T_PERF_MEAS_INFO_PARMS[] aPerfMeasInfos;
        public DN_EC_T_PERF_MEAS_COUNTER_PARMS CounterParms;
        public DN_EC_T_PERF_MEAS_HISTOGRAM_PARMS HistogramParms;
    };

    /// <summary>
    /// Sends motion commands through the wrapper's ControlMotion. Each request starts with the
    /// object handle as 4 bytes in native byte order; setters add the value right after it. A
    /// failed call gives a neutral result (-1, false or 0), so a 0 or false reading cannot be told
    /// apart from an error.
    /// </summary>
    public class CEcMotionDotNet
    {
        private CEcWrapperDotNet _wrapper;

        public CEcMotionDotNet(CEcWrapperDotNet wrapper)
        {
            _wrapper = wrapper;
        }

        public ECError Init()
        {
            return _wrapper.InitMotion();
        }

        public ECError Deinit()
        {
            return _wrapper.DeinitMotion();
        }

        /// <summary>
        /// Expects a 4-byte handle back. -1 means the create failed; callers keep this value as
        /// their handle without checking it.
        /// </summary>
        public Int32 Create(EC_T_MOTION_CMD dwCmd)
        {
            byte[] bys;
            ECError dwRes = _wrapper.ControlMotion(dwCmd, null, 0, out bys, 4);
            if(dwRes != ECError.EC_NOERROR)
            {
                return -1;
            }
            return BitConverter.ToInt32(bys, 0);
        }

        /// <summary>
        /// Sends only the 4-byte handle; the result reports success only, with no reply expected.
        /// </summary>
        public bool Delete(EC_T_MOTION_CMD dwCmd, int nObj)
        {
            byte[] bys = BitConverter.GetBytes(nObj);
            byte[] bysDummy;
            ECError dwRes = _wrapper.ControlMotion(dwCmd, bys, (UInt16)bys.Length, out bysDummy, 0);
            if(dwRes != ECError.EC_NOERROR)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Same request shape as Delete: just the handle, and only success is returned.
        /// </summary>
        public bool Exec(EC_T_MOTION_CMD dwCmd, int nObj)
        {
            byte[] bys = BitConverter.GetBytes(nObj);
            byte[] bysDummy;
            ECError dwRes = _wrapper.ControlMotion(dwCmd, bys, (UInt16)bys.Length, out bysDummy, 0);
            if (dwRes != ECError.EC_NOERROR)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Just forwards to SetAsInt; the value is packed as the second 4 bytes.
        /// </summary>
        public bool ExecWithInt(EC_T_MOTION_CMD dwCmd, int nObj, int nValue)
        {
            return SetAsInt(dwCmd, nObj, nValue);
        }

        /// <summary>
        /// The bool goes out as a 4-byte int, 1 or 0, at offset 4, making an 8-byte request.
        /// </summary>
        public bool SetAsBool(EC_T_MOTION_CMD dwCmd, int nObj, bool bValue)
        {
            byte[] bys = new byte[8];
            Array.Copy(BitConverter.GetBytes(nObj), 0, bys, 0, 4);
            Array.Copy(BitConverter.GetBytes(bValue ? 1 : 0), 0, bys, 4, 4);
            byte[] bysDummy;
            ECError dwRes = _wrapper.ControlMotion(dwCmd, bys, (UInt16)bys.Length, out bysDummy, 0);
            if (dwRes != ECError.EC_NOERROR)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Only exactly 1 counts as true, so any other non-zero reply reads as false, as does a
        /// failed call.
        /// </summary>
        public bool GetAsBool(EC_T_MOTION_CMD dwCmd, int nObj)
        {
            byte[] bys = BitConverter.GetBytes(nObj);
            byte[] bysRet;
            ECError dwRes = _wrapper.ControlMotion(dwCmd, bys, (UInt16)bys.Length, out bysRet, 4);
            if (dwRes != ECError.EC_NOERROR)
            {
                return false;
            }
            return BitConverter.ToInt32(bysRet, 0) == 1;
        }

        public bool SetAsInt(EC_T_MOTION_CMD dwCmd, int nObj, int nValue)
        {
            byte[] bys = new byte[8];
            Array.Copy(BitConverter.GetBytes(nObj), 0, bys, 0, 4);
            Array.Copy(BitConverter.GetBytes(nValue), 0, bys, 4, 4);
            byte[] bysRet;
            ECError dwRes = _wrapper.ControlMotion(dwCmd, bys, (UInt16)bys.Length, out bysRet, 0);
            if (dwRes != ECError.EC_NOERROR)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Asks for 8 reply bytes but reads only the first 4.
        /// </summary>
        public int GetAsInt(EC_T_MOTION_CMD dwCmd, int nObj)
        {
            byte[] bys = BitConverter.GetBytes(nObj);
            byte[] bysRet;
            // The 8-byte reply size is kept as it is; changing it may alter what the native side
            // returns.
            ECError dwRes = _wrapper.ControlMotion(dwCmd, bys, (UInt16)bys.Length, out bysRet, 8);
            if (dwRes != ECError.EC_NOERROR)
            {
                return (int)0;
            }
            return BitConverter.ToInt32(bysRet, 0);
        }

        /// <summary>
        /// Request is 6 bytes: 4 for the handle and 2 for the short.
        /// </summary>
        public bool SetAsShort(EC_T_MOTION_CMD dwCmd, int nObj, short nValue)
        {
            byte[] bys = new byte[6];
            Array.Copy(BitConverter.GetBytes(nObj), 0, bys, 0, 4);
            Array.Copy(BitConverter.GetBytes(nValue), 0, bys, 4, 2);
            byte[] bysRet;
            ECError dwRes = _wrapper.ControlMotion(dwCmd, bys, (UInt16)bys.Length, out bysRet, 0);
            if (dwRes != ECError.EC_NOERROR)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Asks for 6 reply bytes and decodes only the first 2.
        /// </summary>
        public short GetAsShort(EC_T_MOTION_CMD dwCmd, int nObj)
        {
            byte[] bys = BitConverter.GetBytes(nObj);
            byte[] bysRet;
            ECError dwRes = _wrapper.ControlMotion(dwCmd, bys, (UInt16)bys.Length, out bysRet, 6);
            if (dwRes != ECError.EC_NOERROR)
            {
                return (short)0;
            }
            return BitConverter.ToInt16(bysRet, 0);
        }

        public bool SetAsUint(EC_T_MOTION_CMD dwCmd, int nObj, uint nValue)
        {
            byte[] bys = new byte[8];
            Array.Copy(BitConverter.GetBytes(nObj), 0, bys, 0, 4);
            Array.Copy(BitConverter.GetBytes(nValue), 0, bys, 4, 4);
            byte[] bysRet;
            ECError dwRes = _wrapper.ControlMotion(dwCmd, bys, (UInt16)bys.Length, out bysRet, 0);
            if (dwRes != ECError.EC_NOERROR)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Takes the handle as a uint, unlike the setters; it is still sent as 4 bytes.
        /// </summary>
        public uint GetAsUint(EC_T_MOTION_CMD dwCmd, uint nObj)
        {
            byte[] bys = BitConverter.GetBytes(nObj);
            byte[] bysRet;
            ECError dwRes = _wrapper.ControlMotion(dwCmd, bys, (UInt16)bys.Length, out bysRet, 8);
            if (dwRes != ECError.EC_NOERROR)
            {
                return (uint)0;
            }
            return BitConverter.ToUInt32(bysRet, 0);
        }

        /// <summary>
        /// Asks for 6 reply bytes and reads only the low 2 as a ushort.
        /// </summary>
        public ushort GetAsUshort(EC_T_MOTION_CMD dwCmd, uint nObj)
        {
            byte[] bys = BitConverter.GetBytes(nObj);
            byte[] bysRet;
            ECError dwRes = _wrapper.ControlMotion(dwCmd, bys, (UInt16)bys.Length, out bysRet, 6);
            if (dwRes != ECError.EC_NOERROR)
            {
                return (ushort)0;
            }
            return BitConverter.ToUInt16(bysRet, 0);
        }

        public bool SetAsUshort(EC_T_MOTION_CMD dwCmd, int nObj, ushort nValue)
        {
            byte[] bys = new byte[6];
            Array.Copy(BitConverter.GetBytes(nObj), 0, bys, 0, 4);
            Array.Copy(BitConverter.GetBytes(nValue), 0, bys, 4, 2);
            byte[] bysRet;
            ECError dwRes = _wrapper.ControlMotion(dwCmd, bys, (UInt16)bys.Length, out bysRet, 0);
            if (dwRes != ECError.EC_NOERROR)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Request is 12 bytes: the 4-byte handle, then the 8-byte double at offset 4.
        /// </summary>
        public bool SetAsDouble(EC_T_MOTION_CMD dwCmd, int nObj, double fValue)
        {
            byte[] bys = new byte[12];
            Array.Copy(BitConverter.GetBytes(nObj), 0, bys, 0, 4);
            Array.Copy(BitConverter.GetBytes(fValue), 0, bys, 4, 8);
            byte[] bysRet;
            ECError dwRes = _wrapper.ControlMotion(dwCmd, bys, (UInt16)bys.Length, out bysRet, 0);
            if (dwRes != ECError.EC_NOERROR)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Reads the 8-byte reply as a double; a failed call gives 0.0.
        /// </summary>
        public double GetAsDouble(EC_T_MOTION_CMD dwCmd, int nObj)
        {
            byte[] bys = BitConverter.GetBytes(nObj);
            byte[] bysRet;
            ECError dwRes = _wrapper.ControlMotion(dwCmd, bys, (UInt16)bys.Length, out bysRet, 8);
            if (dwRes != ECError.EC_NOERROR)
            {
                return (double)0;
            }
            return BitConverter.ToDouble(bysRet, 0);
        }
    }
}
