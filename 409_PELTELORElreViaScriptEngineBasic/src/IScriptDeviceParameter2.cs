namespace PELTELOR.ElreVia.ScriptEngine.BasicFunctionality
{
    using PELTELOR.ElreVia.Core.Components;

    /// <summary>
    /// Adds whether I/O mapping is disabled for this parameter.
    /// </summary>
    [ReleasedInterface]
    [VersionHint("3.5.12.20")]
    public interface IScriptDeviceParameter2 : IScriptDeviceParameter
    {
        /// <summary>
        /// This property is True if the Io-Mapping has been disabled for this parameter.
        /// This is the only property which is read-only (will be ignored during mapio())
        /// </summary>
        bool disable_mapping { get; }

    }
}
