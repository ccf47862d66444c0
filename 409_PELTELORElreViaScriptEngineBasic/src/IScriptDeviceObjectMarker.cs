namespace PELTELOR.ElreVia.ScriptEngine.BasicFunctionality
{
    using PELTELOR.ElreVia.Core.Components;

    /// <summary>
    /// This interface is supported by all script objects of type 'Device'.
    /// </summary>
    [ReleasedInterface]
    [Extends("All objects in the project", "3.4.3.0", new System.Type[] { typeof(IScriptObject) })]
    public interface IScriptDeviceObjectMarker
    {
        /// <summary>
        /// Returns true if this object is a device.
        /// </summary>
        bool is_device { get; }

    }
}
