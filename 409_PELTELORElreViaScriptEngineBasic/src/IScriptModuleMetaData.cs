using System;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.ScriptEngine.BasicFunctionality
{
    /// <summary>
    /// Scriptable wrapper interface of an application module's meta data.
    /// </summary>
    [ReleasedInterface]
    public interface IScriptModuleMetaData : IEquatable<IScriptModuleMetaData>
    {
        /// <summary>
        /// Description of the module.
        /// </summary>
        string description
        {
            // Description of the module.
            get;
        }

        /// <summary>
        /// Category of the module.
        /// </summary>
        string category
        {
            // Category of the module.
            get;
        }

        /// <summary>
        /// Prefix for instance names.
        /// </summary>
        string inst_prefix
        {
            // Prefix for names of new instances.
            get;
        }

        /// <summary>
        /// Default instance name.
        /// </summary>
        string default_inst_name
        {
            // Default instance name.
            get;
        }
    }
}
