/*
 * Pairs a device identification with the descriptive information for that device.
 */
namespace PELTELOR.ElreVia.ScriptEngine.BasicFunctionality
{
    using PELTELOR.ElreVia.Core.Components;

    [ReleasedInterface]
    public interface IScriptDeviceDescription
    {
        IDeviceId device_id { get; }

        IScriptDeviceInfo device_info { get; }

    }
}
