namespace PELTELOR.ElreVia.DataSourcesObject.Provider
{
    using PELTELOR.ElreVia.Core.Components;

    /// <summary>
    /// Extends IVariable with information for ELREVIA systems.
    /// </summary>
    [ReleasedInterface]
    public interface IELREVIAVariable : IVariable
    {
        /// <summary>
        /// The absolute memory offset of the datasource variable in the target code for the corresponding application.
        /// </summary>
        uint Offset { get; }
    }
}
