using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.DataSourcesObject.Provider
{
    /// <summary>
    /// The values are implicit, ReadOnly being 0 and ReadWrite 1. A default-initialized field
    /// therefore reads as ReadOnly. IVariable.MaximalAccess uses this type as the upper bound of
    /// access for a variable or leaf.
    /// </summary>
    [ReleasedEnum]
    public enum BrowseAccess
    {
        /// <summary>
        /// The variable, or leaf in the data model (including array elements) is only readable.
        /// </summary>
        [ReleasedEnumMember]
        ReadOnly,
        /// <summary>
        /// The variable, or leaf in the data model (including array elements) is both readable and writeable.
        /// </summary>
        [ReleasedEnumMember]
        ReadWrite
    }
}
