namespace PELTELOR.ElreVia.ScriptDriverTraceObject
{
    /// <summary>
    /// Returned for all object extensions that can not be represented as ScriptTraceObject by any reason.
    /// </summary>
    internal sealed class NoScriptTraceObject : IScriptTraceObjectMarker
    {
        public bool is_trace_object => false;

        /// <summary>
        /// Single shared instance; it has no state, so one object serves every caller.
        /// </summary>
        static internal NoScriptTraceObject Instance { get; } = new NoScriptTraceObject();

        private NoScriptTraceObject() { }
    }
}
