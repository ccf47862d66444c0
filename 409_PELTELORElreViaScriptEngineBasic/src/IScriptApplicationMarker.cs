namespace PELTELOR.ElreVia.ScriptEngine.BasicFunctionality
{
    using PELTELOR.ElreVia.Core.Components;

    /// <summary>
    /// This marking interface is available from ElreVia SP2 Patch 3
    /// </summary>
    [ReleasedInterface]
    [Extends("All objects in a project", "3.5.2.0", new System.Type[] { typeof(IScriptObject) })]
    public interface IScriptApplicationMarker
    {
        /// <summary>
        /// Gets a value indicating whether the PLC project object is an application.
        /// </summary>
        bool is_application { get; }

    }
}
