namespace PELTELOR.ElreVia.DataSourcesObject
{
    using PELTELOR.ElreVia.Core.Components;

    /// <summary>
    /// Source position helper
    /// </summary>
    [ReleasedInterface]
    public interface ISourcePositionInfo
    {
        /// <summary>Datasource editor page</summary>
        DataSourceEditorPageType DataSourceEditorPageType { get; set; }

        /// <summary>Id of the mapping</summary>
        long MappingId { get; set; }

        /// <summary>Mapping infos</summary>
        MappingPositionInfo MappingDetails { get; set; }

        /// <summary>Calculates the source position number</summary>
        /// <returns>The source position number</returns>
        long GetSourcePosition();
    }
}
