namespace Lanrovel.Engineering.IoLink.Contracts.Model
{
    /// <summary>
    ///     Identification of an IO-Link parameter/value or value within the parameter.
    ///     Contains Index and optional SubIndex.
    /// </summary>
    public class IoLinkParameterAddress : System.IComparable
    {
        /// <summary>Intialisation of the main addition data.</summary>
        /// <param name="index">Index as ushort value.</param>
        /// <param name="subIndex">SubIndex as byte value.</param>
        public IoLinkParameterAddress(ushort index, byte subIndex)
        {
            Index = index;
            SubIndex = subIndex;
        }

        /// <summary>Read-Accessor for the index get property.</summary>
        public ushort Index { get; }

        /// <summary>Read-accessor for the subindex get property.</summary>
        public byte SubIndex { get; }

        /// <summary>Get a common hash code for the IO-LinkParameterAddress instance.</summary>
        /// <returns>The common hash code</returns>
        public override int GetHashCode()
        {
            // The hash is built only from Index and SubIndex, so it matches Equals, which compares
            // the same two fields.
            return Index << 16 + SubIndex;
        }

        /// <summary>Determine to the IComparable-interface.</summary>
        /// <param name="obj">
        ///     The other object.Null if other is not an instance of the IO-LinkParameterAddress.
        /// </param>
        /// <returns>
        ///     &lt;0 if this is less than other.
        ///     0 if this equals other.
        ///     &gt;0 if this is greater than other.
        /// </returns>
        public int CompareTo(object obj)
        {
            // Anything that is not an address, null included, sorts before this instance.
            var other = obj as IoLinkParameterAddress;
            if (other == null)
            {
                return -1;
            }

            // A reference to the same instance is equal without comparing any fields.
            if (obj == this)
            {
                return 0;
            }

            // Addresses sort by Index first and by SubIndex only when the indexes are equal, so
            // 0x0010:0x05 comes before 0x0011:0x00.
            if (Index < other.Index)
            {
                return -1;
            }

            if (Index > other.Index)
            {
                return 1;
            }

            if (SubIndex < other.SubIndex)
            {
                return -1;
            }

            if (SubIndex > other.SubIndex)
            {
                return 1;
            }

            return 0;
        }

        /// <summary>
        ///     The Equals-method overwritten from the base class. As parameter an object
        ///     can be used that will be internally casted to an IO-LinkParameterAddress.
        /// </summary>
        /// <param name="obj">
        ///     The other instance of an IO-LinkParameterAddress.
        /// </param>
        /// <returns>
        ///     True if the both IO-LinkParameterAdress instances equal in the value.
        ///     False if not.If the obj parameter value is not the correct IO-LinkParameterAddress or null,
        ///     false is returned.
        /// </returns>
        public override bool Equals(object obj)
        {
            // A non-address object becomes null here, and the typed overload returns false for
            // null.
            var other = obj as IoLinkParameterAddress;
            return Equals(other);
        }

        /// <summary>
        ///     The typed Equals-method.
        /// </summary>
        /// <param name="other">
        ///     The other instance of an IO-LinkParameterAddress.
        /// </param>
        /// <returns>
        ///     True if the both IO-LinkParameterAdress instances equal in the value.
        ///     False if not.If the obj parameter value is not the correct IO-LinkParameterAddress or null,
        ///     false is returned.
        /// </returns>
        public bool Equals(IoLinkParameterAddress other)
        {
            if (other == null)
            {
                return false;
            }

            if (this == other)
            {
                return true;
            }

            // Two distinct instances are equal when both Index and SubIndex match.
            return Index != other.Index || SubIndex != other.SubIndex ? false : true;
        }

        /// <summary>Converts the value to a string.</summary>
        /// <returns>Returns the converted address as a string.</returns>
        public override string ToString()
        {
            // Index is always padded to four hex digits and SubIndex to two, so index 16 with
            // subindex 1 gives "0x0010:0x01".
            return $"0x{Index:X4}:0x{SubIndex:X2}";
        }
    }
}
