/*
 * Wraps a search filter for list display. ToString, Equals and GetHashCode all go by the filter's
 * DisplayName, so items holding different filters with the same name count as equal, and a null
 * name hashes like an empty one.
 */
using PELTELOR.ElreVia.Core.Objects;


namespace PELTELOR.ElreVia.FindReplace
{
    internal class SearchFilterItem
    {
        public SearchFilterItem(ISearchFilter filter)
        {
            Filter = filter;
        }

        public ISearchFilter Filter
        { get; }

        public override string ToString()
        { return Filter.DisplayName; }

        public override bool Equals(object obj)
        {
            SearchFilterItem rhs = obj as SearchFilterItem;
            return rhs != null && rhs.Filter.DisplayName == Filter.DisplayName;
        }

        public override int GetHashCode()
        { return (Filter.DisplayName ?? string.Empty).GetHashCode(); }
    }
}
