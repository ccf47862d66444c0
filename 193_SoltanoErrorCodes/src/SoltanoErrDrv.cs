/*
 * Defines driver and protocol codes in the SOLTANO 0xDDE range, sorted into groups by the
 * second-lowest byte. Each group has a mask of the form 0xDDE0gg00, and its codes are that mask
 * with the 0x00010000 bit set plus a low byte. For example, ErrMaskProtIp 0xDDE01700 becomes
 * 0xDDE117xx, as in IpNoValidInterface 0xDDE11701. The group byte, 0x10 and above, keeps these
 * codes apart from the server codes in SoltanoErrSrv, whose group byte is 0x00.
 */
namespace Soltano.ErrorCodes
{
    /// <summary>
    /// Every code here starts with 0xDDE1, so SoltanoErr.IsError calls it an error and SoltanoErr.IsInfo
    /// calls it not info.
    /// </summary>
    public class SoltanoErrDrv : SoltanoErr
    {
        // Driver error masks
        public const uint ErrMaskDrvCommon = 0xDDE01000;
        public const uint ErrMaskDrvEthNrt = 0xDDE01300;
        public const uint ErrMaskDrvPowerlink = 0xDDE01400;
        public const uint ErrMaskDrvCanCommon = 0xDDE01500;

        // Special USB driver mask for hash results
        public const uint ErrMaskDrvUsbHash = 0xDDE01600;

        // Protocol error masks
        public const uint ErrMaskProtIp = 0xDDE01700;
        public const uint ErrMaskProtUdp = 0xDDE01800;
        public const uint ErrMaskProtTcp = 0xDDE01900;
        /// <summary>
        /// GCI uses group byte 0x11, out of numeric order with the masks around it, and
        /// GciNoRespAvailable 0xDDE11101 derives from it.
        /// </summary>
        public const uint ErrMaskProtGci = 0xDDE01100;
        public const uint ErrMaskProtEpl = 0xDDE01A00;
        public const uint ErrMaskProtEsdcp = 0xDDE01B00;

        // ---------- Driver Common Error Codes ----------
        public const uint CommonError = 0xDDE110FF;
        /// <summary>
        /// The aggregate codes take the high low bytes 0xFF, 0xF0 and 0xE0 in the common group,
        /// which keeps them clear of the numbered codes that count up from 0x01.
        /// </summary>
        public const uint MultipleErrors = 0xDDE110F0;
        public const uint SingleErrors = 0xDDE110E0;
        public const uint InvalidLink = 0xDDE11001;
        public const uint InvalidParameters = 0xDDE11002;
        public const uint InvalidValue = 0xDDE11003;
        public const uint DriverNotInitialized = 0xDDE11004;
        public const uint InvalidCall = 0xDDE11005;
        public const uint InvalidConfig = 0xDDE11006;
        public const uint InvalidXml = 0xDDE11007;
        public const uint FunctionNotAvailable = 0xDDE11008;
        public const uint InvalidTimeout = 0xDDE11009;
        public const uint InvalidData = 0xDDE1100A;
        public const uint LostConnection = 0xDDE1100B;
        public const uint InvalidSize = 0xDDE1100C;
        public const uint InvalidType = 0xDDE1100D;
        public const uint EmptyResponse = 0xDDE1100E;
        public const uint MultipleResponse = 0xDDE1100F;
        public const uint Timeout = 0xDDE11010;
        public const uint ConfigNotFound = 0xDDE11050;

        /// <summary>
        /// These UDP codes sit in the common group 0xDDE110xx, not in the protocol UDP group
        /// 0xDDE118xx that UdpUnexpectedRx and the UDP timeouts use.
        /// </summary>
        public const uint UdpClientNotConnected = 0xDDE11093;
        public const uint UdpReceiveFailed = 0xDDE11094;
        public const uint UdpSendFailed = 0xDDE11096;

        public const uint InvalidNetwork = 0xDDE11063;
        public const uint InvalidNetworkConfig = 0xDDE11065;

        // GCI information
        public const uint GciNoRespAvailable = 0xDDE11101;

        // LPC device (ESD)
        public const uint NotLanrovelDevice = 0xDDE11601;

        // Protocol IP
        public const uint IpNoValidInterface = 0xDDE11701;
        /// <summary>
        /// Within the IP group, the upper nibble of the low byte clusters the codes into runs:
        /// 0x01, then 0x11 to 0x12, then 0x21 to 0x22, then 0x31, then 0x81.
        /// </summary>
        public const uint IpInvalidAddress = 0xDDE11711;
        public const uint IpInvalidPort = 0xDDE11712;
        public const uint IpUnaccessible = 0xDDE11721;
        public const uint IpPingFailed = 0xDDE11722;
        public const uint IpStreamClosed = 0xDDE11731;
        public const uint IpAddOnFailed = 0xDDE11781;

        // Protocol UDP
        public const uint UdpUnexpectedRx = 0xDDE11801;
        public const uint UdpRxTimeout = 0xDDE11811;
        public const uint UdpTxTimeout = 0xDDE11812;

        // Protocol TCP
        public const uint TcpNotConnected = 0xDDE11901;
        public const uint TcpInvalidBuffer = 0xDDE11911;
        public const uint TcpInvalidArgument = 0xDDE11912;

        // EPL context
        public const uint NoEpl = 0xDDE11A11;

        // EPL sequence layer errors
        public const uint SeqLayer = 0xDDE11A40;
        /// <summary>
        /// The sequence layer codes count up from SeqLayer 0xDDE11A40 inside EPL group 0x1A.
        /// </summary>
        public const uint RxCon = 0xDDE11A41;
        public const uint TxCon = 0xDDE11A42;
        public const uint RxSeqNo = 0xDDE11A44;
        public const uint TxSeqNo = 0xDDE11A45;

        // EPL errors
        public const uint EplRxInvalid = 0xDDE11A30;
        /// <summary>
        /// These SOLTANO-prefixed EPL codes differ from the EplErr constants, which carry no 0xDDE
        /// prefix, so a value from one set cannot match the other.
        /// </summary>
        public const uint EplRxNoResp = 0xDDE11A31;
        public const uint EplRxTransactId = 0xDDE11A32;
        public const uint EplRxDataCorrupt = 0xDDE11A33;
        public const uint SeqErrorResp = 0xDDE11A50;

        // ESDCP errors
        public const uint EsdcpInvalidResponse = 0xDDE11B01;
        /// <summary>
        /// The ESDCP group is split into two runs of low bytes, 0x01 to 0x03 and 0x10 to 0x11.
        /// </summary>
        public const uint EsdcpCorruptTelegram = 0xDDE11B02;
        public const uint EsdcpOptionMissed = 0xDDE11B03;
        public const uint EsdcpConfigRefused = 0xDDE11B10;
        public const uint EsdcpConfigDontMatch = 0xDDE11B11;
    }
}
