/*
 * Immutable profile entry pairing a placeholder name with its resolution, a group name and an
 * optional compiler version range.
 */
using System;

namespace PELTELOR.ElreVia.LibManObject
{
    internal class LibraryProfileEntry : ILibraryProfileEntry2, ILibraryProfileEntry
    {
        private readonly CompilerVersionRange _compilerVersionRange;

        internal LibraryProfileEntry(string stPlaceholderName, string stResolution, CompilerVersionRange compilerVersionRange, string stGroupName)
        {
            PlaceholderName = stPlaceholderName;
            Resolution = stResolution;
            _compilerVersionRange = compilerVersionRange;
            GroupName = stGroupName;
        }

        public string PlaceholderName { get; }

        /// <summary>
        /// Exposes only the lower bound of the range, and null when the entry was built without a
        /// range; CompilerVersionRange returns the whole range.
        /// </summary>
        public Version CompilerVersion
        {
            get { return _compilerVersionRange?.FromVersion; }
        }

        public string Resolution { get; }

        public string GroupName { get; }

        public ICompilerVersionRange CompilerVersionRange
        {
            get { return _compilerVersionRange; }
        }
    }
}
