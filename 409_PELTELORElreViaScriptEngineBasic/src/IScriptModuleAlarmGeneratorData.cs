using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.ScriptEngine.BasicFunctionality
{
    /// <summary>
    /// Scriptable Interface for an invisible module's generator data to generate alarm objects.
    /// </summary>
    [ReleasedInterface]
    public interface IScriptModuleAlarmGeneratorData : IEquatable<IScriptModuleAlarmGeneratorData>
    {
        /// <summary>
        /// Property for the contained <see cref="IScriptModuleSetAlarm"/> generator data.
        /// </summary>
        IList<IScriptModuleSetAlarm> set_alarms
        {
            // One entry per generated alarm.
            get;
        }
    }
}
