using Lanrovel.Model.Parameter;

namespace Engineering.Model.IoLink
{
    /// <summary>
    /// Represents an entry inside a port mapping.
    /// </summary>
    public class MappingEntry
    {
        /// <summary>
        /// Default constructor of the MappingEntry class
        /// </summary>
        public MappingEntry()
        {
            // Index 0 with subindex 0 is the marker that IsEmpty tests for, so a freshly
            // constructed entry always reports itself as empty.
            Parameter = new IndexId(0, 0);
        }

        /// <summary>
        /// Creates a deep copy of the original instance.
        /// </summary>
        /// <param name="originalInstance">The original instance.</param>
        public MappingEntry(MappingEntry originalInstance)
        {
            // A null Parameter on the original stays null on the copy, so IsEmpty, IsStuffing and
            // ToString on the copy would then throw.
            if (null != originalInstance.Parameter)
            {
                // A new IndexId is built so the copy does not share the address object with the
                // original.
                Parameter = new IndexId(originalInstance.Parameter.Index, originalInstance.Parameter.SubIndex);
            }

            DataLength = originalInstance.DataLength;
        }

        /// <summary>
        /// Gets or sets the index and the subindex of the parameter associated with this mapping word entry.
        /// <remarks>In case of Structure_of_Parameters: These fields contain the index 0x0005, which is used for stuffing bytes. This is indicated by the length = 0 in the corresponding PortMapping_TypeLength entry. The value 0x00 is also used for the subindex.</remarks>
        /// </summary>
        public IndexId Parameter { get; set; }

        /// <summary>
        /// Gets or sets the length of the entry.
        /// If the associated mapping parameter contains a single square variable (e.g. Process data), then the field indicates the number of bits assigned to the element. If the content of the field is longer than 15 bits, then at least two elements must be mapped.
        /// If the associated mapping parameter contains the Structure_of_Parameters, then the length 32 bit is used as a constant value for each element. The total length can then never be shorter than 32 bits and it cannot be longer than 240 bytes, i.e. 1920 bits.
        /// </summary>
        public int DataLength { get; set; }

        /// <summary>
        /// Indicates if this is a stuffing entry.
        /// </summary>
        public bool IsStuffing
        {
            get
            {
                // Index 0x0005 with subindex 0 marks stuffing bytes in a Structure_of_Parameters
                // mapping, as the Parameter remarks describe.
                return (0x0005 == Parameter.Index) && (Parameter.SubIndex == 0);
            }
        }

        /// <summary>
        /// Indicates whether the MappingEntry is Empty(Default) or not
        /// empty if there is no Index and no SubIndex specified.
        /// </summary>
        public bool IsEmpty
        {
            get
            {
                return (Parameter.Index == 0 && Parameter.SubIndex == 0);
            }
        }

        /// <summary>
        /// Provides a string representation of this MappingEntry.
        /// </summary>
        /// <returns>String representation.</returns>
        public override string ToString()
        {
            // Four hex digits of index, then two of subindex, then two of length. For example,
            // index 0x0005, subindex 0 and length 0 give "0x00050000". A length of 256 or more
            // takes more than two digits and widens the string.
            return string.Format("0x{0:X4}{1:X2}{2:X2}", Parameter.Index, Parameter.SubIndex, DataLength);
        }
    }
}
