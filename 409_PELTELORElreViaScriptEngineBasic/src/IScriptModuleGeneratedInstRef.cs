using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.ScriptEngine.BasicFunctionality
{
    /// <summary>
    /// Scriptable IO-In-Sight interface of the application composer's device generator data generation instance reference item.
    /// </summary>
    [ReleasedInterface]
    public interface IScriptModuleGeneratedInstRef : IEquatable<IScriptModuleGeneratedInstRef>
    {
        /// <summary>
        /// Get scriptable IO-In-Sight interface to the generated device instance reference's ID.
        /// </summary>
        string inst_ref_id
        {
            // Id of the instance reference.
            get;
        }

        /// <summary>
        /// Get scriptable IO-In-Sight interface to the generated device instance reference's parent ID.
        /// </summary>
        string parent_id
        {
            // Id of the parent.
            get;
        }

        /// <summary>
        /// Get scriptable IO-In-Sight interface to the generated device instance reference's demanded description.
        /// </summary>
        string demanded_description
        {
            // Description the reference asks for.
            get;
        }

        /// <summary>
        /// Get scriptable IO-In-Sight interface to the generated device instance reference's demanded propertyies.
        /// </summary>
        IList<string> demanded_properties
        {
            // Properties the reference asks for.
            get;
        }
    }
}
