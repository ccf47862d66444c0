/*
 * Exposes read-only data about a standard task: its name, its description, and the flags
 * is_update_ios, is_create_if_missing and is_readonly.
 */
using PELTELOR.ElreVia.Core.Components;
using System;
namespace PELTELOR.ElreVia.ScriptEngine.BasicFunctionality
{
    [ReleasedInterface]
    public interface IScriptModuleStdTaskInfo : IEquatable<IScriptModuleStdTaskInfo>
    {
        string name { get; }
        string description { get; }
        bool is_update_ios { get; }
        bool is_create_if_missing { get; }
        bool is_readonly { get; }
    }
}
