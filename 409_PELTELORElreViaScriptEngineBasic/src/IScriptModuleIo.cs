using System;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.ScriptEngine.BasicFunctionality
{
    /// <summary>
    /// Scriptable wrapper interface of an application module's IO definition.
    /// </summary>
    [ReleasedInterface]
    public interface IScriptModuleIo : IEquatable<IScriptModuleIo>
    {
        /// <summary>
        /// Name of the IO.
        /// </summary>
        string name
        {
            // Name of the IO.
            get;
        }

        /// <summary>
        /// Description of the IO.
        /// </summary>
        string description
        {
            // Description of the IO.
            get;
        }

        /// <summary>
        /// Id of the IO.
        /// </summary>
        string id
        {
            // Id of the IO.
            get;
        }

        /// <summary>
        /// Is the IO an output?
        /// </summary>
        bool is_output
        {
            // True for an output.
            get;
        }

        /// <summary>
        /// Is the IO an input?
        /// </summary>
        bool is_input
        {
            // True for an input.
            get;
        }

        /// <summary>
        /// Returns the mapping of the IO as displayed.
        /// </summary>
        string get_display_mapping();

        /// <summary>
        /// Type of the IO.
        /// </summary>
        string type
        {
            // Type of the IO.
            get;
        }

        /// <summary>
        /// Variable path of the IO.
        /// </summary>
        string var_path
        {
            // Variable path of the IO.
            get;
        }
    }
}
