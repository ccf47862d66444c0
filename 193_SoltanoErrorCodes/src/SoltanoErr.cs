namespace Soltano.ErrorCodes
{
    /// <summary>
    /// Contains general definitions for SOLTANO error codes.
    /// </summary>
    public class SoltanoErr
    {
        /// <summary>
        /// No error.
        /// </summary>
        public const uint NoError = 0U;

        // ---------- Error Classification ----------

        /// <summary>
        /// Mask for all SOLTANO Errors.
        /// </summary>
        public const uint AnySoltano = 0xDDE00000;

        /// <summary>
        /// Mask for all general SOLTANO Errors.
        /// </summary>
        public const uint AnyError = ErrMaskError;

        /// <summary>
        /// Highest possible Error code.
        /// </summary>
        public const uint InvalidErrCode = 0xDDEFFFFF;

        /// <summary>
        /// Mask for general SOLTANO Errors.
        /// </summary>
        public const uint ErrMaskError = 0xDDE10000;

        /// <summary>
        /// Mask for general SOLTANO Info.
        /// </summary>
        public const uint ErrMaskInfo = 0xDDE00000;

        /// <summary>
        /// Mask for general SOLTANO Server codes.
        /// </summary>
        public const uint ErrMaskServer = 0xDDE00000;

        /// <summary>
        /// Mask for general driver codes.
        /// </summary>
        public const uint ErrMaskDriver = 0xDDE01000;

        /// <summary>
        /// Any nonzero code counts as an error, info codes included.
        /// </summary>
        public static bool IsError(uint errCode)
        {
            return errCode != NoError;
        }

        /// <summary>
        /// True for nonzero codes that lack one or more ErrMaskError bits. So non-SOLTANO codes such as
        /// GCI 0x840C (0x840C &amp; 0xDDE10000 is 0) also count as info.
        /// </summary>
        public static bool IsInfo(uint errCode)
        {
            return IsError(errCode) && ((errCode & ErrMaskError) != ErrMaskError);
        }
    }
}
