/*
 * Identifies one library manager item of one object in one project, with an attached name filter.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core;

namespace PELTELOR.ElreVia.LibManObject
{
    internal class PlaceholderResolutionItem
    {
        private readonly Guid _objectGuid;
        internal PlaceholderResolutionItem(int projectHandle, Guid objectGuid, ILibManItem lmi, HashSet<string> filter)
        {
            Handle = projectHandle;
            _objectGuid = objectGuid;
            Item = lmi;
            Filter = filter;
        }

        internal int Handle { get; }
        internal Guid ObjectGuid { get { return _objectGuid; } }
        internal ILibManItem Item { get; }
        internal HashSet<string> Filter { get; }


        /// <summary>
        /// Equality and hash cover the project handle, the object Guid and the item name compared
        /// with exact case, but not the filter. Entries that differ only in filter therefore count
        /// as duplicates in sets and dictionaries.
        /// </summary>
        public override bool Equals(object obj)
        {
            var other = obj as PlaceholderResolutionItem;
            return other != null && other.Handle == Handle && other.ObjectGuid == _objectGuid && other.Item.Name == Item.Name;
        }

        public override int GetHashCode()
        {
            return Handle.GetHashCode() ^ _objectGuid.GetHashCode() ^ Item.Name.GetHashCode();
        }
    }
}
