using System.Globalization;

namespace Lanrovel.Communication.Ld2.Service.Driver.Contracts.Results
{
    /// <summary>
    /// Error code and category pair. Success is decided by ErrorCode alone.
    /// </summary>
    public readonly struct DriverResult
    {
        public DriverResult(SoltanoError errorCode, SoltanoErrorCategory errorClass = SoltanoErrorCategory.Soltano)
        {
            ErrorCode = errorCode;
            // Success never carries a category, so a result without an error always reads
            // Undefined.
            ErrorClass = errorCode == SoltanoError.None ? SoltanoErrorCategory.Undefined : errorClass;
        }

        public SoltanoErrorCategory ErrorClass { get; }
        public SoltanoError ErrorCode { get; }
        public bool Failed => ErrorCode != SoltanoError.None;

        /// <summary>
        /// These codes count as connection loss, so SoltanoException adds the connection note for them.
        /// </summary>
        public bool IsConnectionError =>
            ErrorCode is SoltanoError.IpPingFailed or SoltanoError.TcpNotConnected or SoltanoError.LostConnection
            || ErrorCode == SoltanoError.PcDataSize;
        public bool Success => !Failed;

        public override string ToString()
        {
            // Prints the numeric values in hex, category first and code second. For example, Soltano
            // with InvalidLink prints "0x5/0xDDE11001".
            return
                string.Format(CultureInfo.InvariantCulture, "0x{0:X}/0x{1:X}", ErrorClass, ErrorCode);
        }
    }
}
