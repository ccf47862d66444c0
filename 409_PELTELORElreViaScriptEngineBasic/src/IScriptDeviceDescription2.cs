namespace PELTELOR.ElreVia.ScriptEngine.BasicFunctionality
{
    using PELTELOR.ElreVia.Core.Components;

    /// <summary>
    /// Device descriptions regarding connectors...
    /// </summary>
    [ReleasedInterface]
    public interface IScriptDeviceDescription2 : IScriptDeviceDescription
    {
        /// <summary>
        /// The connectors available for the device
        /// </summary>
        IScriptDeviceConnectorSet connectors { get; }

    }
}
