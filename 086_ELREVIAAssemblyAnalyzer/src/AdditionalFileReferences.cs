/*
 * Collects file reference entries in insertion order: Add wraps its arguments in a new entry, and
 * Entries enumerates them.
 */
using System.Collections.Generic;

namespace ELREVIA.AssemblyAnalyzer
{
    internal class AdditionalFileReferences
    {
        public IEnumerable<AdditionalFileReference> Entries => _entries;

        /// <summary>
        /// Duplicate or null arrays are stored as given, without checks.
        /// </summary>
        public void Add(string[] fileReferences, bool optional, bool usePatternMatching) => _entries.Add(new AdditionalFileReference(fileReferences, optional, usePatternMatching));

        private readonly List<AdditionalFileReference> _entries = new List<AdditionalFileReference>();
    }
}
