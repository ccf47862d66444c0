using System;
namespace PELTELOR.ElreVia.DeviceEditorCIP.EtherNetIP
{
    /// <summary>
    /// Describes the network parameters for forward open requests.
    /// </summary>
    public class NetworkConnectionParameters : ICloneable
    {
        /// <summary>
        /// Create a new instance.
        /// </summary>
        public NetworkConnectionParameters()
        {
        }
        /// <summary>
        /// Create a new instance from a 16 bit forward open value.
        /// </summary>
        /// <param name="parameters">The parameters.</param>
        public NetworkConnectionParameters(UInt16 parameters)
        {
            // The 16-bit value is expanded into the 32-bit layout, which holds all fields.
            this.ForwardOpenValue = parameters;
        }
        /// <summary>
        /// Create a new instance from a 32 bit (large) forward open value.
        /// </summary>
        /// <param name="largeParameters">The large parameters.</param>
        public NetworkConnectionParameters(uint largeParameters)
        {
            this.LargeForwardOpenValue = largeParameters;
        }
        /// <summary>
        /// Determines whether the scanner supports a redundant owner.
        /// </summary>
        /// <value>
        /// <c>true</c> if [is redundant owner]; otherwise, <c>false</c>.
        /// </value>
        public bool IsRedundantOwner
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the connection type.
        /// </summary>
        /// <value>
        /// The connection type.
        /// </value>
        public ConnectionType ConnectionType
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the priority of the connection.
        /// </summary>
        /// <value>
        /// The priority of the connection.
        /// </value>
        public ConnectionPriority Priority
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the connection size type.
        /// </summary>
        /// <value>
        /// The connection size type.
        /// </value>
        public TransmissionType SizeType
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the size of the connection in bytes.
        /// </summary>
        /// <value>
        /// The size.
        /// </value>
        public UInt16 Size
        {
            get;
            set;
        }

        /// <summary>
        /// Gets the parameter value as it is used within forward open requests.
        /// </summary>
        /// <value>
        /// The forward open value.
        /// </value>
        public UInt16 ForwardOpenValue
        {
            get
            {
                // Flag bits 25–31 of the large value map to bits 9–15 of the small one. The size
                // field there has only 9 bits, so sizes above 511 are capped, e.g. Size 600 gives
                // 511.
                UInt16 value = (UInt16)(LargeForwardOpenValue >> 16);
                UInt16 size = (UInt16)Math.Min((UInt32)Size, 0x01FF);

                return (UInt16)(value | size);
            }
            private set
            {
                // Inverse mapping: bits 9–15 move to 25–31 and the low 9 bits become Size.
                // Example: 0x4302 gives Size 258, SizeType 1, Priority 0 and ConnectionType 2.
                UInt16 size = (UInt16)(value & 0x01FF);
                LargeForwardOpenValue = ((uint)(value & 0xFFFFFE00) << 16) | size;
            }
        }

        /// <summary>
        /// Gets the parameter value as it is used with large forward open requests.
        /// </summary>
        /// <value>
        /// The large forward open value.
        /// </value>
        public uint LargeForwardOpenValue
        {
            get
            {
                // Layout: bits 0–15 size, 25 size type, 26–27 priority, 29–30 connection type, 31
                // redundant owner. Bits 16–24 and 28 stay 0. Enum values are not masked, so they
                // must fit their 1-, 2- and 2-bit fields.
                uint value = Size;
                value |= (uint)SizeType << 25;
                value |= (uint)Priority << 26;
                value |= (uint)ConnectionType << 29;
                if (IsRedundantOwner)
                    value |= 0x8000_0000;

                return value;
            }
            private set
            {
                // Bits 16–24 and 28 are ignored.
                Size = (UInt16)(value & 0xFFFF);
                SizeType = (TransmissionType)((value >> 25) & 0x01);
                Priority = (ConnectionPriority)((value >> 26) & 0x03);
                ConnectionType = (ConnectionType)((value >> 29) & 0x03);
                IsRedundantOwner = ((value >> 31) & 0x01) != 0;
            }
        }

        /// <summary>
        /// Creates a new <see cref="NetworkConnectionParameters"/> object that is a copy of the current instance.
        /// </summary>
        /// <returns>
        /// A new <see cref="NetworkConnectionParameters"/> object that is a copy of this instance.
        /// </returns>
        public object Clone()
        {
            // All state lives in value-typed auto-properties, so the memberwise copy shares
            // nothing with this instance.
            return this.MemberwiseClone();
        }
    }
}
