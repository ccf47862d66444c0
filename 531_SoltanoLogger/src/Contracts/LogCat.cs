using System;

namespace Soltano.Logger.Contracts
{
    /// <summary>
    /// Log categories, 64 bits. The level bits pick the writing function (Logging.GenerateMsg),
    /// the LC* bits form the release mask that LogCtrl reads from LogCtrl.xml, and the driver
    /// categories are display masks that the drivers add to each line.
    /// </summary>
    [Flags]
    public enum LogCat : ulong
    {
        // Levels
        OnSignal = 1UL << 0,
        Std = 1UL << 1,
        Neop = 1UL << 2,
        Dbg = 1UL << 3,
        SyncInfo = 1UL << 4,
        Abort = 1UL << 5,
        Error = 1UL << 6,
        Catch = 1UL << 7,
        Throw = 1UL << 8,
        ErrorCat = Abort | Error | Catch | Throw,
        Syncops = SyncInfo,
        Debug = Dbg,

        // Display flags
        Offline = 1UL << 9,
        Sync = 1UL << 10,
        Direct = 1UL << 11,
        OnlyToClient = 1UL << 12,
        Memory = 1UL << 13,

        // Release: enable, levels, data
        LCLogOn = 1UL << 14,
        LCLogStd = 1UL << 15,
        LCLogNeop = 1UL << 16,
        LCLogDebug = 1UL << 17,
        LCLogSync = 1UL << 18,
        LCLogData = 1UL << 19,

        // Release: domains
        LCDService = 1UL << 20,
        LCDEthernet = 1UL << 21,
        LCDUsbHash = 1UL << 22,
        LCDCan2177 = 1UL << 23,
        LCDAds = 1UL << 24,
        LCDDiag = 1UL << 25,
        LCDSimulator = 1UL << 26,
        LCSCliLog = 1UL << 27,
        Client = LCSCliLog,
        LCSDrLog = LCDService | LCDEthernet | LCDUsbHash | LCDCan2177 | LCDAds | LCDDiag | LCDSimulator,

        // Release: service subcategories
        LCSClient = 1UL << 28,
        LCSDrv = 1UL << 29,
        LCSChan = 1UL << 30,
        LCSConn = 1UL << 31,
        LCSRW = 1UL << 32,
        LCSMoni = 1UL << 33,
        LCSMask = LCSClient | LCSDrv | LCSChan | LCSConn | LCSRW | LCSMoni,

        // Release: driver addressing subcategories
        LCDNone = 1UL << 34,
        LCDAdr = 1UL << 35,
        LCDProt = 1UL << 36,
        LCDLink = 1UL << 37,
        LCDMask1 = LCDNone | LCDAdr | LCDProt | LCDLink,

        // Release: driver protocol subcategories
        LCDGci = 1UL << 38,
        LCDEsdcp = 1UL << 39,
        LCDAif = 1UL << 40,
        LCDCan2177v = 1UL << 41,
        LCDMask2 = LCDGci | LCDEsdcp | LCDAif | LCDCan2177v,
        Gci = LCDGci,
        GCI = LCDGci,
        Usb = LCDUsbHash,

        // Driver categories
        Trace = 1UL << 42,
        Driver = 1UL << 43,
        DrvInit = 1UL << 44,
        DrvScan = 1UL << 45,
        DriverScan = DrvScan,
        DrvConnect = 1UL << 46,
        Connect = 1UL << 47,
        Param = 1UL << 48,
        Method = 1UL << 49,
        Io = 1UL << 50,
        Tx = 1UL << 51,
        Rx = 1UL << 52,
        Bus = 1UL << 53,
        Enum = 1UL << 54,
        Registry = 1UL << 55,
        GciRawData = 1UL << 56,
        DataSniff = 1UL << 57,
        IasParm = 1UL << 58,
        IasSg = 1UL << 59,
        UdpIp = 1UL << 60,
        Cp2 = 1UL << 61,
        Cp32 = 1UL << 62,
        CommonEthernetParam = 1UL << 63,
        LCDMask3 = 0xFFFFFC0000000000UL,
    }
}
