namespace PELTELOR.ElreVia.DataSourcesObject
{
    using System.Collections.Generic;
    using PELTELOR.ElreVia.Core.Components;
    using PELTELOR.ElreVia.DataSourcesObject.Provider;

    /// <summary>
    /// Datasources utility interface
    /// </summary>
    [ReleasedInterface]
    public interface IDataSourcesUtilities
    {
        /// <summary>
        /// Creates an IMappingTypeStructured out of an IMappingTypeStructured by adding all base variables of the dataype specified by
        /// <code>IMappingTypeStructured.BaseType</code>. The dataypes specified by <code>IMappingTypeStructured.Mappings</code> of the base type
        /// will be looked up in <code>mappingTypes</code>.
        /// </summary>
        /// <param name="structuredType">A structured mapping type</param>
        /// <param name="mappingTypes">Mapping types which will be searched to find the mapping types referenced in the datatypes mappings</param>
        /// <returns>A new mapping type out of <code>structuredType</code> and its base type. Returns <code>null</code> if no structured mapping type.</returns>
        IMappingTypeStructured CreateMappingTypeWithBaseVariables(IMappingTypeStructured2 structuredType, IEnumerable<IMappingTypeBase> mappingTypes);
        /// <summary>Returns which mapping types are needed for a defined set of mapping types</summary>
        /// <param name="mappingTypes">Set of defined mapping types</param>
        /// <returns>Set of needed mapping types</returns>
        IEnumerable<string> GetUsedMappingTypes(IEnumerable<IMappingTypeBase> mappingTypes);
    }
}
