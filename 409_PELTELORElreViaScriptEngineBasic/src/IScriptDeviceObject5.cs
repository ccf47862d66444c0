namespace PELTELOR.ElreVia.ScriptEngine.BasicFunctionality
{
    using PELTELOR.ElreVia.Core.Components;

    /// <summary>
    /// Gets or sets device specific properties.
    /// </summary>
    [ReleasedInterface]
    [VersionHint("3.5.9.0")]
    public interface IScriptDeviceObject5 : IScriptDeviceObject4
    {
        /// <summary>
        /// Driver settings of the device, such as bus cycle task and stop behaviour of outputs.
        /// </summary>
        IScriptDriverInfo driver_info { get; }
    }
}
