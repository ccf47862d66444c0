namespace PELTELOR.ElreVia.ScriptEngine.BasicFunctionality
{
    using PELTELOR.ElreVia.Core.Components;

    /// <summary>
    /// Additional device information version v3.5.11.0
    /// </summary>
    [ReleasedInterface]
    [VersionHint("3.5.11.0")]
    public interface IScriptDeviceInfo2 : IScriptDeviceInfo
    {
        /// <summary>
        /// The default instance name is optional and may be null. Introduced in device description version 3.9.
        /// </summary>
        string default_instance_name { get; }

    }
}
