/*
 * Error codes for the driver stack as unsigned 32-bit values. Members prefixed Dev use 0x0000 in
 * the high word, those prefixed Pc use 0x0001, and most others use 0xDDE1. DriverResult treats
 * only None as success, and it treats IpPingFailed, TcpNotConnected, LostConnection and PcDataSize
 * as connection errors, for which SoltanoException adds a connection note. Several names at the
 * end are aliases of earlier values.
 */
using System.Diagnostics.CodeAnalysis;

namespace Lanrovel.Communication.Ld2.Service.Driver.Contracts
{
    [SuppressMessage("Design", "CA1008:Enums sollten Nullwert aufweisen", Justification = "<Ausstehend>")]
    public enum SoltanoError : uint
    {
        /// <summary>
        /// OK and NoError have this same value, so either one also counts as success.
        /// </summary>
        None = 0x0000_0000,
        /// <summary>
        /// Same value as ERR_INTERNAL in AdsSoltanoError.
        /// </summary>
        AnyError = 0xDDE1_0000,
        ConfigNotFound = 0xDDE1_1050,
        DriverNotInitialized = 0xDDE1_1004,
        EmptyResponse = 0xDDE1_100E,
        EsdcpConfigDontMatch = 0xDDE1_1B11,
        EsdcpConfigRefused = 0xDDE1_1B10,
        EsdcpCorruptTelegram = 0xDDE1_1B02,
        EsdcpInvalidResponse = 0xDDE1_1B01,
        EsdcpOptionMissed = 0xDDE1_1B03,
        /// <summary>
        /// FunctionNotAvailable, InvalidData and InvalidTimeout share their values with AdsSoltanoError
        /// codes.
        /// </summary>
        FunctionNotAvailable = 0xDDE1_1008,
        GciNoRespAvailable = 0xDDE1_1101,

        /// <summary>
        /// This is the only code in the 0xDDE0 range; every other driver-side code here starts with
        /// 0xDDE1.
        /// </summary>
        InfoAnyParameterError = 0xDDE0_000E,
        InvalidCall = 0xDDE1_1005,
        InvalidData = 0xDDE1_100A,
        InvalidLink = 0xDDE1_1001,
        InvalidNetworkConfig = 0xDDE1_1065,
        InvalidConfiguration = 0xDDE1_1066,
        InvalidParameters = 0xDDE1_1002,
        InvalidTimeout = 0xDDE1_1009,
        InvalidValue = 0xDDE1_1003,
        GciInvalidFileHandle = 0xDDE1_1006,
        GciEmptyFileHandle = 0xDDE1_10A0,
        InvalidXml = 0xDDE1_1007,
        IpAddOnFailed = 0xDDE1_1781,
        IpInvalidAddress = 0xDDE1_1711,
        IpInvalidPort = 0xDDE1_1712,
        IpNoValidInterface = 0xDDE1_1701,
        /// <summary>
        /// This is one of the four codes that DriverResult.IsConnectionError tests.
        /// </summary>
        IpPingFailed = 0xDDE1_1722,
        IpStreamClosed = 0xDDE1_1731,
        IpUnaccessible = 0xDDE1_1721,
        /// <summary>
        /// Connection is an alias for this value, so a Connection code counts as a connection error
        /// as well.
        /// </summary>
        LostConnection = 0xDDE1_100B,
        MultipleResponse = 0xDDE1_100F,
        NotLanrovelDevice = 0xDDE1_1601,

        TcpInvalidArgument = 0xDDE1_1912,
        TcpInvalidBuffer = 0xDDE1_1911,
        /// <summary>
        /// TcpNotConnected is also tested by IsConnectionError.
        /// </summary>
        TcpNotConnected = 0xDDE1_1901,
        Timeout = 0xDDE1_1010,
        UdpRxTimeout = 0xDDE1_1811,
        UdpUnexpectedRx = 0xDDE1_1801,
        ValueMissing = 0xDDE1_1802,
        ValueNull = 0xDDE1_1803,

        DevInvalidIndex = 0x0000_8424,
        DevInvalidParameterLength = 0x0000_8421,
        DevInvalidService = 0x0000_8423,
        DevInvalidSubIndex = 0x0000_8425,
        DevLimitViolation = 0x0000_840C,
        DevParameterInitError = 0x0000_841A,
        DevReadNotAllowed = 0x0000_8416,
        DevSvrRqstUnknown = 0x0000_900A,

        DevUnknownParameter = 0x0000_840E,
        /// <summary>
        /// PcDataSize is the only Pc code that IsConnectionError treats as connection loss.
        /// </summary>
        PcDataSize = 0x0001_9031,
        PcGmqWrong = 0x0001_9033,
        PcGmtWrong = 0x0001_9009,
        PcGsvWrong = 0x0001_9032,
        /// <summary>
        /// Pc codes here repeat the Dev codes in the low 16 bits with 0x0001 in the high word, for
        /// example 0x8424 and 0x0001_8424 for the invalid index.
        /// </summary>
        PcInvalidIndex = 0x0001_8424,
        PcInvalidLength = 0x0001_8438,
        PcInvalidSize = 0x0001_8414,
        PcInvalidSubIndex = 0x0001_8425,
        PcInvalidType = 0x0001_840B,
        PcSrvTimeout = 0x0001_900E,
        PcTidWrong = 0x0001_9003,

        // Codes the ADS EtherCAT transport (524) reports; OK and Connection are the existing codes by other names.
        OK = None,
        Connection = LostConnection,
        /// <summary>
        /// From Internal to DeviceErrorAccessDenied the codes are plain decimals from 5900 to 5912,
        /// and DriverResult.ToString prints 5900 as 0x170C.
        /// </summary>
        Internal = 5900,
        DeviceSyntax = 5901,
        HostErrorSystemError = 5902,
        HostErrorInvalidIPAddr = 5903,
        HostErrorInvalidPort = 5904,
        DeviceErrorServiceNotSupported = 5905,
        DeviceErrorInvalidData = 5906,
        DeviceErrorTimeout = 5907,
        DeviceErrorInvalidState = 5908,
        DeviceErrorInvalidOffset = 5909,
        DeviceErrorInvalidSize = 5910,
        DeviceErrorInvalidGroup = 5911,
        DeviceErrorAccessDenied = 5912,

        NoError = None
    }
}
