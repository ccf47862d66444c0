using Lanrovel.Engineering.Parameter.Contracts.Model;

namespace Lanrovel.Engineering.IoLink.Contracts.Model
{
    /// <summary>Mapping Entry</summary>
    public class MappingEntry
    {
        /// <summary>Intialization of the class.</summary>
        public MappingEntry()
        {
            // Index 0 with subindex 0 marks an empty entry, see IsEmpty.
            Parameter = new IndexId(0, 0);
        }

        /// <summary>Initialization with another instance of this class.</summary>
        /// <param name="originalInstance">The instance to be used for initialization.</param>
        public MappingEntry(MappingEntry originalInstance)
        {
            // The cast picks the ParameterId comparison. If the original has no parameter, the
            // copy's Parameter stays null and IsStuffing and IsEmpty will throw.
            if ((ParameterId) null != originalInstance.Parameter)
            {
                Parameter = new IndexId(originalInstance.Parameter.Index, originalInstance.Parameter.SubIndex);
            }

            DataLength = originalInstance.DataLength;
        }

        /// <summary>Get the index id with index and subindex value.</summary>
        public IndexId Parameter { get; set; }

        /// <summary>Gets the Datalength using the range of the parameter</summary>
        public int DataLength { get; set; }

        /// <summary>Identify if this mapping entry is a stuffing entry</summary>
        public bool IsStuffing => Parameter.Index == 5 && Parameter.SubIndex == 0;

        /// <summary>Identify if this mapping entry does not mapping anything</summary>
        public bool IsEmpty => Parameter.Index == 0 && Parameter.SubIndex == 0;

        /// <summary>formats the mapping entry.</summary>
        /// <returns>String, representation of the MappedParameter ind</returns>
        public override string ToString()
        {
            // The text is the index in four hex digits, then the subindex and the length in two
            // each, so index 0x0005, subindex 0 and length 8 give "0x00050008".
            return $"0x{Parameter.Index:X4}{Parameter.SubIndex:X2}{DataLength:X2}";
        }
    }
}
