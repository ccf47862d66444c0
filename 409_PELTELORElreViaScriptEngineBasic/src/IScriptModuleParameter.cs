using System;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.ScriptEngine.BasicFunctionality
{
    /// <summary>
    /// Scriptable wrapper interface of an application module's parameter definition.
    /// </summary>
    [ReleasedInterface]
    public interface IScriptModuleParameter : IEquatable<IScriptModuleParameter>
    {
        /// <summary>
        /// Name of the parameter.
        /// </summary>
        string name
        {
            // Name of the parameter.
            get;
        }

        /// <summary>
        /// Description of the parameter.
        /// </summary>
        string description
        {
            // Description of the parameter.
            get;
        }

        /// <summary>
        /// Id of the parameter.
        /// </summary>
        string id
        {
            // Id of the parameter.
            get;
        }

        /// <summary>
        /// Returns the value of the parameter.
        /// </summary>
        string get_value();

        /// <summary>
        /// Type of the parameter.
        /// </summary>
        string type
        {
            // Type of the parameter.
            get;
        }

        /// <summary>
        /// Variable path of the parameter.
        /// </summary>
        string var_path
        {
            // Variable path of the parameter.
            get;
        }
    }
}
