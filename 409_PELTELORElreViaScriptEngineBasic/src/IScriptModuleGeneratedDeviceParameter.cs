using System;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.ScriptEngine.BasicFunctionality
{
    /// <summary>
    /// Scriptable IO-In-Sight interface of the application composer's device generator data generation parameter.
    /// </summary>
    [ReleasedInterface]
    public interface IScriptModuleGeneratedDeviceParameter : IEquatable<IScriptModuleGeneratedDeviceParameter>
    {
        /// <summary>
        /// Get scriptable IO-In-Sight interface to the generated device parameter's target id.
        /// </summary>
        string target_id
        {
            // Id of the target.
            get;
        }

        /// <summary>
        /// Get scriptable IO-In-Sight interface to the generated device parameter's internal id.
        /// </summary>
        string internal_id
        {
            // Internal id of the parameter.
            get;
        }

        /// <summary>
        /// Get scriptable IO-In-Sight interface to the generated device parameter's connected parameter's id.
        /// </summary>
        string connected_parameter_id
        {
            // Id of the connected parameter.
            get;
        }

        /// <summary>
        /// Get scriptable IO-In-Sight interface to the generated device parameter's connected connector's id.
        /// </summary>
        string connected_connector_id
        {
            // Id of the connected connector.
            get;
        }

        /// <summary>
        /// Get scriptable IO-In-Sight interface to the generated device parameter's connected element's path.
        /// </summary>
        string connected_element_path
        {
            // Path of the connected element.
            get;
        }

        /// <summary>
        /// Get scriptable IO-In-Sight interface to the generated device parameter's new parameter's name.
        /// </summary>
        string add_parameter_name
        {
            // Name of the parameter to add.
            get;
        }

        /// <summary>
        /// Get scriptable IO-In-Sight interface to the generated device parameter's new parameter's type.
        /// </summary>
        string add_parameter_type
        {
            // Type of the parameter to add.
            get;
        }

        /// <summary>
        /// Get scriptable IO-In-Sight interface to the generated device parameter's new value to set.
        /// </summary>
        string set_parameter_value
        {
            // Value to write into the parameter.
            get;
        }
    }
}
