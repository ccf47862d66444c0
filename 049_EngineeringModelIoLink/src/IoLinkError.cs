namespace Engineering.Model.IoLink
{
    /// <summary>
    /// Base class describing an error code and an additional code according to the IO-Link standard/specification.
    /// </summary>
    public class IoLinkError
    {
        /// <summary>
        /// Returns the error code.
        /// </summary>
        public byte ErrorCode { get; }

        /// <summary>
        /// Returns the additional code (e.g. detailed error).
        /// </summary>
        public byte AdditionalCode { get; }

        /// <summary>
        /// Constructs an instance of the <see cref="IoLinkError"/> class.
        /// </summary>
        /// <param name="errorCode">The value of the error code.</param>
        /// <param name="additionalCode">The value of the additional code (e.g. detailed error).</param>
        public IoLinkError(byte errorCode, byte additionalCode)
        {
            ErrorCode = errorCode;
            AdditionalCode = additionalCode;
        }

        /// <summary>
        /// Supplies the error text of the actual error code.
        /// </summary>
        /// <returns>The error text of the actual error code.</returns>
        public string GetText()
        {
            // Only error codes 0x40 and 0x80 have texts; any other code gives "Unknown error"
            // whatever its additional code.
            switch (ErrorCode)
            {
                case 0x40:
                    return Ioli_0x40_GetText();
                case 0x80:
                    return Ioli_0x80_GetText();
            }

            return "Unknown error";
        }

        /// <summary>
        /// Looks up texts for error code 0x40; an additional code not listed here gives "Unknown
        /// error". A new code also needs its resource string in IoLinkErrorTexts.
        /// </summary>
        private string Ioli_0x40_GetText()
        {
            switch (AdditionalCode)
            {
                case 0x01:
                    return IoLinkErrorTexts.ErrorCode0x40_AddCode0x01;
                case 0x02:
                    return IoLinkErrorTexts.ErrorCode0x40_AddCode0x02;
                case 0x03:
                    return IoLinkErrorTexts.ErrorCode0x40_AddCode0x03;
                case 0x04:
                    return IoLinkErrorTexts.ErrorCode0x40_AddCode0x04;
                case 0x05:
                    return IoLinkErrorTexts.ErrorCode0x40_AddCode0x05;
                case 0x06:
                    return IoLinkErrorTexts.ErrorCode0x40_AddCode0x06;
                case 0x11:
                    return IoLinkErrorTexts.ErrorCode0x40_AddCode0x11;
                case 0x34:
                    return IoLinkErrorTexts.ErrorCode0x40_AddCode0x34;
                case 0x36:
                    return IoLinkErrorTexts.ErrorCode0x40_AddCode0x36;
            }

            return "Unknown error";
        }

        /// <summary>
        /// Looks up texts for error code 0x80; several additional codes share the same wording but
        /// keep their own resource entries, so each can be translated separately.
        /// </summary>
        private string Ioli_0x80_GetText()
        {
            switch (AdditionalCode)
            {
                case 0x00:
                    return IoLinkErrorTexts.ErrorCode0x80_AddCode0x00;
                case 0x11:
                    return IoLinkErrorTexts.ErrorCode0x80_AddCode0x11;
                case 0x12:
                    return IoLinkErrorTexts.ErrorCode0x80_AddCode0x12;
                case 0x20:
                    return IoLinkErrorTexts.ErrorCode0x80_AddCode0x20;
                case 0x21:
                    return IoLinkErrorTexts.ErrorCode0x80_AddCode0x21;
                case 0x22:
                    return IoLinkErrorTexts.ErrorCode0x80_AddCode0x22;
                case 0x23:
                    return IoLinkErrorTexts.ErrorCode0x80_AddCode0x23;
                case 0x30:
                    return IoLinkErrorTexts.ErrorCode0x80_AddCode0x30;
                case 0x31:
                    return IoLinkErrorTexts.ErrorCode0x80_AddCode0x31;
                case 0x32:
                    return IoLinkErrorTexts.ErrorCode0x80_AddCode0x32;
                case 0x33:
                    return IoLinkErrorTexts.ErrorCode0x80_AddCode0x33;
                case 0x34:
                    return IoLinkErrorTexts.ErrorCode0x80_AddCode0x34;
                case 0x35:
                    return IoLinkErrorTexts.ErrorCode0x80_AddCode0x35;
                case 0x36:
                    return IoLinkErrorTexts.ErrorCode0x80_AddCode0x36;
                case 0x40:
                    return IoLinkErrorTexts.ErrorCode0x80_AddCode0x40;
                case 0x41:
                    return IoLinkErrorTexts.ErrorCode0x80_AddCode0x41;
                case 0x82:
                    return IoLinkErrorTexts.ErrorCode0x80_AddCode0x82;
            }

            return "Unknown error";
        }
    }
}
