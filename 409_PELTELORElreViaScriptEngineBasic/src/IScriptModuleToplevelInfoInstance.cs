/*
 * Makes the top-level info writable for the home and the three standard tasks.
 */
using PELTELOR.ElreVia.Core.Components;
using System;
namespace PELTELOR.ElreVia.ScriptEngine.BasicFunctionality
{
    [ReleasedInterface]
    public interface IScriptModuleToplevelInfoInstance : IScriptModuleToplevelInfo, IEquatable<IScriptModuleToplevelInfo>
    {
        void set_home(string stHome);
        /// <summary>
        /// Takes a task name, whereas the matching getter returns an IScriptModuleStdTaskInfo.
        /// </summary>
        void set_standard_task_high(string stTaskName);
        void set_standard_task_medium(string stTaskName);
        void set_standard_task_low(string stTaskName);
    }
}
