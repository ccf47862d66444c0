using Lanrovel.Communication.Ld2.Service.Contracts.Handles;

using SoltanoContracts = Lanrovel.Communication.Ld2.Service.Driver.Contracts;

namespace Lanrovel.Communication.Ld2.Service.Core.Driver {
    /// <summary>
    /// Ld2.Service specific implementations of <see cref="ErrorCode"/>.
    /// </summary>
    public static class ErrorCodes {
        /// <summary>
        /// Cast <see cref="SoltanoContracts.SoltanoError"/> into <see cref="ErrorCode"/>.
        /// </summary>
        /// <param name="err">SOLTANO error code to cast</param>
        /// <returns>equivalent <see cref="ErrorCode"/></returns>
        public static ErrorCode ToErrorCode(this SoltanoContracts.SoltanoError err) => new ErrorCode((uint)err);

        /// <summary>
        /// Error code that is used in case of lost connection to the device.
        /// </summary>
        public static readonly ErrorCode LostConnection = new ErrorCode(0xDDE1100B); // = 3722514443u

        /// <summary>
        /// Error code that is used in case of missing value for variable.
        /// </summary>
        public static readonly ErrorCode MissingValue = new ErrorCode(0xDDE11802); // = 3722516482u

        /// <summary>
        /// Error code that is used in case of the value of a variable is <c>null</c>.
        /// </summary>
        public static readonly ErrorCode NullValue = new ErrorCode(0xDDE11803); // = 3722516483u
    }
} // Lanrovel.Communication.Ld2.Service.Core.Driver
