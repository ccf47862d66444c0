/*
 * A device parameter is a data element with its own numeric id and name, offline and online access
 * rights, channel and diagnostic kinds, several type strings and a link to its device object.
 */
namespace PELTELOR.ElreVia.ScriptEngine.BasicFunctionality
{
    using PELTELOR.ElreVia.Core.Components;
    using PELTELOR.ElreVia.DeviceObject;

    [ReleasedInterface]
    public interface IScriptDeviceParameter : IScriptDataElement
    {
        long id { get; }

        string name { get; }

        AccessRight offline_access_rights { get; }

        AccessRight online_access_rights { get; }

        bool downloaded_with_ioconfig { get; }

        ChannelType channel_type { get; }

        DiagType diagnostic_type { get; }

        string type_string { get; }

        string section { get; }

        string iec_type { get; }

        string param_type { get; }

        [return: TypeHint(typeof(IScriptDeviceObject))]
        IExtendedObject<IScriptObject> get_device_object();

    }
}
