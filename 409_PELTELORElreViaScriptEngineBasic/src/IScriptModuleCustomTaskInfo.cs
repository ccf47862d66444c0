using System;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.ScriptEngine.BasicFunctionality
{
    /// <summary>
    /// Scriptable wrapper interface of an application module's inner definition of custom tasks.
    /// </summary>
    [ReleasedInterface]
    public interface IScriptModuleCustomTaskInfo : IEquatable<IScriptModuleCustomTaskInfo>
    {
        /// <summary>
        /// Name of the method called by the task.
        /// </summary>
        string method_name
        {
            // Name of the method the task calls.
            get;
        }
        /// <summary>
        /// Priority of the task.
        /// </summary>
        int priority
        {
            // Task priority.
            get;
        }
        /// <summary>
        /// Interval of the task.
        /// </summary>
        int interval
        {
            // Task cycle interval.
            get;
        }
        /// <summary>
        /// Is the task shared?
        /// </summary>
        bool is_shared
        {
            // True when the task is shared between instances.
            get;
        }
        /// <summary>
        /// Does the task update the IOs?
        /// </summary>
        bool is_update_ios
        {
            // True when the task updates the IOs.
            get;
        }
    }
}
