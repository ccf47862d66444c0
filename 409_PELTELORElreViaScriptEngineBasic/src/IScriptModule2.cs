using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.ScriptEngine.BasicFunctionality
{
    /// <summary>
    /// Scriptable interface for an invisible module with additional generator data.
    /// </summary>
    [ReleasedInterface]
    public interface IScriptModule2 : IScriptModule
    {
        /// <summary>
        /// Property for the device generator data.
        /// </summary>
        IScriptModuleDeviceGeneratorData device_generator_data
        {
            // Device generator data of this module.
            get;
        }

        /// <summary>
        /// Property for the alarm generator data.
        /// </summary>
        IScriptModuleAlarmGeneratorData alarm_generator_data
        {
            // Alarm generator data of this module.
            get;
        }
    }
}
