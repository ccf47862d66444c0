namespace PELTELOR.ElreVia.VisualElem
{
    /// <summary>
    /// The member by its type node's id (the checksum of its path), as the profile switch updaters ask any member
    /// provider for it: the element serves it through IVisualElemMemberProvider2.
    /// </summary>
    internal static class VisualElemMemberProviderExtensions
    {
        public static IVisualElemMember GetVisualElemMember(this IVisualElemMemberProvider provider, long id, string stPathForDebuggingPurposesOnly, bool bCreate, object initValue)
        {
            return ((IVisualElemMemberProvider2)provider).GetVisualElemMember(id, stPathForDebuggingPurposesOnly, bCreate, initValue);
        }
    }
}
