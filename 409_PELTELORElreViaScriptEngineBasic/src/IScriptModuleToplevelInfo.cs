using PELTELOR.ElreVia.Core.Components;
using System;
using System.Collections.Generic;
namespace PELTELOR.ElreVia.ScriptEngine.BasicFunctionality
{
    /// <summary>
    /// Top-level module data: home, GVL name, standard and custom tasks.
    /// </summary>
    [ReleasedInterface]
    public interface IScriptModuleToplevelInfo : IEquatable<IScriptModuleToplevelInfo>
    {
        string get_home();
        string gvl_name { get; }
        IScriptModuleStdTaskInfo get_standard_task_high();
        IScriptModuleStdTaskInfo get_standard_task_medium();
        IScriptModuleStdTaskInfo get_standard_task_low();
        IList<IScriptModuleCustomTaskInfo> custom_tasks { get; }
        IList<string> pragmas { get; }
    }
}
