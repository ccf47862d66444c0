namespace PELTELOR.ElreVia.ScriptEngine.BasicFunctionality
{
    using PELTELOR.ElreVia.Core.Components;

    /// <summary>
    /// This interface obtains the connector objects which were defined in the
    /// device description xml file.
    /// </summary>
    [ReleasedInterface]
    [VersionHint("3.5.8.0")]
    public interface IScriptDeviceConnector2 : IScriptDeviceConnector
    {
        /// <summary>
        /// This property is available from ElreVia SP8 Patch 1. When for a module
        /// Always Update Variables is activated, this property must be set to
        /// True for all I/O connectors.
        /// </summary>
        bool io_always_mapping { get; set; }

    }
}
