using System;
using System.Linq;

namespace Engineering.Model.IoLink
{
    /// <summary>
    /// Represents address of a <see cref="ComParameter"/> data item.
    /// </summary>
    public class IoLinkParameterAddress : IComparable
    {
        /// <summary>
        /// Gets the index value.
        /// </summary>
        public ushort Index { get; }

        /// <summary>
        /// Gets the sub-index value.
        /// </summary>
        public byte SubIndex { get; }

        /// <summary>
        /// Constructor.
        /// </summary>
        public IoLinkParameterAddress(ushort index, byte subIndex)
        {
            Index = index;
            SubIndex = subIndex;
        }

        /// <summary>
        /// Computes the hash code.
        /// </summary>
        public override int GetHashCode()
        {
            return Index << 16 + SubIndex;
        }

        /// <summary>
        /// Compares with another object to determine sort order.
        /// </summary>
        public int CompareTo(object obj)
        {
            var other = obj as IoLinkParameterAddress;
            if (other == null) return -1;
            if (obj == this) return 0;
            // Sorts by Index first, then by SubIndex. For example, 0x0010:0xFF comes before
            // 0x0011:0x00.
            if (Index < other.Index) return -1;
            if (Index > other.Index) return 1;
            if (SubIndex < other.SubIndex) return -1;
            if (SubIndex > other.SubIndex) return 1;
            return 0;
        }

        /// <summary>
        /// Determines whether this instance is equal to other.
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public override bool Equals(object obj)
        {
            // The cast yields null for any other type, so such objects are never equal.
            return Equals(obj as IoLinkParameterAddress);
        }

        /// <summary>
        /// Determines whether this instance is equal to other.
        /// </summary>
        /// <param name="other"></param>
        /// <returns></returns>
        public bool Equals(IoLinkParameterAddress other)
        {
            if (other == null)
                return false;
            if (ReferenceEquals(this, other))
                return true;
            // Equal exactly when CompareTo returns 0 for two addresses.
            if (Index != other.Index || SubIndex != other.SubIndex)
                return false;
            // passed all tests
            return true;
        }

        /// <summary>
        /// Returns string representation.
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            // Index is padded to four uppercase hex digits and SubIndex to two, which covers their
            // full ranges. For example, index 16 with sub-index 5 gives "0x0010:0x05".
            return string.Format("0x{0:X4}:0x{1:X2}", Index, SubIndex);
        }

    }
}
