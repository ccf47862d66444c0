namespace PELTELOR.ElreVia.ScriptEngine.BasicFunctionality
{
    using PELTELOR.ElreVia.Core.Components;

    /// <summary>
    /// Available since ElreVia V2.5.15.33.
    /// </summary>
    [ReleasedInterface]
    [VersionHint("3.5.4.0")]
    public interface IScriptDeviceObject3 : IScriptDeviceObject2
    {
        /// <summary>
        /// Returns the interface name which are allowed for the module in the slot at the given index
        /// </summary>
        System.Collections.Generic.IList<string> allowed_interfaces_at(int index);

        /// <summary>
        /// Gets a device parameter set containing all device parameters 
        /// defined in the device description xml file.
        /// </summary>
        [TypeHint(typeof(IScriptMappableDeviceParameterSet))]
        IScriptDeviceParameterSet device_parameters { get; }

        /// <summary>
        /// Gets a device connector set containing all connector objects
        /// defined in the device description xml file.
        /// </summary>
        IScriptDeviceConnectorSet connectors { get; }

    }
}
