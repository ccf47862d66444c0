namespace EcWrapperDotNet
{
    /// <summary>
    /// EtherCAT Notification Code
    /// </summary>
    public enum DN_NotifyCode
    {
        /// <summary>
        /// This enum has no base type, so it is int. Every value fits, but casting from a native
        /// uint above int.MaxValue would wrap.
        /// </summary>
        UNDEFINED               = 0x0000,
        STATECHANGED            = 0x0001, 
        ETH_LINK_CONNECTED      = 0x0002,   // Ethernet link status, connect or disconnect           
        SB_STATUS               = 0x0003,
        DC_STATUS               = 0x0004,
        DC_SLV_SYNC             = 0x0005,
        #region [DCL_STATUS]
        DCL_STATUS              = 0x0008,
        #endregion
        DCM_SYNC                = 0x0009,

        #region [DCX_SYNC]
        DCX_SYNC                = 0x000A,
        #endregion

        /// <summary>
        /// 0x0006 to 0x0007 and 0x000B to 0x0014 are not named.
        /// </summary>
        SLAVE_STATECHANGED      = 0x0015,
        SLAVES_STATECHANGED     = 0x0016,
        /// <summary>
        /// 0x0064 (100) starts a second range of general codes, which continues at 0x0065 below.
        /// </summary>
        RAWCMD_DONE             = 0x0064,

        #region [COE_TX_PDO]
        /// <summary>
        /// Bits 16 and up select a group. 0x0002xxxx holds the mailbox codes, the same group as
        /// MBOXRCV.
        /// </summary>
        COE_TX_PDO              = 0x00020001,       //Tx PDO (CoE) written via SDO
        #endregion

        SLAVE_PRESENCE          = 0x0065,
        SLAVES_PRESENCE         = 0x0066,
        REFCLOCK_PRESENCE       = 0x0067,        //< Reference clock detection finished
        MASTER_RED_STATECHANGED = 0x0068,
        MASTER_RED_FOREIGN_SRC_MAC = 0x0069,
        SLAVE_REGISTER_TRANSFER = 0x006A,
        PORT_OPERATION          = 0x006C,
        SLAVE_IDENTIFICATION    = 0x006D,
        RELEASE_FORCED_PROCESSDATA = 0x006E,
        #region [SB_EEPROM_ACCESS_DENIED]
        /// <summary>
        /// 0x0003xxxx is the group shared with SB_MISMATCH and SB_DUPLICATE_HC_NODE.
        /// </summary>
        SB_EEPROM_ACCESS_DENIED = 0x00030004,
        #endregion

        #region [SB_SLAVE_IDENT_TIMEOUT]
        SB_SLAVE_IDENT_TIMEOUT  = 0x00030005,
        #endregion

        /// <summary>
        /// 0x006B is not named.
        /// </summary>
        CONFIG_LOAD             = 0x006F,

        /* Errors */
        CYCCMD_WKC_ERROR                    = 0x10001,      /**< Working Counter Error During Cyclic Command */
        MASTER_INITCMD_WKC_ERROR            = 0x10002,      /**< Working Counter Error During Initialization Commands at Master */
        SLAVE_INITCMD_WKC_ERROR             = 0x10003,      /**< Working Counter Error During Initialization Commands at Slave */
        EOE_MBXSND_WKC_ERROR                = 0x10007,      /**< EC_NOTIFY_EOE_MBXSND_WKC_ERROR */
        COE_MBXSND_WKC_ERROR                = 0x10008,      /**< EC_NOTIFY_COE_MBXSND_WKC_ERROR */
        FOE_MBXSND_WKC_ERROR                = 0x10009,      /**< EC_NOTIFY_FOE_MBXSND_WKC_ERROR */
        FRAME_RESPONSE_ERROR                = 0x1000A,      /**< EC_NOTIFY_FRAME_RESPONSE_ERROR */
        SLAVE_INITCMD_RESPONSE_ERROR        = 0x1000B,      /**< EC_NOTIFY_SLAVE_INITCMD_RESPONSE_ERROR */
        MASTER_INITCMD_RESPONSE_ERROR       = 0x1000C,      /**< EC_NOTIFY_MASTER_INITCMD_RESPONSE_ERROR */
        MBSLAVE_INITCMD_TIMEOUT             = 0x1000E,      /**< Timeout During Slave Mailbox Initialization Command */
        NOT_ALL_DEVICES_OPERATIONAL         = 0x1000F,      /**< not all devices went into operational state */
        ETH_LINK_NOT_CONNECTED              = 0x10010,      /**< Ethernet Link not connected */
        RED_LINEBRK                         = 0x10012,      /**< Ethernet Redundancy has detected a line break */
        STATUS_SLAVE_ERROR                  = 0x10013,      /**< EC_NOTIFY_STATUS_SLAVE_ERROR */
        SLAVE_ERROR_STATUS_INFO             = 0x10014,      /**< EC_NOTIFY_SLAVE_ERROR_STATUS_INFO */
        SLAVE_NOT_ADDRESSABLE               = 0x10015,      /**< EC_NOTIFY_SLAVE_NOT_ADDRESSABLE */
        SOE_MBXSND_WKC_ERROR                = 0x10017,      /**< EC_NOTIFY_SOE_MBXSND_WKC_ERROR */
        SOE_WRITE_ERROR                     = 0x10018,      /**< EC_NOTIFY_SOE_WRITE_ERROR */
        MBSLAVE_COE_SDO_ABORT               = 0x10019,      /**< EC_NOTIFY_MBSLAVE_COE_SDO_ABORT */
        CLIENTREGISTRATION_DROPPED          = 0x1001A,      /**< EC_NOTIFY_CLIENTREGISTRATION_DROPPED */
        RED_LINEFIXED                       = 0x1001B,      /**< EC_NOTIFY_RED_LINEFIXED If line break (0x10012) or slave error has caused a redundant operation the master has resumed to normal operation */
        FOE_MBSLAVE_ERROR                   = 0x1001C,      /**< EC_NOTIFY_FOE_MBSLAVE_ERROR */
        MBXRCV_INVALID_DATA                 = 0x1001D,      /**< EC_NOTIFY_MBXRCV_INVALID_DATA */
        PDIWATCHDOG                         = 0x1001E,      /**< EC_NOTIFY_PDIWATCHDOG */
        SLAVE_NOTSUPPORTED                  = 0x1001F,      /**< EC_NOTIFY_SLAVE_NOTSUPPORTED Found junction slave does not support the required ESC features (redundancy, number of ports) */
        SLAVE_UNEXPECTED_STATE              = 0x10020,      /**< EC_NOTIFY_SLAVE_UNEXPECTED_STATE */
        ALL_DEVICES_OPERATIONAL             = 0x10021,      /**< EC_NOTIFY_ALL_DEVICES_OPERATIONAL */
        VOE_MBXSND_WKC_ERROR                = 0x10022,      /**< EC_NOTIFY_VOE_MBXSND_WKC_ERROR */
        EEPROM_CHECKSUM_ERROR               = 0x10023,      /**< EC_NOTIFY_EEPROM_CHECKSUM_ERROR */
        JUNCTION_RED_CHANGE                 = 0x10025,      /**< EC_NOTIFY_JUNCTION_RED_CHANGE */
        SLAVES_UNEXPECTED_STATE             = 0x10026,      /**< EC_NOTIFY_SLAVES_UNEXPECTED_STATE */
        /// <summary>
        /// Listed out of numeric order. The value 0x10024 is what matters, not the position.
        /// </summary>
        LINE_CROSSED                        = 0x10024,      /**< Ethernet Redundancy has detected a line crossed */
        SLAVES_ERROR_STATUS                 = 0x10027,      /**< EC_NOTIFY_SLAVES_ERROR_STATUS */
        FRAMELOSS_AFTER_SLAVE               = 0x10028,      /**< EC_NOTIFY_FRAMELOSS_AFTER_SLAVE */
        S2SMBX_ERROR                        = 0x10029,      /**< EC_NOTIFY_S2SMBX_ERROR */
        BAD_CONNECTION                      = 0x1002A,      /**< EC_NOTIFY_BAD_CONNECTION, failed to perform Transition PS->SO but ESM Error is not detected? */
        COMMUNICATION_TIMEOUT               = 0x1002B,      /**< EC_NOTIFY_BUS_TIMEOUT */
        /// <summary>
        /// 0x1002C is the last named error code.
        /// </summary>
        TAP_LINK_STATUS                     = 0x1002C,


        /// <summary>
        /// Mailbox group base, 0x00020000. COE_TX_PDO is base + 1.
        /// </summary>
        MBOXRCV             = 0x00020000,
        SB_MISMATCH         = 0x00030002,
        SB_DUPLICATE_HC_NODE= 0x00030003,
        /// <summary>
        /// 0x0004xxxx is the group for the HC_ codes.
        /// </summary>
        HC_DETECTADDGROUPS  = 0x00040002,
        HC_PROBEALLGROUPS   = 0x00040003,
        HC_TOPOCHGDONE      = 0x00040004
    }

    /// <summary>
    /// EC_T_NOTIFYPARMS Type
    /// </summary>
    public enum DN_NotifyType : uint
    {
        /// <summary>
        /// Zero means no type was set.
        /// </summary>
        EUnknown     = 0x0000,
        EError       = 0x0001,
        EInfo        = 0x0002,
        EMailBox     = 0x0003,
        EBusScan     = 0x0004,
        EHotConnect  = 0x0005,
        EApp         = 0x0006
    }
}
