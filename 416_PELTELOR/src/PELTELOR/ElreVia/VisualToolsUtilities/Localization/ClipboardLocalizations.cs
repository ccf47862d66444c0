/*
 * Serializable container that holds clipboard localization entries in an array and exposes them
 * only as a read-only enumerable, with no way to add or replace entries afterwards.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.VisualToolsUtilities.Localization
{
    [Serializable]
    public class ClipboardLocalizations
    {
        /// <summary>
        /// Leaves the array null, so Entries returns null for an instance built this way.
        /// </summary>
        public ClipboardLocalizations()
        {}

        
        public ClipboardLocalizations(IEnumerable<ClipboardLocalizationEntry> entries)
        {
            System.Diagnostics.Debug.Assert(entries != null, "entries != null");
            _entries = Fun.ToArr(entries);
        }


        public IEnumerable<ClipboardLocalizationEntry> Entries
        {
            get
            {
                return _entries;
            }
        }


        #region Serialized fields

        private ClipboardLocalizationEntry[] _entries;
		
		#endregion

    }
}
