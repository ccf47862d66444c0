using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.ScriptEngine.BasicFunctionality
{
    /// <summary>
    /// Scriptable interface of the alarm generator data of a single alarm.
    /// </summary>
    [ReleasedInterface]
    public interface IScriptModuleSetAlarm : IEquatable<IScriptModuleSetAlarm>
    {
        /// <summary>
        /// Id of the alarm.
        /// </summary>
        string alarm_id
        {
            // Referred to by the higher_prio_alarm_id of other alarms.
            get;
        }

        /// <summary>
        /// Module call flags of the alarm.
        /// </summary>
        string module_call_flags
        {
            // Module call flags.
            get;
        }

        /// <summary>
        /// Message of the alarm.
        /// </summary>
        string message
        {
            // Message text.
            get;
        }

        /// <summary>
        /// Class of the alarm.
        /// </summary>
        string alarm_class
        {
            // Class of the alarm.
            get;
        }

        /// <summary>
        /// First latch variable.
        /// </summary>
        string latch_var_1
        {
            // First latch variable.
            get;
        }

        /// <summary>
        /// Second latch variable.
        /// </summary>
        string latch_var_2
        {
            // Second latch variable.
            get;
        }

        /// <summary>
        /// Deactivation of the alarm.
        /// </summary>
        string deactivation
        {
            // Deactivation expression.
            get;
        }

        /// <summary>
        /// Pending time of the alarm.
        /// </summary>
        string pending_time
        {
            // Pending time.
            get;
        }

        /// <summary>
        /// Id of the alarm with higher priority.
        /// </summary>
        string higher_prio_alarm_id
        {
            // Alarm that takes precedence over this one.
            get;
        }

        /// <summary>
        /// Expression of the alarm.
        /// </summary>
        string expression
        {
            // Expression the alarm watches.
            get;
        }

        /// <summary>
        /// Comparer of the alarm.
        /// </summary>
        string comparer
        {
            // Comparison operator.
            get;
        }

        /// <summary>
        /// First limit expression.
        /// </summary>
        string limit_expression_1
        {
            // First limit, used with include_limit_1.
            get;
        }

        /// <summary>
        /// Second limit expression.
        /// </summary>
        string limit_expression_2
        {
            // Second limit, used with include_limit_2.
            get;
        }

        /// <summary>
        /// Is the first limit included?
        /// </summary>
        bool include_limit_1
        {
            // True when the first limit counts as part of the range.
            get;
        }

        /// <summary>
        /// Is the second limit included?
        /// </summary>
        bool include_limit_2
        {
            // True when the second limit counts as part of the range.
            get;
        }

        /// <summary>
        /// Is the alarm raised inside the range?
        /// </summary>
        bool inside_range
        {
            // False raises the alarm outside the range instead.
            get;
        }

        /// <summary>
        /// Hysteresis of the alarm.
        /// </summary>
        double hysteresis
        {
            // Hysteresis, in the unit of the watched expression.
            get;
        }
    }
}
