namespace PELTELOR.ElreVia.DataSourcesObject
{
    using PELTELOR.ElreVia.Core.Components;

    /// <summary>
    /// Helper service for a datasource editor browse control
    /// </summary>
    [ReleasedInterface]
    public interface IUpdateByDefaultHelperService
    {
        /// <summary>
        /// The browse control must implement those interface to support update always functionality in the datasoure editor.
        /// If a current mapping or instance changes the instance will set its mapping type to check and with that all its mappings
        /// </summary>
        /// <param name="dso">The datasource this browse control belongs to.</param>
        void SetUpdateAlwaysActive(IDataSourceObject dso);
    }
}
