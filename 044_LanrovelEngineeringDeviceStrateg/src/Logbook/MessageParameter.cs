namespace Lanrovel.Engineering.DeviceStrategies.Strategies.Logbook
{
    /// <summary>
    /// Implements a diagnosis message parameter.
    /// </summary>
    public class MessageParameter
    {
        /// <summary>
        /// List of available parameter types.
        /// </summary>
        public enum ParameterType
        {
            /// <summary>
            /// 8 Bit signed
            /// </summary>
            Integer8,

            /// <summary>
            /// 16 Bit signed
            /// </summary>
            Integer16,

            /// <summary>
            /// 32 Bit signed
            /// </summary>
            Integer32,

            /// <summary>
            /// 8 Bit unsigned
            /// </summary>
            Unsigned8,

            /// <summary>
            /// 16 Bit unsigned
            /// </summary>
            Unsigned16,

            /// <summary>
            /// 32 Bit unsigned
            /// </summary>
            Unsigned32,

            /// <summary>
            /// ASCII-String
            /// </summary>
            AsciiString,

            /// <summary>
            /// Use LXD entry
            /// </summary>
            StringReference
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="MessageParameter"/> class.
        /// </summary>
        public MessageParameter()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="MessageParameter"/> class.
        /// </summary>
        /// <param name="type">Parameter type.</param>
        /// <param name="value">Parameter value.</param>
        public MessageParameter(ParameterType type, object value)
        {
            this.Type = type;
            this.Value = value;
        }

        /// <summary>
        /// Gets or sets the type of the parameter.
        /// </summary>
        public ParameterType Type { get; set; }

        /// <summary>
        /// Gets or sets the value of the parameter.
        /// </summary>
        public object Value { get; set; }

        /// <summary>
        /// Gets the size in bytes.
        /// </summary>
        public int Size
        {
            // Size is the number of payload bytes after the flag word, and the reader in
            // LogbookItemEtherCAT moves forward by it.
            get
            {
                switch (this.Type)
                {
                    case ParameterType.Integer8:
                    case ParameterType.Unsigned8:
                        return 1;

                    case ParameterType.Integer16:
                    case ParameterType.Unsigned16:
                        return 2;

                    case ParameterType.Integer32:
                    case ParameterType.Unsigned32:
                        return 4;

                    case ParameterType.AsciiString:
                        // Throws when Value is not a string or is null.
                        return ((string)this.Value).Length;

                    case ParameterType.StringReference:
                        // A reference always uses 2 bytes, the id, even when the lookup failed.
                        return 2;

                    default:
                        return 0;
                }
            }
        }

        /// <summary>
        /// Gets a value indicating whether this parameter is a signed value.
        /// </summary>
        public bool IsInteger
        {
            get
            {
                // Signed types only; the '%u' conversion rejects these.
                return this.Type == ParameterType.Integer8 ||
                    this.Type == ParameterType.Integer16 ||
                    this.Type == ParameterType.Integer32;
            }
        }

        /// <summary>
        /// Gets a value indicating whether this parameter is an unsigned value.
        /// </summary>
        public bool IsUnsigned
        {
            get
            {
                return this.Type == ParameterType.Unsigned8 ||
                    this.Type == ParameterType.Unsigned16 ||
                    this.Type == ParameterType.Unsigned32;
            }
        }
    }
}
