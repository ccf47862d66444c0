/*
 * Compares diff items with `object.Equals` and hashes them with `object.GetHashCode`, ignoring all
 * three ignore flags. A null `leftItem` or `item` throws `NullReferenceException`.
 */
using System;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.ProjectCompare
{
    [TypeGuid("{ae19a76f-e9bc-475d-995b-2fe56bfa438e}")]
    public class SimpleEqualityComparer : IDiffComparer
    {
        public bool Equals(object leftItem, object rightItem, bool bIgnoreWhitespace, bool bIgnoreComments, bool bIgnoreProperties)
        {
            // For string lines this is exact ordinal equality, so whitespace differences always
            // count.
            return leftItem.Equals(rightItem);
        }

        public int GetHashCode(object item, bool bIgnoreWhitespace, bool bIgnoreComments, bool bIgnoreProperties)
        {
            return item.GetHashCode();
        }
    }
}
