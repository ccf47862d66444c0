/*
 * Diff comparer for mapping entries. Equals pairs entries by Id alone, so two entries with the
 * same Id match even when their text fields differ. GetHashCode instead folds the Id and all text
 * fields into one string, with the channel lowercased.
 */
using System;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.LibraryManagerObject;
using PELTELOR.ElreVia.ObjectsObject;
using PELTELOR.ElreVia.ProjectCompare;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.Safety.LogicalIO
{
    public class SafetyMappingEntryComparer : IDiffComparer
    {
        public SafetyMappingEntryComparer()
        {
        }

        /// <summary>
        /// The ignore flags have no effect here. Both arguments must implement
        /// ISafetyLogicalIOMappingEntry3, or the casts throw.
        /// </summary>
        public bool Equals(object leftItem, object rightItem, bool bIgnoreWhitespace, bool bIgnoreComments, bool bIgnoreProperties)
        {
            ISafetyLogicalIOMappingEntry3 left = (ISafetyLogicalIOMappingEntry3)leftItem;
            ISafetyLogicalIOMappingEntry3 right = (ISafetyLogicalIOMappingEntry3)rightItem;

            return left.Id == right.Id;
        }



        public int GetHashCode(object item, bool bIgnoreWhitespace, bool bIgnoreComments, bool bIgnoreProperties)
        {
            ISafetyLogicalIOMappingEntry3 entry = (ISafetyLogicalIOMappingEntry3)item;

            // For example, Id 7 with channel "CH1" starts the string "7ch1". A null text field
            // adds nothing to the concatenation, but a null channel throws on ToLowerInvariant.
            string str = entry.Id.ToString() +
                entry.MappingChannel.ToLowerInvariant() +
                entry.MappingVariable +
                entry.MappingType +
                entry.MappingUnit +
                entry.MappingUserComment +
                entry.MappingComment;

            return str.GetHashCode();
        }
    }
}
