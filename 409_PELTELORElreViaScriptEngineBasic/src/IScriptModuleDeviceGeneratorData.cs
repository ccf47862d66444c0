using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.ScriptEngine.BasicFunctionality
{
    /// <summary>
    /// Scriptable IO-In-Sight interface of the application composer's module device generator data.
    /// </summary>
    [ReleasedInterface]
    public interface IScriptModuleDeviceGeneratorData : IEquatable<IScriptModuleDeviceGeneratorData>
    {
        /// <summary>
        /// Get scriptable IO-In-Sight interface to the generator data's internal list of devices.
        /// </summary>
        IList<IScriptModuleGeneratedDevice> generated_devices
        {
            // Devices the generator creates.
            get;
        }

        /// <summary>
        /// Get scriptable IO-In-Sight interface to the generator data's internal list of ios.
        /// </summary>
        IList<IScriptModuleGeneratedIO> generated_ios
        {
            // IOs the generator creates.
            get;
        }

        /// <summary>
        /// Get scriptable IO-In-Sight interface to the generator data's internal list of instance references.
        /// </summary>
        IList<IScriptModuleGeneratedInstRef> generated_inst_refs
        {
            // Instance references the generator creates.
            get;
        }

        /// <summary>
        /// Get scriptable IO-In-Sight interface to the generator data's internal list of generated device parameters.
        /// </summary>
        IList<IScriptModuleGeneratedDeviceParameter> generated_device_parameters
        {
            // Device parameters the generator adds or sets.
            get;
        }
    }
}
