namespace PELTELOR.ElreVia.ScriptEngine.BasicFunctionality
{
    using PELTELOR.ElreVia.Core.Components;
    using PELTELOR.ElreVia.DeviceObject;

    /// <summary>
    /// Available since ElreVia V2.5.13.15.
    /// </summary>
    [ReleasedInterface]
    [VersionHint("3.4.4.0")]
    public interface IScriptDeviceObject2 : IScriptDeviceObject
    {

        /// <summary>
        /// Returns the module identification of this object
        /// </summary>
        string get_module_identification();

    }
}
