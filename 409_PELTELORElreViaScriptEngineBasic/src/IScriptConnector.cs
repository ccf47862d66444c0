/*
 * Describes a device connector: its module type, interface, identifiers, role and host parameters,
 * with a way back to the device object that owns it.
 */
namespace PELTELOR.ElreVia.ScriptEngine.BasicFunctionality
{
    using PELTELOR.ElreVia.Core.Components;
    using PELTELOR.ElreVia.DeviceObject;

    [ReleasedInterface]
    public interface IScriptConnector
    {
        int module_type { get; }


        /// <summary>
        /// The @ prefix lets the C# keyword interface serve as a property name.
        /// </summary>
        string @interface { get; }

        string interface_name { get; }

        int connector_id { get; }

        int host_path { get; }

        ConnectorRole connector_role { get; }


        bool is_explicit { get; }

        IScriptDeviceParameterSet host_parameters { get; }

        /// <summary>
        /// Gets the device object for which this connector object is defined
        /// </summary>
        [return: TypeHint(typeof(IScriptDeviceObject))]
        IExtendedObject<IScriptObject> get_device_object();

    }
}
