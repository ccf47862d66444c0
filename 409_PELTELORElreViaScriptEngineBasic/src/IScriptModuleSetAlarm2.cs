/*
 * Adds to IScriptModuleSetAlarm a read-only dictionary, latch_vars, mapping int keys to string
 * values.
 */
using PELTELOR.ElreVia.Core.Components;
using System;
using System.Collections.Generic;
namespace PELTELOR.ElreVia.ScriptEngine.BasicFunctionality
{
    [ReleasedInterface]
    public interface IScriptModuleSetAlarm2 : IScriptModuleSetAlarm, IEquatable<IScriptModuleSetAlarm>
    {
        IDictionary<int, string> latch_vars { get; }
    }
}
