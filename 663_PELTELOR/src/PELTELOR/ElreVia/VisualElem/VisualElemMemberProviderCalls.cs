using PELTELOR.ElreVia.PropertyView;

namespace PELTELOR.ElreVia.VisualElem
{
    /// <summary>
    /// The member provider's calls in the form the table's tree builder and property listeners make them (the member
    /// by its type node's id, the complete path of a property view row) on an element that holds them (GenericVisualElem).
    /// </summary>
    internal static class VisualElemMemberProviderCalls
    {
        internal static IVisualElemMember GetVisualElemMember(this IVisualElemMemberProvider provider, long id, string stPathForDebuggingPurposesOnly, bool bCreate, object initValue)
        {
            return ((IVisualElemMemberProvider2)provider).GetVisualElemMember(id, stPathForDebuggingPurposesOnly, bCreate, initValue);
        }

        internal static string GetCompletePath(this IVisualElemMemberProvider provider, IPropertyViewNode node)
        {
            return ((GenericVisualElem)provider).GetCompletePath(node);
        }
    }
}
