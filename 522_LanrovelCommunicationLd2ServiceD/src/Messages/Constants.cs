namespace Lanrovel.Communication.Ld2.Service.Driver.Protocol.Gci.Messages
{
    /// <summary>
    ///     Constants as agreed in the GCI protocol
    /// </summary>
    public static class Constants
    {
        /// <summary>
        ///     GCI offset 'behind' the fourth parameter maximum length
        /// </summary>
        public const int AfterP4Offset = 20;


        /// <summary>
        ///     GCI default message parameter length
        /// </summary>
        public const int DefaultParameterByteCount = ParameterLength * ParametersInMessage;


        /// <summary>
        ///     Magic number for handing over "long" file names
        /// </summary>
        public const byte FileUseLongName = 0x80;


        /// <summary>
        ///     Defines character for GCI string end.
        /// </summary>
        public const char GciStringEnd = '\0';


        /// <summary>
        ///     GCI header predefined size
        /// </summary>
        public const int HeaderSize = 8;


        /// <summary>
        ///     GCI parameter upper limit of data segment
        /// </summary>
        public const int MaxParameterCount = 128;


        /// <summary>
        ///     GCI parameter first offset in header
        /// </summary>
        public const int P1Offset = HeaderSize - ParameterLength;


        /// <summary>
        ///     GCI parameter second offset in header
        /// </summary>
        public const int P2Offset = HeaderSize;


        /// <summary>
        ///     GCI parameter third offset in header
        /// </summary>
        public const int P3Offset = HeaderSize + ParameterLength;


        /// <summary>
        ///     GCI parameter fourth offset in header
        /// </summary>
        public const int P4Offset = HeaderSize + ParameterLength + ParameterLength;


        /// <summary>
        ///     GCI parameter length per value in bytes
        /// </summary>
        public const int ParameterLength = 4;


        /// <summary>
        ///     GCI count of parameters (except <see cref="RawGciIndex" />) per message
        /// </summary>
        public const int ParametersInMessage = 5;


        /// <summary>
        ///     Value for specific index-group field handling (command like)
        /// </summary>
        public const ushort RawGciIndex = 15990;
    }
}
