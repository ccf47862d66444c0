using System.Collections.Generic;

namespace Lanrovel.Engineering.IoLink.Contracts.Model
{
    /// <summary>Represents an IO-Link PortMapping</summary>
    public class PortMapping
    {
        /// <summary>Initialization of the class.</summary>
        /// <param name="portMappingIndex">Index of the port mapping.</param>
        public PortMapping(int portMappingIndex)
        {
            PortMappingIndex = portMappingIndex;
            // A sorted dictionary keeps the entries in key order, and GetBitOffset relies on that
            // order.
            MappingEntryList = new SortedDictionary<int, MappingEntry>();
        }

        /// <summary>Copy constructor.</summary>
        /// <param name="originalInstance">Original instance : used to copy all the data.</param>
        public PortMapping(PortMapping originalInstance) : this(originalInstance.PortMappingIndex)
        {
            PortMappingIndex = originalInstance.PortMappingIndex;
            PortNumber = originalInstance.PortNumber;
            ValueOfSubObjectZero = originalInstance.ValueOfSubObjectZero;
            foreach (var de in originalInstance.MappingEntryList)
            {
                // Each entry is copied, so editing the copy leaves the original mapping unchanged.
                MappingEntryList.Add(de.Key, new MappingEntry(de.Value));
            }
        }

        /// <summary>index of the portmapping entry.</summary>
        public int PortMappingIndex { get; }

        /// <summary>Port number (P1,P2,...) connection to the Port Mapping.</summary>
        public int PortNumber { get; set; }

        /// <summary>Value of the subobject zero of the calling mapping.</summary>
        public int ValueOfSubObjectZero { get; set; }

        /// <summary>Gets the list of mapping entries</summary>
        public readonly SortedDictionary<int, MappingEntry> MappingEntryList;

        /// <summary>Get the bit offset of the given mapping entry within this port mapping.</summary>
        /// <param name="mappingEntry">The mapping entry that is the starting point.</param>
        /// <returns>The bit offset or -1, if the mapping entry could not be found in the mapping.</returns>
        public int GetBitOffset(MappingEntry mappingEntry)
        {
            return GetBitOffset(MappingEntryList, mappingEntry);
        }

        /// <summary>
        ///     Convert the portmapping information into a bit start addres (offset) of the mapping entry to be examined.
        /// </summary>
        /// <param name="mappingEntryList">List of all mapping entries to be examined.</param>
        /// <param name="mappingEntry">
        ///     The mapping enty that is the starting point (with initialized values (parameter-id
        ///     and data length).
        /// </param>
        /// <returns>The bit offset (bit-based!) or -1, if the mapping entry could not be found in the mapping.</returns>
        private static int GetBitOffset(SortedDictionary<int, MappingEntry> mappingEntryList, MappingEntry mappingEntry)
        {
            if (mappingEntryList == null || mappingEntry == null)
            {
                return -1;
            }

            var isFound = false;
            var offset = 0;
            // The offset is the sum of the DataLength values of all earlier entries in key order.
            // For entries of 8 and 16 before the match, the offset is 24.
            foreach (var sortedMappingEntryKey in mappingEntryList.Keys)
            {
                var mapEntry = mappingEntryList[sortedMappingEntryKey];
                // A match needs the same parameter and the same DataLength. When the same entry
                // appears more than once, the first one is used.
                if (mapEntry.Parameter.Equals(mappingEntry.Parameter) && mapEntry.DataLength == mappingEntry.DataLength)
                {
                    isFound = true;
                    break;
                }

                offset += mappingEntryList[sortedMappingEntryKey].DataLength;
            }

            if (!isFound)
            {
                return -1;
            }

            return offset;
        }
    }
}
