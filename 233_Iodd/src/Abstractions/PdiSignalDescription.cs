namespace Iodd.Abstractions
{
    /// <summary>
    /// On IODD-Level a PDI (Process Data Input) or PDO (Process Data Output) signal description for an IO-Link Device
    /// </summary>
    public class PdiSignalDescription
    {
        /// <summary>
        /// Bit offset of signal in process data
        /// </summary>
        public int BitOffset { get; internal set; }
        /// <summary>
        /// Bit length of signal in process data
        /// </summary>
        public int BitLength { get; internal set; }
        /// <summary>
        /// Name of signal
        /// </summary>
        public string Name { get; internal set; }
        /// <summary>
        /// Textual description of signal, not all kinds of IO-Lid Devices will provide it.
        /// </summary>
        public string TextualDescription { get; internal set; }
        /// <summary>
        /// Datatype of the signal, used to inpterpret the process data signal.
        /// </summary>
        public SignalDataType DataType { get; set; }
        /// <summary>
        /// Subindex of the signal within its index.
        /// </summary>
        public byte? SubIndex { get; set; }

        /// <summary>
        /// Abstract datatype of a process data signal
        /// </summary>
        public enum SignalDataType
        {
            /// <summary>
            /// Boolean, possible values false or true
            /// </summary>
            Boolean,
            /// <summary>
            /// Name the process-data users give a one-bit (boolean) signal
            /// </summary>
            Binary = Boolean,
            /// <summary>
            /// Unsigned Integer, possible values 0 to 2^n-1
            /// </summary>
            UInteger,
            /// <summary>
            /// Integer, possible values -2^(n-1) to 2^(n-1)-1
            /// </summary>
            Integer,
            /// <summary>
            /// 32 bit float, IEEE 754, 32 bit length
            /// </summary>
            Float32,
            /// <summary>
            /// String, typically encoded in UTF8
            /// </summary>
            String,
            /// <summary>
            /// Octet string, sequence of 8 bit bytes
            /// </summary>
            OctetString,
            /// <summary>
            /// Time, measured as elapsed microseconds since 1. January 1900
            /// </summary>
            Time,
            /// <summary>
            /// Time span, elapsed microseconds since last received process data frame
            /// </summary>
            TimeSpan,
            // The terminal configuration assistant's (502) names for the 16-bit integer signals
            // it uses as analog signals.
            Integer16 = Integer,
            Int16 = Integer,
            Unisgned16 = UInteger,
            UInt16 = UInteger,
        };
    }
}
