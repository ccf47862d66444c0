/*
 * Carries switchable-type entries through the clipboard. The typed array is exposed as Entries.
 * Serialization and duplication go through the private EntriesToStore, which converts between that
 * array and a plain object array.
 */
using System;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.UnitConversionObject;

namespace PELTELOR.ElreVia.UnitConversionEditor.ConversionTypeControls.TypeSwitchable
{
    /// <summary>
    /// Clipboard payload holding entries of a switchable conversion, stored like the conversion table's
    /// (ClipboardDataConversionTable); written from its callers, the switchable type's copy and paste.
    /// </summary>
    [TypeGuid("{B348FD5C-A438-4E0C-9E15-B93F0D2E2BFB}")]
    [StorageVersion("3.5.4.0")]
    internal class ClipboardDataTypeSwitchable : GenericObject2
    {
        public ClipboardDataTypeSwitchable()
        {
        }

        /// <summary>
        /// A null array is rejected here, so the stored property's getter always has an array to
        /// copy.
        /// </summary>
        public ClipboardDataTypeSwitchable(ISwitchableTypeEntry[] entries)
        {
            _entries = entries ?? throw new ArgumentNullException("entries");
        }

        [DefaultSerialization("Entries")]
        [StorageVersion("3.5.4.0")]
        [DefaultDuplication(DuplicationMethod.Deep)]
        private object[] EntriesToStore
        {
            get
            {
                object[] ret = new object[_entries.Length];
                Array.Copy(_entries, ret, _entries.Length);
                return ret;
            }
            set
            {
                // Every stored element must be an ISwitchableTypeEntry, or Array.Copy throws while
                // it fills the typed array.
                _entries = new ISwitchableTypeEntry[value.Length];
                Array.Copy(value, _entries, value.Length);
            }
        }

        public ISwitchableTypeEntry[] Entries
        {
            // Returns the held array itself, not a copy, so changes made through it reach the
            // payload.
            get { return _entries; }
        }

        private ISwitchableTypeEntry[] _entries;
    }
}
