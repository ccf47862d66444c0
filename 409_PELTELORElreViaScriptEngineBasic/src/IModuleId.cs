/*
 * Extends a device identification with one more string, the module identifier.
 */
namespace PELTELOR.ElreVia.ScriptEngine.BasicFunctionality
{
    using PELTELOR.ElreVia.Core.Components;

    [ReleasedInterface]
    public interface IModuleId : IDeviceId
    {
        string module_id { get; }

    }
}
