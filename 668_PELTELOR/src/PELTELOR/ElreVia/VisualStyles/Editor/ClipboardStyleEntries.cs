/*
 * Turns a sequence of style data entries into an array of clipboard entries. The array is kept in
 * a serialized field and exposed read-only as an enumeration.
 */
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.VisualStyles.Editor
{
    /// <summary>Represents the style data of style entries on the clipboard.</summary>
    [PELTELOR.ElreVia.Core.Components.TypeGuid("{490D8601-C294-4D32-AFBE-C5F0BFCBF6DF}")]
    [PELTELOR.ElreVia.Core.Components.StorageVersion("3.5.0.0")]
    public class ClipboardStyleEntries : GenericObject2
    {
        /// <summary>The entries.</summary>
        [DefaultSerialization("Entries")]
        [StorageVersion("3.5.0.0")]
        private ClipboardStyleEntry[] _entries;
        
        /// <summary>
        /// Leaves _entries null, so Entries returns null until the field is assigned.
        /// </summary>
        public ClipboardStyleEntries()
        { }

        public ClipboardStyleEntries(IEnumerable<StyleDataEntry> entries)
        {
            // entries must not be null, because foreach over null throws. Empty input yields an
            // empty array, and entries keep their input order.
            List<ClipboardStyleEntry> clipboardEntries = new List<ClipboardStyleEntry>();
            foreach (StyleDataEntry entry in entries)
            {
                clipboardEntries.Add(new ClipboardStyleEntry(entry));
            }
            _entries = clipboardEntries.ToArray();
        }

        /// <summary>Clipboard entries.</summary>
        public IEnumerable<ClipboardStyleEntry> Entries { get { return _entries; } }
    }
}
