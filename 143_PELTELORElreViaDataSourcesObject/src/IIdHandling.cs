namespace PELTELOR.ElreVia.DataSourcesObject
{
    using PELTELOR.ElreVia.Core.Components;

    /// <summary>
    /// Id handling of mapping type and instance, returned by IDataSourceObject.IdHandler.
    /// </summary>
    [ReleasedInterface]
    public interface IIdHandling
    {
        /// <summary>
        /// Sets the new id for a mapping type. Note this is only possible when the version has been upgraded to 4.0.0.0 already by calling
        /// <code>IVersionSerializable.Upgrade</code>
        /// </summary>
        /// <param name="type">The mapping type</param>
        /// <param name="id">The new id</param>
        void SetMappingTypeId(IMappingTypeBase type, long id);

        /// <summary>
        /// Sets the new id for a mapping instance. Note this is only possible when the version has been upgraded to 4.0.0.0 already by calling
        /// <code>IVersionSerializable.Upgrade</code>
        /// </summary>
        /// <param name="inst">The mapping instance</param>
        /// <param name="id">The new id</param>
        void SetMappingInstanceId(IMappingInstanceBase inst, long id);
    }
}
