/*
 * Base for a library that components ask for. It holds the set of referencing GUIDs and the
 * LinkAll and Pinned flags. The boolean results of adding and removing references tell callers
 * when a library got its first reference or lost its last one. Subclasses supply the key, the copy
 * and the name test that the grouping code relies on.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace PELTELOR.ElreVia.LibManObject
{
    /// <summary>
    /// Base class for requested libraries
    /// </summary>
    public abstract class RequiredLibrary : IRequiredLibrary
    {
        protected RequiredLibrary()
        {
            _hsReferences = new HashSet<Guid>();
        }

        /// <summary>
        /// Throws ArgumentException when a required string member is null or empty.
        /// </summary>
        protected void ValidateInstance(string stMemberName, string stMemberValue)
        {
            if (string.IsNullOrEmpty(stMemberValue))
            {
                throw new ArgumentException(@"Instance not correctly initialized. " + stMemberName +
                                            @" property must not be null or empty");
            }
        }

        public bool LinkAll { get; set; }

        public bool Pinned { get; set; }

        /// <summary>
        /// Returns true only if the set was empty before, so the first reference can be told apart.
        /// A duplicate GUID leaves the set unchanged.
        /// </summary>
        internal bool AddReference(Guid guid)
        {
            bool ret = !_hsReferences.Any();
            _hsReferences.Add(guid);

            return ret;
        }

        /// <summary>
        /// The result reflects the state before the whole batch, not each single add.
        /// </summary>
        internal bool AddReferences(IEnumerable<Guid> guids)
        {
            bool ret = !_hsReferences.Any();
            foreach (Guid guid in guids)
            {
                AddReference(guid);
            }

            return ret;
        }

        internal IEnumerable<Guid> GetReferences()
        {
            // The internal set itself is returned, not a copy.
            return _hsReferences;
        }

        internal bool ContainsReference(Guid guid)
        {
            return _hsReferences.Contains(guid);
        }

        internal bool RemoveReferences(IEnumerable<Guid> references)
        {
            foreach (Guid guid in references)
            {
                // GUIDs that are not present are ignored.
                _hsReferences.Remove(guid);
            }

            //true wenn die letzte Referenz entfernt wurde, sonst false
            return !_hsReferences.Any();
        }

        internal abstract int GetHashtableKey();

        internal abstract RequiredLibrary Duplicate();

        internal abstract bool Represents(string stPlaceholderOrDisplayName);

        private readonly HashSet<Guid> _hsReferences;
    }
}
