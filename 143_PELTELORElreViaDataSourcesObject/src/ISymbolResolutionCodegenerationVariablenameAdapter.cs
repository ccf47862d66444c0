namespace PELTELOR.ElreVia.DataSourcesObject
{
    using PELTELOR.ElreVia.Core.Components;
    using PELTELOR.ElreVia.DataSourcesObject.Provider;

    /// <summary>
    /// Adapter interface which must be implemented by a SymbolResolutionCodeGenerator contained within a datasource shellAddon.
    /// </summary>
    [ReleasedInterface]
    public interface ISymbolResolutionCodegenerationVariablenameAdapter
    {
        /// <summary>The SymbolResolutionCodeGenerator requires the instance name of a structured mapping type as the datasource shellAddon implements the storage for that value.</summary>
        /// <param name="mapping">Mapping instance</param>
        /// <returns>Instance name of a structured mapping type</returns>
        string GetInstanceVariableName(IMappingInstanceBase mapping);
    }

    /// <summary>
    /// Brings a datasource whose stored mapping types and instances no longer match it up to date
    /// after a project is opened. The two path lists pass in which variables gain or lose the
    /// update-always state. On false the caller cannot assume the datasource was changed
    /// consistently.
    /// </summary>
    [ReleasedInterface]
    public interface IDataSourceVariablesUpdater
    {
        /// <summary>
        /// Updates the variables of a given datasource after opening a project, which has the datasource in the datasources section.
        /// </summary>
        /// <param name="dsoToModify">Datasource with "out of date" state, which informs that the datasource is not compatible to the serialized values of the mapping type and instance.</param>
        /// <param name="factory">Datasource factory to create the new variable descriptors of the updated datasource.</param>
        /// <param name="pathListToCheck">List of variable paths which become a new UpdateAlways symbol state.</param>
        /// <param name="pathListToUncheck">List of variable paths which lose the UpdateAlways symbol state, which are not available anymore on the new updated datasource.</param>
        /// <returns>False gets returned, if update was not successful, true otherwise.</returns>
        bool UpdateVariables(IDataSourceObject dsoToModify, IProviderFactory factory, System.Collections.Generic.IEnumerable<string> pathListToCheck, System.Collections.Generic.IEnumerable<string> pathListToUncheck);
    }
}
