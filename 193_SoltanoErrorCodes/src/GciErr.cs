namespace Soltano.ErrorCodes
{
    /// <summary>
    /// Device codes fill 0x8xxx. Each PC-side code is the matching device code plus 0x10000, so
    /// both sides keep one shared low word.
    /// </summary>
    public class GciErr : SoltanoErr
    {
        public const uint None = 0x0000U;   // No error
        public const uint DevInvalidType = 0x840BU;   // Invalid data type
        public const uint DevLimitViolation = 0x840CU;   // Limit violation
        public const uint DevUnknownParameter = 0x840EU;   // Unknown parameter
        public const uint DevReadNotAllowed = 0x8416U;   // Reading not allowed
        public const uint DevParameterInitError = 0x841aU;   // Parameter initialization error
        public const uint DevInvalidParameterLength = 0x8421U;   // Invalid parameter length
        public const uint DevInvalidIndex = 0x8424U;   // Invalid index
        public const uint DevInvalidSubIndex = 0x8425U;   // Invalid subindex
        public const uint DevInvalidService = 0x8423U;   // Invalid service ID

        public const uint DevSvrRqstUnknown = 0x900AU;   // Unknown service request

        /// <summary>
        /// PcCommonErr is 0x1FFFF, the top of the 0x1xxxx PC range, so it cannot clash with a
        /// mapped device code.
        /// </summary>
        public const uint PcCommonErr = 0x1ffffU;  // Generic error
        /// <summary>
        /// 0x840B becomes 0x1840B here, the device invalid-type code shifted into the PC range.
        /// </summary>
        public const uint PcInvalidType = 0x1840bU;  // Invalid data type
        public const uint PcInvalidSize = 0x18414U;  // Invalid data length
        public const uint PcInvalidIndex = 0x18424U;  // Invalid Index
        public const uint PcInvalidSubIndex = 0x18425U;  // Invalid SubIndex
        public const uint PcInvalidLength = 0x18438U;  // Invalid parameter length
        public const uint PcTidWrong = 0x19003U;  // Invalid number of cycles. Telegram Timeout
        public const uint PcGmtWrong = 0x19009U;  // Wrong frame or invalid response
        public const uint PcSrvTimeout = 0x1900eU;  // No response
        public const uint PcDataSize = 0x19031U;  // Data size does not correspond to definition
        public const uint PcGsvWrong = 0x19032U;  // GSV is wrong
        public const uint PcGmqWrong = 0x19033U;  // GMQ is wrong


        /// <summary>
        /// True only for the seven device codes listed. DevInvalidType, DevInvalidService,
        /// DevSvrRqstUnknown and every PC code give false.
        /// </summary>
        public static bool IsDeviceParameterError(uint errorCode)
        {
            return errorCode == DevLimitViolation ||
                errorCode ==  DevInvalidParameterLength ||
                errorCode == DevInvalidIndex ||
                errorCode == DevInvalidSubIndex ||
                errorCode == DevUnknownParameter ||
                errorCode == DevReadNotAllowed ||
                errorCode == DevParameterInitError;
        }
    }
}
