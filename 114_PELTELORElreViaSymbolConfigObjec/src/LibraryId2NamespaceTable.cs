using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using PELTELOR.ElreVia.LibManObject;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.SymbolConfigObject
{
    /// <summary>
    /// Maps a library display name (case-insensitive) to all candidate namespace paths and caches
    /// the chosen shortest one per queried id.
    /// </summary>
    internal sealed class LibraryId2NamespaceTable
    {
        private readonly Dictionary<string, List<string[]>> _dictLibId2NamespaceCandidates = new Dictionary<string, List<string[]>>(StringComparer.OrdinalIgnoreCase);
        private readonly LDictionary<string, string[]> _dictLibId2ShortestNamespace = new LDictionary<string, string[]>(StringComparer.OrdinalIgnoreCase);
        /// <summary>
        /// Holds candidate lists already sorted, compared by reference; a non-empty set means
        /// reading has begun.
        /// </summary>
        private readonly HashSet<List<string[]>> _dictLibId2ShortestNamespaceSorted = new HashSet<List<string[]>>();

        public void AddNamespaceInOrder(string stLibId, string[] stsNamespace)
        {
            if (stLibId == null) throw new ArgumentNullException("stLibId");
            if (stsNamespace == null) throw new ArgumentNullException("stsNamespace");

            List<string[]> lstKnownNamespaces;
            if (!_dictLibId2NamespaceCandidates.TryGetValue(stLibId, out lstKnownNamespaces))
            {
                lstKnownNamespaces = new List<string[]>();
                _dictLibId2NamespaceCandidates.Add(stLibId, lstKnownNamespaces);
            }
            lstKnownNamespaces.Add(stsNamespace);

            // Adding after any sort has happened would leave a list unsorted, so fill and read
            // phases must not interleave.
            Trace.Assert(_dictLibId2ShortestNamespaceSorted.Count == 0, "init and read phase mixed!");
        }

        /// <summary>
        /// Unlike AddNamespaceInOrder this does not assert the read phase has not begun, so it may
        /// run after lookups.
        /// </summary>
        public void AddDependingNamespace(string stLibId, string[] stsNamespace)
        {
            if (stLibId == null) throw new ArgumentNullException("stLibId");
            if (stsNamespace == null) throw new ArgumentNullException("stsNamespace");

            List<string[]> lstKnownNamespaces;
            if (!_dictLibId2NamespaceCandidates.TryGetValue(stLibId, out lstKnownNamespaces))
            {
                lstKnownNamespaces = new List<string[]>();
                _dictLibId2NamespaceCandidates.Add(stLibId, lstKnownNamespaces);
            }
            lstKnownNamespaces.Add(stsNamespace);
        }

        internal List<string[]> GetAllNameSpacesShortestFirst(string stLibId)
        {
            List<string[]> lstKnownNamespaces;
            if (!_dictLibId2NamespaceCandidates.TryGetValue(stLibId, out lstKnownNamespaces))
            {
                return null;
            }
            SortAndMarkIfNeeded(lstKnownNamespaces);
            return lstKnownNamespaces;
        }

        private void SortAndMarkIfNeeded(List<string[]> lstNamespaces)
        {
            // Lists with one entry need no sorting and are not marked; a list is sorted at most
            // once.
            if (lstNamespaces.Count > 1 && !_dictLibId2ShortestNamespaceSorted.Contains(lstNamespaces))
            {
                // List.Sort is not stable, so paths of equal length may come out in any order.
                lstNamespaces.Sort(CompareByLength);
                _dictLibId2ShortestNamespaceSorted.Add(lstNamespaces);
            }
        }

        /// <summary>
        /// sort by length
        /// (candidates for resulting namespace first)
        /// </summary>
        /// <param name="a"> each a[i] is a namespace candidate - an element of the array is a part of a namespace </param>
        /// <param name="b"> </param>
        /// <returns> </returns>
        private static int CompareByLength(string[] a, string[] b)
        {
            return a.Length.CompareTo(b.Length);
        }

        public string[] GetShortestNamespace(string stLibId, bool bCheckVersion)
        {
            if (stLibId == null) throw new ArgumentNullException("stLibId");
            string[] stsNamespace;
            // A cached result is returned as is, including one cached under a title-matched key.
            if (_dictLibId2ShortestNamespace.TryGetValue(stLibId, out stsNamespace))
            {
                return stsNamespace;
            }

            stsNamespace = null;
            if (bCheckVersion)
            {
                var lstKnownNamespaces = GetAllNameSpacesShortestFirst(stLibId);
                if (lstKnownNamespaces == null)
                {
                    return null;
                }
                stsNamespace = TryToPickFirstEntryWithoutEmtpyStrings(lstKnownNamespaces);
                // note: this results in a potential memory leak when stLibId comes from a parameter (read: not constant) list.
                _dictLibId2ShortestNamespace.Add(stLibId, stsNamespace);
            }
            else
            {
                // case '!bCheckVersion' where bCheckVersion: we have to go on NOT by display name but by title.
                string wantedTitle = null;
                // still check for exact version but same title instead
                string dummy;
                string nullableTitle;
                string platform;
                string version;
                if (APEnvironment.LibraryLoader.ParseDisplayName(stLibId, out dummy, out platform, out version))
                    wantedTitle = dummy + " (" + version + ")";   // we are again mixed up with elreVia: DisplayName should be a real ID. But it's ElreviaTitle!

                string titleKey = null;
                // Every candidate key is scanned; when several match, the last one in dictionary
                // order wins.
                foreach (var pair in _dictLibId2NamespaceCandidates)
                {
                    var key = pair.Key;
                    if (APEnvironment.LibraryLoader.ParseDisplayName(key, out dummy, out platform, out version))
                    {
                        nullableTitle = dummy + " (" + version + ")";    // we are again mixed up with elreVia: DisplayName should be a real ID. But it's ElreviaTitle!
                        if (StringComparer.OrdinalIgnoreCase.Equals(wantedTitle, nullableTitle))
                        {
                            titleKey = key;
                            SortAndMarkIfNeeded(pair.Value);
                            stsNamespace = TryToPickFirstEntryWithoutEmtpyStrings(pair.Value);      // attention, may be null
                        }
                    }
                }
                if (stsNamespace == null)  // otherwise we'll run into an exception while adding an entry to _dictLibId2ShortestNamespace
                    return null;
                // Like above: note: this results in a potential memory leak when stLibId comes from a parameter (read: not constant) list.
                if (titleKey != null && !_dictLibId2ShortestNamespace.ContainsKey(titleKey))
                    _dictLibId2ShortestNamespace.Add(titleKey, stsNamespace);
                else
                    _dictLibId2ShortestNamespace.Add(stLibId, stsNamespace);
            }

            return stsNamespace;
        }

        /// <summary>
        /// Prefers the shortest path with no empty or null part; if every path has one, the first
        /// path is returned anyway. An empty list throws.
        /// </summary>
        public static string[] TryToPickFirstEntryWithoutEmtpyStrings(List<string[]> candidates)
        {
            foreach (var arr in candidates)
            {
                if (!arr.Any(string.IsNullOrEmpty))  // means: not found element with empty string
                    return arr;
            }
            return candidates[0];
        }
    }
}
