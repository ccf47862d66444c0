using System;
using System.Collections.Generic;

namespace Engineering.Model.IoLink
{
    /// <summary>
    /// Represents a mapping of process values in a process data object for each port of a master.
    /// </summary>
    public class PortMapping
    {
        /// <summary>
        /// Sorted list of subindices and their concerning mapping word. Entries are sorted by its bitOffset.
        /// </summary>
        public readonly SortedDictionary<int, MappingEntry> MappingEntryList;

        /// <summary>
        /// Instantiates a new PortMapping containing a list of its mapping words and an offset index which is needed for logic PINs.
        /// </summary>
        /// <param name="portMappingIndex">The index of the port mapping parameter containing this list.</param>
        public PortMapping(int portMappingIndex)
        {
            // The list starts empty; callers fill it with keys that fix the order in which
            // GetBitOffset adds up the lengths.
            this.PortMappingIndex = portMappingIndex;
            MappingEntryList = new SortedDictionary<int, MappingEntry>();
        }

        /// <summary>
        /// Instantiates a new entry based on another instance of PortMapping as original.
        /// </summary>
        /// <param name="originalInstance">The original.</param>
        public PortMapping(PortMapping originalInstance) : this(originalInstance.PortMappingIndex)
        {
            // No need for the following line due to the additionally performed chaining
            PortMappingIndex = originalInstance.PortMappingIndex;
            // Only these members and the entries are copied; each entry is deep-copied, so editing
            // the copy leaves the original untouched.
            PortNumber = originalInstance.PortNumber;
            ValueOfSubObjectZero = originalInstance.ValueOfSubObjectZero;

            foreach (KeyValuePair<int, MappingEntry> entry in originalInstance.MappingEntryList)
            {
                // The keys are reused as they are, so the copy keeps the same ordering and the
                // same bit offsets.
                MappingEntryList.Add(entry.Key, new MappingEntry(entry.Value));
            }
        }

        /// <summary>
        /// Gets the index of the port mapping parameter.
        /// </summary>
        public int PortMappingIndex { get; }

        /// <summary>
        /// Gets or sets the port number of the port mapping.
        /// </summary>
        /// <value>Number of Port. Setting 0 means for PinMapping</value>
        public int PortNumber { get; set; }

        /// <summary>
        /// Gets or sets the value of sub object 0 of the port mapping parameter.
        /// </summary>
        public int ValueOfSubObjectZero { get; set; }

        /// <summary>
        /// Gets the bit offset for given mapping entry.
        /// </summary>
        /// <param name="mappingEntry">the mapping entry</param>
        /// <returns>the bit offset</returns>
        public int GetBitOffset(MappingEntry mappingEntry)
        {
            // Returns -1 when the entry is null or not found.
            return GetBitOffset(MappingEntryList, mappingEntry);
        }

        /// <summary>
        /// Gets the bit offset for a given mapping entry inside the given list of mapping entries.
        /// </summary>
        /// <param name="mappingEntryList">The mapping entry list.</param>
        /// <param name="mappingEntry">The mapping entry.</param>
        /// <returns>bit offset</returns>
        private static int GetBitOffset(SortedDictionary<int, MappingEntry> mappingEntryList, MappingEntry mappingEntry)
        {
            // -1 is the "no offset" result for missing input and for an entry that is not found.
            if (mappingEntryList == null || mappingEntry == null)
            {
                return -1;
            }

            bool found = false;
            int bitOffset = 0;
            // The keys are walked in ascending order. The offset is the sum of the DataLength of
            // every entry that comes before the first match. For example, lengths 8, 16 and 4 give
            // the third entry the offset 24.
            foreach (int key in mappingEntryList.Keys)
            {
                MappingEntry iterationEntry = mappingEntryList[key];
                // A match needs an equal address and an equal length, so the same address with a
                // different length does not count. When duplicates exist, the first one in key
                // order wins.
                if (iterationEntry.Parameter.Equals(mappingEntry.Parameter) && iterationEntry.DataLength == mappingEntry.DataLength)
                {
                    found = true;
                    break;
                }

                // Stuffing entries add their own length here too, so they shift the later offsets.
                bitOffset += mappingEntryList[key].DataLength;
            }

            // Without this check, an entry that is missing would return the total length of all
            // entries instead of -1.
            if (!found)
            {
                return -1;
            }

            return bitOffset;
        }
    }
}
