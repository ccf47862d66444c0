/*
 * Keeps a set of library display names compared without regard to case; adding a name that is
 * already present or removing an absent one changes nothing.
 */
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.LibManObject
{
    internal class LibraryProfileBlacklist : ILibraryProfileBlacklist
    {
        private readonly HashSet<string> _set = new HashSet<string>(StringComparer.OrdinalIgnoreCase);

        /// <summary>
        /// Returns a new array, so callers can change it without affecting the set.
        /// </summary>
        public string[] GetEntries()
        {
            string[] result = new string[_set.Count];
            int n = 0;
            foreach (string s in _set)
            {
                result[n++] = s;
            }
            return result;
        }

        public bool Contains(string displayName)
        {
            return _set.Contains(displayName);
        }

        public void Add(string displayName)
        {
            _set.Add(displayName);
        }
        
        public void Remove(string displayName)
        {
            _set.Remove(displayName);
        }
    }
}
