using System;
using System.Globalization;
using Lanrovel.Engineering.Oscilloscope.Contracts.Model.Oscillogram;

namespace Lanrovel.Oscilloscope2.Implementations.Model.Oscillogram
{
    /// <summary>
    ///     <see cref="VariableAddress" /> pointing to a IEC 1131 segment
    /// </summary>
    internal sealed class Iec1131VariableAddress : VariableAddress, IIec1131VariableAddress
    {
        #region Variables

        // Indicates the segment of the original variable.
        private readonly int _segment;

        // Indicates the location in the hardware space.  If there exists only one hardware element with which
        // the oscilloscope communicates, hwZone is set to 0.  If there are several hardware elements connected
        // to the engineering station, the inverter zone must be provided as well to identify the device to which the
        // oscilloscope is to communicate.
        private readonly int _hwZone;

        // indicates the IEC1131 type of the variable
        private readonly int _addressType;

        #endregion Variables

        #region Construction and Disposal

        /// <summary>
        ///     Creates a new instance of this class.
        /// </summary>
        /// <param name="segment">The segment.</param>
        /// <param name="offset">The offset in Segment.</param>
        internal Iec1131VariableAddress(int segment, int offset) : base(offset)
        {
            // A single-device setup uses zone 0. AddressType stays 0 unless the four-argument
            // constructor sets it.
            _hwZone = 0;
            _segment = segment;
        }

        /// <summary>
        ///     Creates a new instance of this class.
        /// </summary>
        /// <param name="hwZone"> The hardware reference.</param>
        /// <param name="segment">The segment.</param>
        /// <param name="offset">The offset in Segment.</param>
        internal Iec1131VariableAddress(int hwZone, int segment, int offset) :
            this(segment, offset)
        {
            // Overrides the zone 0 set by the chained constructor. Readonly fields may be assigned
            // more than once during construction.
            _hwZone = hwZone;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Iec1131VariableAddress"/> class.
        /// </summary>
        /// <param name="hwZone"> The hardware reference.</param>
        /// <param name="segment">The segment.</param>
        /// <param name="offset">The offset in Segment.</param>
        /// <param name="addressType">Type of the address.</param>
        internal Iec1131VariableAddress(int hwZone, int segment, int offset, int addressType) :
            this(hwZone, segment, offset)
        {
            _hwZone = hwZone;
            _addressType = addressType;
        }

        #endregion Construction and Disposal

        #region Methods

        /// <summary>
        ///     Gets the address as text.
        /// </summary>
        /// <returns>
        ///     The address.
        /// </returns>
        public override string AsText()
        {
            // Format is type:zone:segment:offset. For example, type 3, zone 0, segment 2 and
            // offset 16 give "3:0:2:16". Invariant culture keeps the text the same on every
            // locale.
            return AddressType.ToString(CultureInfo.InvariantCulture) + ":" +
                   HWZone.ToString(CultureInfo.InvariantCulture) + ":" +
                   Segment.ToString(CultureInfo.InvariantCulture) + ":" +
                   Offset.ToString(CultureInfo.InvariantCulture);
        }

        /// <summary>
        ///     Compares the object with another one.
        /// </summary>
        /// <param name="value">The other object.</param>
        /// <returns>
        ///     <c>true</c> if both objects are equal.
        /// </returns>
        public override bool IsEqual(IAddress value)
        {
            // A null value or an address of another kind is never equal.
            var v = value as IIec1131VariableAddress;
            if (v == null)
            {
                return false;
            }

            // Since this class is sealed, only another Iec1131VariableAddress passes. Another
            // IIec1131VariableAddress implementation with equal values is still unequal.
            if (value.GetType() != GetType())
            {
                return false;
            }

            // All four parts must match, so the same segment and offset in another hardware zone
            // is a different address.
            return (v.HWZone == HWZone) && (v.Segment == Segment) &&
                   (v.Offset == Offset) && (v.AddressType == AddressType);
        }

        #endregion Methods

        #region Properties

        /// <summary>
        /// Gets the type of the address.
        /// </summary>
        /// <value>
        /// The type of the address.
        /// </value>
        public int AddressType => _addressType;

        /// <summary>
        /// Gets the hardware-reference.
        /// </summary>
        /// <value>
        /// The hardware references.
        /// </value>
        public int HWZone => _hwZone;

        /// <summary>
        /// Gets the Logic Segment.
        /// </summary>
        /// <value>
        /// The segment.
        /// </value>
        public int Segment => _segment;

        #endregion Properties
    }
}
