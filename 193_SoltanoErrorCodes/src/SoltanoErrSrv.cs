/*
 * Defines server result codes with group byte 0x00 in the SOLTANO range, so errors and info codes
 * both fall under ErrMaskServer 0xDDE00000. Errors set the 0x00010000 bit and info codes do not.
 * For example, InfoInUse 0xDDE00001 & 0xDDE10000 gives 0xDDE00000, so it counts as info, while
 * InvalidClient 0xDDE10001 gives 0xDDE10000 and counts as an error.
 */
namespace Soltano.ErrorCodes
{
    /// <summary>
    /// Error codes start with 0xDDE1 and info codes with 0xDDE0. SoltanoErr.IsInfo tells them apart by
    /// the 0x00010000 bit.
    /// </summary>
    public class SoltanoErrSrv : SoltanoErr
    {
        // ---------- Server Severe Error Codes ----------
        public const uint CommonError              = 0xDDE100FF;
        /// <summary>
        /// Some names match SoltanoErrDrv codes, but the values differ: InvalidParameters is
        /// 0xDDE10007 here and 0xDDE11002 there.
        /// </summary>
        public const uint InvalidClient            = 0xDDE10001;
        public const uint InvalidMonitoringGroup   = 0xDDE10002;
        public const uint InvalidParameter         = 0xDDE10003;
        public const uint InvalidConnection        = 0xDDE10004;
        public const uint InvalidChannel           = 0xDDE10005;
        public const uint InvalidDriver            = 0xDDE10006;
        public const uint InvalidParameters        = 0xDDE10007;
        public const uint InvalidValue             = 0xDDE10008;
        public const uint DriverNotOpen            = 0xDDE10009;
        public const uint AvailableDriversFailed   = 0xDDE1000A;
        public const uint ClientCrossAccess        = 0xDDE1000B;
        public const uint ReadTimeout              = 0xDDE1000C;
        public const uint WriteTimeout             = 0xDDE1000D;
        public const uint RemoveFailed             = 0xDDE1000E;
        public const uint PermissionFail           = 0xDDE1000F;
        public const uint InvalidXml               = 0xDDE10010;
        public const uint NoData                   = 0xDDE10011;
        public const uint CliSvrMonItemHandling    = 0xDDE10020;
        /// <summary>
        /// The value 0x0FFF keeps the group byte below 0x10, the byte where the driver codes begin.
        /// </summary>
        public const uint MultipleError            = 0xDDE10FFF;

        // ---------- Server Info Codes ----------
        public const uint InfoInUse                = 0xDDE00001;
        /// <summary>
        /// Info codes are nonzero and fail the ErrMaskError test, so IsInfo returns true for them.
        /// </summary>
        public const uint InfoEmptyResult          = 0xDDE00002;
        public const uint InfoGroupInactive        = 0xDDE00003;
        public const uint InfoAnyNothingToDo       = 0xDDE0000C;
        public const uint InfoNothingToDo          = 0xDDE0000D;
        public const uint InfoAnyParameterError    = 0xDDE0000E;
        public const uint InfoAnyError             = 0xDDE0000F;
        public const uint InfoAnySubAccessError    = 0xDDE0000B;
    }
}
