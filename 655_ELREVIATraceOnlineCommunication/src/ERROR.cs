/*
 * Defines the numeric result codes the device reports, as an int-backed enum so a raw code can be
 * cast straight to a named value.
 */
namespace ELREVIA.TraceOnlineCommunication
{
    /// <summary>
    /// Result codes returned by the device.
    /// </summary>
    public enum ERROR : int
    {
        Ok = 0,
        Failed = 1,
        Parameter = 2,
        NotInitialized = 3,
        /// <summary>
        /// The values are not contiguous, and a raw code that is not listed still casts to ERROR
        /// but matches no named member.
        /// </summary>
        Duplicate = 18,
        NotSupported = 24,
        NoAccessRights = 25,
        EntriesRemaining = 27,
        LicenseMissing = 38,
        OperationDenied = 39,
        AppReadOnly = 74,
        LicenseExceeded = 75,
        /// <summary>
        /// Codes from 256 upward fall into blocks that share a name prefix: Net, CHS, L7, App and
        /// TLS.
        /// </summary>
        NetFailed = 256,
        NetNotConnected = 257,
        NetMsgSize = 258,
        NetNoRoute = 259,
        NetTimeout = 260,
        NetPkgInvalid = 261,
        NetProtocolid = 262,
        CHSProtocol = 387,
        CHSClosed = 392,
        CHSEncryptionNotReadyYet = 396,
        L7UnknownCmdGrp = 769,
        L7UnknownCmd = 770,
        AppNotCreated = 1281,
        AppBPConditionTooComplex = 1293,
        AppBPBreakpointNotSet = 1294,
        AppBPInterpCodeTooComplex = 1295,
        AppBPBreakpointNotDeleted = 1304,
        TLS_INTERNAL = 1536,
        TLS_RAND_NOT_INIT = 1537,
        TLS_IO_CONNECTION_CLOSED = 1552,
        TLS_IO_RETRY = 1553,
        TLS_IO_SYSTEM = 1554,
        TLS_CERT_INVALID = 1568,
        TLS_CERT_SELFSIGNED = 1569,
        TLS_CERT_EXPIRED = 1570,
    }
}
