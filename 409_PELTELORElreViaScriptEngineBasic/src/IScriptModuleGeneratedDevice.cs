using System;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.ScriptEngine.BasicFunctionality
{
    /// <summary>
    /// Scriptable IO-In-Sight interface of the application composer's device generator data generation item.
    /// </summary>
    [ReleasedInterface]
    public interface IScriptModuleGeneratedDevice : IEquatable<IScriptModuleGeneratedDevice>
    {
        /// <summary>
        /// Get scriptable IO-In-Sight interface to the generated device's device ID.
        /// </summary>
        string device_id
        {
            // Referred to by the parent_device_id of child devices.
            get;
        }

        /// <summary>
        /// Get scriptable IO-In-Sight interface to the generated device's parent device's device ID.
        /// </summary>
        string parent_device_id
        {
            // Links the device into the generated tree.
            get;
        }

        /// <summary>
        /// Get scriptable IO-In-Sight interface to the generated device's device type.
        /// </summary>
        string device_type
        {
            // Device type of the generated device.
            get;
        }

        /// <summary>
        /// Get scriptable IO-In-Sight interface to the generated device's device identification ID.
        /// </summary>
        string device_identification_id
        {
            // Identification id of the generated device.
            get;
        }

        /// <summary>
        /// Get scriptable IO-In-Sight interface to the generated device's device version.
        /// </summary>
        string device_version
        {
            // Version of the generated device.
            get;
        }

        /// <summary>
        /// Get scriptable IO-In-Sight interface to the generated device's device's module ID.
        /// </summary>
        string device_module_id
        {
            // Module id of the generated device.
            get;
        }

        /// <summary>
        /// Get scriptable IO-In-Sight interface to the generated device's wildcard type.
        /// </summary>
        string wildcard_type
        {
            // Wildcard type of the generated device.
            get;
        }

        /// <summary>
        /// Get scriptable IO-In-Sight interface to the generated device's wildcard description.
        /// </summary>
        string wildcard_description
        {
            // Wildcard description of the generated device.
            get;
        }

        /// <summary>
        /// Get scriptable IO-In-Sight interface to the generated device's flexible wildcard maximum count property.
        /// </summary>
        int flexible_wildcard_maximum
        {
            // Upper bound on the count of flexible wildcards.
            get;
        }
    }
}
