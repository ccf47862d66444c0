using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.ScriptEngine.BasicFunctionality
{
    /// <summary>
    /// Scriptable IO-In-Sight interface of the application composer's device generator data generation IO item.
    /// </summary>
    [ReleasedInterface]
    public interface IScriptModuleGeneratedIO : IEquatable<IScriptModuleGeneratedIO>
    {
        /// <summary>
        /// Get scriptable IO-In-Sight interface of the IOs's ID.
        /// </summary>
        string io_id
        {
            // Id of the IO.
            get;
        }

        /// <summary>
        /// Get scriptable IO-In-Sight interface of the IOs's parent ID.
        /// </summary>
        string parent_id
        {
            // Id of the parent.
            get;
        }

        /// <summary>
        /// Get scriptable IO-In-Sight interface to the generated io's connected parameter's id.
        /// </summary>
        string connected_parameter_id
        {
            // Id of the connected parameter.
            get;
        }

        /// <summary>
        /// Get scriptable IO-In-Sight interface to the generated io's connected connector's id.
        /// </summary>
        string connected_connector_id
        {
            // Id of the connected connector.
            get;
        }

        /// <summary>
        /// Get scriptable IO-In-Sight interface to the generated io's connected element's path.
        /// </summary>
        string connected_element_path
        {
            // Path of the connected element.
            get;
        }

        /// <summary>
        /// Get scriptable IO-In-Sight interface of the IOs's demanded description.
        /// </summary>
        string demanded_description
        {
            // Description the IO asks for.
            get;
        }

        /// <summary>
        /// Get scriptable IO-In-Sight interface of the IOs's demanded properties.
        /// </summary>
        IList<string> demanded_properties
        {
            // Properties the IO asks for.
            get;
        }
    }
}
