using PELTELOR.ElreVia.Core.Components;
using System;
using System.Collections.Generic;
namespace PELTELOR.ElreVia.ScriptEngine.BasicFunctionality
{
    /// <summary>
    /// Describes one slot of a module, which holds either submodules or references, per the is_*
    /// flags.
    /// </summary>
    [ReleasedInterface]
    public interface IScriptModuleSlot : IEquatable<IScriptModuleSlot>
    {
        string role { get; }
        string id { get; }
        bool is_submodule_slot { get; }
        bool is_reference_slot { get; }
        bool is_single { get; }
        bool is_multi { get; }
        /// <summary>
        /// Upper bound on connections; together with min_connections it gives the allowed range for
        /// a slot.
        /// </summary>
        int max_connections { get; }
        int min_connections { get; }
        string default_inst_name { get; }
        string type { get; }
        string var_path { get; }
        /// <summary>
        /// Path of the variable holding the array size for var_path.
        /// </summary>
        string var_array_size_path { get; }
        string inst_prefix { get; }
        IList<string> pragmas { get; }
    }
}
