namespace PELTELOR.ElreVia.ScriptEngine.BasicFunctionality
{
    using PELTELOR.ElreVia.Core.Components;

    /// <summary>
    /// This interface describes the callback interface which is passed to
    /// pou.export() and library_manager.export(). Implementing it is optional,
    /// if None is passed instead, all skipping and problems are ignored silently.
    /// </summary>
    [ReleasedInterface]
    public interface INativeExportReporter
    {
        /// <summary>
        /// Called when an object is skipped during export because it was already exported.
        /// </summary>
        void skipped(string type_name, string serializable_value_name);

        /// <summary>
        /// Called when an object is skipped during export because it is in an unsupported language.
        /// </summary>
        void warn(string message);

        /// <summary>
        /// Called with a message when the export is to be cancelled; like the other callbacks, it
        /// is only reached if a reporter is passed.
        /// </summary>
        void cancel(string message);
    }
}
