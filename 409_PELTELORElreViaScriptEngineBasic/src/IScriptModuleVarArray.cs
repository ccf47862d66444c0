using PELTELOR.ElreVia.Core.Components;
using System;
using System.Collections.Generic;
namespace PELTELOR.ElreVia.ScriptEngine.BasicFunctionality
{
    /// <summary>
    /// Describes an array of variables with its size variable and instance name.
    /// </summary>
    [ReleasedInterface]
    public interface IScriptModuleVarArray : IEquatable<IScriptModuleVarArray>
    {
        string id { get; }
        string type { get; }
        string var_path { get; }
        string array_size_var_path { get; }
        string instance_name { get; }
        IList<string> pragmas { get; }
    }
}
