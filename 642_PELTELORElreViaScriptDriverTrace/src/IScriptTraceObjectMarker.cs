namespace PELTELOR.ElreVia.ScriptDriverTraceObject
{
    /// <summary>
    /// Serves as neutral interface for all extensions added by this driver.
    /// </summary>
    /// <remarks>The object extension property <c>is_trace_object</c> is true for all objects of interest (ScriptTraceObject) but false for all others (NoScriptTraceObject).</remarks>
    public interface IScriptTraceObjectMarker
    {
        /// <summary>Whether this is a ScriptTraceObject.</summary>
        /// <returns>True for a ScriptTraceObject, false otherwise.</returns>
        bool is_trace_object { get; }
    }
}
