namespace Soltano.ErrorCodes
{
    /// <summary>
    /// EPL codes are grouped by their upper 16 bits: 0x0504 for the sequence layer, 0x0601 to
    /// 0x0609 for validation, and 0x0800 for general errors. None of them carry the 0xDDE1 SOLTANO
    /// prefix, so they stay apart from the SoltanoErrDrv and SoltanoErrSrv codes.
    /// </summary>
    public class EplErr : SoltanoErr
    {
        // ---------- EPL Sequence Layer Specific Error Codes ----------
        public const uint EplTimeout = 0x05040000;
        public const uint EplCmdNotValid = 0x05040001;
        public const uint EplInvalidBlockSize = 0x05040002;
        public const uint EplInvalidSequNo = 0x05040003;
        public const uint EplOutOfMemory = 0x05040005;

        // ---------- EPL Validation Error Codes ----------
        public const uint EplUnsuppAccess = 0x06010000;
        public const uint EplReadToWriteOnly = 0x06010001;
        public const uint EplWriteToReadOnly = 0x06010002;
        /// <summary>
        /// The upper word separates the object, mapping, hardware, length and value groups. The
        /// lower word picks the case within each group.
        /// </summary>
        public const uint EplObjNotExist = 0x06020000;
        public const uint EplObjNotMappable = 0x06040041;
        public const uint EplPdoOverrun = 0x06040042;
        public const uint EplParamIncomp = 0x06040043;
        public const uint EplInvalidHeartbeat = 0x06040044;
        public const uint EplDevIntIncomp = 0x06040047;
        public const uint EplAccErrOnHwErr = 0x06060000;
        public const uint EplTypeOrLenErr = 0x06070010;
        public const uint EplLenTooHigh = 0x06070012;
        public const uint EplLenTooLow = 0x06070013;
        public const uint EplInvalidSubIdx = 0x06090011;
        public const uint EplValRangeExceed = 0x06090030;
        public const uint EplValTooHigh = 0x06090031;
        public const uint EplValTooLow = 0x06090032;
        public const uint EplMaxLessMin = 0x06090036;

        // ---------- EPL General Error Codes ----------
        public const uint EplGenErr = 0x08000000;
        public const uint EplDataErr = 0x08000020;
        public const uint EplDataErrLoc = 0x08000021;
        public const uint EplDataErrState = 0x08000022;
        public const uint EplDataErrObjDict = 0x08000023;
        public const uint EplDataSetEmpty = 0x08000024;
    }
}
