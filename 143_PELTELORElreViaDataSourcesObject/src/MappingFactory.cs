namespace PELTELOR.ElreVia.DataSourcesObject
{
    using PELTELOR.ElreVia.Core.Components;
    using PELTELOR.ElreVia.DataSourcesObject.Provider;

    /// <summary>
    /// Mapping factory, returned by IDataSourceObject.Factory.
    /// </summary>
    [ReleasedInterface]
    public interface IMappingFactory
    {
        /// <summary>Creates a new mapping type scalar</summary>
        /// <param name="localType">Local name of the mapping type</param>
        /// <param name="remoteType">Remote name of the mapping type</param>
        /// <returns>The newly created mapping type</returns>
        IMappingTypeScalar CreateMappingTypeScalar(string localType, string remoteType);

        /// <summary>Creates a new mapping type structured</summary>
        /// <param name="name">Name of the mapping type</param>
        /// <param name="localType">Local name of the mapping type</param>
        /// <param name="remoteType">Remote name of the mapping type</param>
        /// <param name="originalRemoteType">Original name of the mapping type</param>
        /// <param name="createType">Create behaviour</param>
        /// <param name="bMappingTypeNameSet">User changed name of the mapping type</param>
        /// <returns>New mapping type</returns>
        IMappingTypeStructured CreateMappingTypeStructured(string name, string localType, string remoteType, string originalRemoteType, MapCreateType createType, bool bMappingTypeNameSet);

        /// <summary>Creates a new mapping instance of type member.</summary>
        /// <param name="mappingTypeName">The mapping type name of the instance</param>
        /// <param name="localVarName">Local name of the mapping instance</param>
        /// <param name="remoteVarName">Remote name of the mapping instance</param>
        /// <param name="accessRight">The access right of the instance</param>
        /// <param name="maximalAccessRight">The maximal access right available</param>
        /// <returns>The new mapping instance</returns>
        IMappingInstanceMember CreateMappingInstanceMember(string mappingTypeName, string localVarName, string remoteVarName, BrowseAccess accessRight, BrowseAccess maximalAccessRight);

        /// <summary>Creates a new mapping instance of type member.</summary>
        /// <param name="mappingTypeName">The mapping type name of the instance</param>
        /// <param name="localVarName">Local name of the mapping instance</param>
        /// <param name="remoteVarName">Remote name of the mapping instance</param>
        /// <param name="accessRight">The access right of the instance</param>
        /// <param name="maximalAccessRight">The maximal access right available</param>
        /// <param name="eFlags">The initial flags of the instance</param>
        /// <returns>The new mapping instance</returns>
        IMappingInstanceMember CreateMappingInstanceMember(string mappingTypeName, string localVarName, string remoteVarName, BrowseAccess accessRight, BrowseAccess maximalAccessRight, EMappingInstanceFlags eFlags);

        /// <summary>Creates a new mapping instance of type toplevel.</summary>
        /// <param name="mappingTypeName">The mapping type name of the instance</param>
        /// <param name="localVarName">Local name of the mapping instance</param>
        /// <param name="remoteVarName">Remote name of the mapping instance</param>
        /// <param name="createType">Create type of the instance</param>
        /// <param name="accessRight">The access right of the instance</param>
        /// <param name="maximalAccessRight">The maximal access right available</param>
        /// <returns>The new mapping instance</returns>
        IMappingInstanceToplevel CreateMappingInstanceToplevel(string mappingTypeName, string localVarName, string remoteVarName, MapCreateType createType, BrowseAccess accessRight, BrowseAccess maximalAccessRight);
    }

    /// <summary>
    /// Extends IMappingFactory
    /// </summary>
    [ReleasedInterface]
    public interface IMappingFactory2 : IMappingFactory
    {
        /// <summary>Creates a new mapping type structured with explicitly set base type</summary>
        /// <param name="name">Name of the mapping type</param>
        /// <param name="localType">Local name of the mapping type</param>
        /// <param name="remoteType">Remote name of the mapping type</param>
        /// <param name="originalRemoteType">Original name of the mapping type</param>
        /// <param name="createType">Create behaviour</param>
        /// <param name="bMappingTypeNameSet">User changed name of the mapping type</param>
        /// <param name="baseTypeName">Base type name or null</param>
        /// <returns>New mapping type</returns>
        IMappingTypeStructured CreateMappingTypeStructuredWithBaseType(string name, string localType, string remoteType, string originalRemoteType, MapCreateType createType, bool bMappingTypeNameSet, string baseTypeName);
    }

    /// <summary>
    /// Extends IMappingFactory2
    /// </summary>
    [ReleasedInterface]
    public interface IMappingFactory3 : IMappingFactory2
    {
        /// <summary>Creates a new mapping type enumeration</summary>
        /// <param name="name">Name of the mapping type</param>
        /// <param name="baseTypeName">Base type name or null</param>
        /// <param name="enumerations">Defined enumeration values</param>
        /// <returns>New mapping type</returns>
        IMappingTypeEnumeration CreateMappingTypeEnumeration(string name, string baseTypeName, System.Collections.Generic.IEnumerable<Provider.IEnumerationValue> enumerations);
    }
}
