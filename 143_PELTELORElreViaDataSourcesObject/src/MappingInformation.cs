namespace PELTELOR.ElreVia.DataSourcesObject
{
    using System.Collections.Generic;
    using PELTELOR.ElreVia.Core.Components;
    using PELTELOR.ElreVia.DataSourcesObject.Provider;


    /// <summary>
    /// Mapping information of a datasource collection
    /// </summary>
    [ReleasedInterface]
    public interface IMappingInformation
    {
        /// <summary>The defined mapping types</summary>
        IEnumerable<IMappingTypeBase> MappingTypes { get; }

        /// <summary>Returns the index of a mapping type</summary>
        /// <param name="mapping">The mapping type the position is searched for</param>
        /// <returns>The index of the mapping type. -1 if the specified type is not available</returns>
        int GetIndexOfMappingType(IMappingTypeBase mapping);

        /// <summary>Adds a mapping type</summary>
        /// <param name="mapping">The mapping type</param>
        void AddMappingType(IMappingTypeBase mapping);

        /// <summary>Inserts a mapping type at a defined position</summary>
        /// <param name="iIndex">The index position the mapping type will be inserted</param>
        /// <param name="mapping">The mapping type</param>
        void InsertMappingType(int iIndex, IMappingTypeBase mapping);

        /// <summary>Removes a specified mapping type</summary>
        /// <param name="id">Id of the mapping type</param>
        void RemoveMappingTypeById(long id);

        /// <summary>Returns a mapping type specified by its id</summary>
        /// <param name="id">Id of the mapping type</param>
        /// <returns>Mapping type or null</returns>
        IMappingTypeBase GetMappingTypeById(long id);

        /// <summary>Returns a mapping type specified by its name</summary>
        /// <param name="sType">Name of the mapping type</param>
        /// <returns>Mapping type or null</returns>
        IMappingTypeBase GetMappingTypeByName(string sType);

        /// <summary>Returns a mapping type specified by its RemoteOriginalType</summary>
        /// <param name="sOriginalRemoteType">RemoteOriginalType of the mapping type</param>
        /// <returns>Mapping type or null</returns>
        IMappingTypeBase GetMappingTypeByOriginalRemoteName(string sOriginalRemoteType);

        /// <summary>Clears the mapping types</summary>
        void Clear();

        /// <summary>Toplevel instances</summary>
        IMappingInstances ToplevelMappings { get; }
    }

    /// <summary>
    /// Extends IMappingInformation
    /// </summary>
    [ReleasedInterface]
    public interface IMappingInformation2 : IMappingInformation
    {
        /// <summary>Adds all additional string types to the mapping types</summary>
        /// <param name="pswast">Provider settings with additional string types</param>
        /// <param name="mf">Mapping factory</param>
        void SetAdditionalStringTypes(IProviderSettingsWithAdditionalStringTypes pswast, IMappingFactory mf);
    }
}
