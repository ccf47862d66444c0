/*
 * Maps text positions in an object to their positions in the localized text. Each mapping pairs an
 * original entry with a localized entry, both built from a combined position split into an id and
 * an offset by PositionHelper. Lookups ignore length, so they scan every entry.
 */
using System;
using System.Linq;

using PELTELOR.ElreVia.Utilities;


namespace PELTELOR.ElreVia.ProjectLocalization
{

    internal class MappingTable
    {
        /// <summary>
        /// Both entries share objectGuid; only their position and length differ. Adding again with
        /// an equal original key (same guid, id, offset and length) replaces the earlier localized
        /// entry.
        /// </summary>
        internal void Add(Guid objectGuid, long nPositionCombined, int nLength, long nPositionCombinedLocalized, int nLengthLocalized)
        {
            short nTempOffset;
            long nTempId;

            PositionHelper.SplitPosition(nPositionCombined, out nTempId, out nTempOffset);
            MappingEntry origEntry = new MappingEntry(objectGuid, nTempId, nTempOffset, nLength);

            PositionHelper.SplitPosition(nPositionCombinedLocalized, out nTempId, out nTempOffset);
            MappingEntry localizedEntry = new MappingEntry(objectGuid, nTempId, nTempOffset, nLengthLocalized);

            _entries[origEntry] = localizedEntry;
        }

        /// <summary>
        /// Searches linearly instead of using a dictionary lookup, because the keys also hash and
        /// compare Length, which the caller doesn't supply. When several keys differ only in
        /// length, it returns whichever the enumeration yields first.
        /// </summary>
        internal bool TryGetEntry(Guid ObjectGuid, long nPositionId, short nOffset, out MappingEntry entry)
        {
            entry = _entries
                .Where(p => p.Key.ObjectGuid.Equals(ObjectGuid) && p.Key.PositionId.Equals(nPositionId) && p.Key.PositionOffset.Equals(nOffset))
                .Select(q => q.Value)
                .FirstOrDefault() as MappingEntry;

            return entry != null;
        }

        internal void Clear()
        {
            _entries.Clear();
        }

        /// <summary>
        /// Keys are original entries and values are localized entries.
        /// </summary>
        private System.Collections.Generic.IDictionary<MappingEntry, MappingEntry> _entries = new LDictionary<MappingEntry, MappingEntry>();
    }

    internal class MappingEntry
    {
        internal MappingEntry(Guid ObjectGuid, long nPositionId, short nPositionOffset, int nLength)
        {
            this.ObjectGuid = ObjectGuid;
            PositionId = nPositionId;
            PositionOffset = nPositionOffset;
            Length = nLength;
        }

        internal Guid ObjectGuid { get; private set; }

        internal long PositionId { get; private set; }

        internal short PositionOffset { get; private set; }

        internal int Length { get; private set; }
 
        /// <summary>
        /// Rebuilds the single combined value that Add split apart.
        /// </summary>
        internal long PositionCombined
        {
            get
            {
                return PositionHelper.CombinePosition(PositionId, PositionOffset);
            }
        }

        /// <summary>
        /// All four fields must match, including Length, so two entries at the same position with
        /// different lengths count as different keys.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (!(obj is MappingEntry)) return false;
            MappingEntry MappingEntry = obj as MappingEntry;
            return (ObjectGuid.Equals(MappingEntry.ObjectGuid) &&
                PositionId.Equals(MappingEntry.PositionId) &&
                PositionOffset.Equals(MappingEntry.PositionOffset) &&
                Length.Equals(MappingEntry.Length));
        }

        /// <summary>
        /// XOR of the same four fields that Equals compares, so entries that are equal also hash
        /// equally.
        /// </summary>
        public override int GetHashCode()
        {
            return (ObjectGuid.GetHashCode() ^ PositionId.GetHashCode() ^ PositionOffset.GetHashCode() ^ Length.GetHashCode());
        }

        public override string ToString()
        {
            return string.Format("ObjectGuid = {0}, Id = {1}, Offset = {2}", ObjectGuid.ToString(), PositionId.ToString(), PositionOffset.ToString());
        }
    }
}
