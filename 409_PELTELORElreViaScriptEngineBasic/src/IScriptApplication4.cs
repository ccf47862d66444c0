namespace PELTELOR.ElreVia.ScriptEngine.BasicFunctionality
{
    using PELTELOR.ElreVia.Core.Components;

    /// <summary>
    /// This interface is supported by all objects of type "Application"
    /// </summary>
    [ReleasedInterface]
    public interface IScriptApplication4 : IScriptApplication3
    {
        /// <summary>
        /// True if the application's compiled state matches its current sources, so a build would
        /// change nothing.
        /// </summary>
        bool is_uptodate { get; }

        /// <summary>
        /// Returns True if the plc don't have an "online change pending" and can be shut down to
        /// perform an offline online change.
        /// This method is used to check if offline change is possible.
        /// </summary>
        bool is_online_change_possible { get; }
    }
}
