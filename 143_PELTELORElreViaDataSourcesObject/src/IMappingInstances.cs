namespace PELTELOR.ElreVia.DataSourcesObject
{
    using System.Collections.Generic;
    using PELTELOR.ElreVia.Core.Components;
    using PELTELOR.ElreVia.DataSourcesObject.Provider;

    /// <summary>
    /// Mapping instance management interface
    /// </summary>
    [ReleasedInterface]
    public interface IMappingInstances
    {
        /// <summary>All mapping instances</summary>
        IEnumerable<IMappingInstanceBase> Mappings { get; }

        /// <summary>Returns a mapping instance by its ID</summary>
        /// <param name="id">Id of the mapping instance</param>
        /// <returns>Mapping instance or null</returns>
        IMappingInstanceBase GetMappingById(long id);

        /// <summary>Adds a mapping instance</summary>
        /// <param name="instance">The mapping instance</param>
        void AddMapping(IMappingInstanceBase instance);

        /// <summary>Inserts a mapping instance at a specified position</summary>
        /// <param name="instance">The mapping instance</param>
        /// <param name="iIndex">The position the mapping instance will be inserted</param>
        void InsertMapping(IMappingInstanceBase instance, int iIndex);

        /// <summary>Removes a mapping instance</summary>
        /// <param name="id">Id of the mapping instance</param>
        void RemoveMappingById(long id);

        /// <summary>Clears the mapping instances</summary>
        void ClearMappings();
    }
}
