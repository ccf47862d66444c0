/*
 * Remembers, for up to 25 recent completion lists, the name last chosen from each. A list is
 * identified by a checksum of its items, or of the instance path when it has more than 256 items.
 * RegisterPathOrGetLastSelectionText stores that checksum in the shared CurrentChecksum and
 * returns the remembered name. RegisterEntry later writes the chosen name under that checksum, so
 * the two must be called in that order. Switching the primary project clears everything.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Linq;

using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.IECTextEditor
{
    internal static class IntellisenseHelper
    {
        #region Inner class RecentComponentRegistry

        internal static class RecentComponentRegistry
        {
            private static readonly LDictionary<long, string> _dictCompoRegistry = new LDictionary<long, string>();
            private static readonly LList<long> _listEntries = new LList<long>();
            private static readonly object _lockHelper = new object();
            /// <summary>
            /// Once 25 checksums are stored, registering a new one first removes one entry to keep
            /// the count at 25.
            /// </summary>
            private const int MAX_NUM_ELEMS = 25;
            private const int MAX_CALC_ITEMS = 256;
            private static long _currentChecksum = -1L;

            static RecentComponentRegistry()
            {
                APEnvironment.Engine.Projects.PrimaryProjectSwitched += delegate { Reinit(); };
            }

            private static long CurrentChecksum
            {
                get { return _currentChecksum; }
                set { _currentChecksum = value; }
            }

            public static long CalculateIntelliChecksum(string stInstancePath, IntelliSenseItem[] intelliItems)
            {
                var calc = new CRC32();
                // Lists over 256 items are hashed by their instance path only, so two such lists
                // with the same path count as the same list.
                if (intelliItems.Length > MAX_CALC_ITEMS)
                {
                    byte[] utf64Bytes = Encoding.Unicode.GetBytes(stInstancePath);
                    calc.Update(utf64Bytes, utf64Bytes.Length);
                } else
                    foreach (IntelliSenseItem item in intelliItems)
                    {
                        // Each item contributes MainText, InsertionText and Description joined by
                        // "|", e.g. "a", "b", "c" gives "a|b|c", which is then encoded with
                        // Encoding.Unicode.
                        string checksumString = string.Format("{0}|{1}|{2}", item.MainText, item.InsertionText, item.Description);
                        byte[] utf8Bytes = Encoding.Unicode.GetBytes(checksumString);
                        calc.Update(utf8Bytes, utf8Bytes.Length);
                    }

                return calc.Finish();
            }

            internal static string RegisterPathOrGetLastSelectionText(string stInstancePath, IntelliSenseItem[] intelliItems)
            {
                // Set before the lookup even when the checksum is already known, so a later
                // RegisterEntry targets this list.
                CurrentChecksum = CalculateIntelliChecksum(stInstancePath, intelliItems);

                if (!_dictCompoRegistry.ContainsKey(CurrentChecksum))
                {
                    // store current entry into recently used component registry
                    lock (_lockHelper)
                    {
                        // Entries are never moved on reuse, so the entry removed is the one
                        // registered earliest, not the one used least recently.
                        if (_listEntries.Count >= MAX_NUM_ELEMS)
                        {
                            // first remove the oldest entry
                            long key = _listEntries.ElementAt(0);
                            _dictCompoRegistry.Remove(key);
                            _listEntries.RemoveAt(0);
                        }

                        // and then finally append the new one
                        _listEntries.Add(CurrentChecksum);
                        // A new entry starts with an empty name, which is also what this call
                        // returns until RegisterEntry fills it in.
                        _dictCompoRegistry.Add(CurrentChecksum, string.Empty);
                    }

                    return String.Empty;
                }
                else
                    return _dictCompoRegistry[CurrentChecksum];
            }

            internal static void RegisterEntry(string stVarname)
            {
                // Does nothing when the current checksum has been evicted, or cleared by Reinit,
                // since it was registered.
                if (_dictCompoRegistry.ContainsKey(CurrentChecksum))
                    _dictCompoRegistry[CurrentChecksum] = stVarname;
            }

            private static void Reinit()
            {
                lock (_lockHelper)
                {
                    _dictCompoRegistry.Clear();
                    _listEntries.Clear();
                }
            }
        }
        #endregion Inner class RecentComponentRegistry
    }
}
