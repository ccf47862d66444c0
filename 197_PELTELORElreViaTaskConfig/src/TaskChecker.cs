#region Using ...
using System;
using System.Xml.XPath;
using System.Windows.Forms;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.LanguageModel;
#endregion

namespace PELTELOR.ElreVia.TaskConfig
{
	#region ITaskChecker
    /// <summary>
    /// Interface name: ITaskChecker
    /// This interface provides methods for the input checking of task properties.
    /// </summary>
    [ReleasedInterface]
    public interface ITaskChecker
    {
		#region Functions
        /// <summary>
        /// Checks the priority property of a task. It is checked if the priotity is a valid integer, and 
        /// within the bounds of the arguments.
        /// </summary>
        /// <param name="stPriority">The priority string</param>
        /// <param name="nMin">The minimum priority</param>
        /// <param name="nMax">The maximum priority</param>
        /// <returns>
        /// <c>false</c> if the priority is not valid, <c>true</c> otherwise.
        /// </returns>
        bool CheckPriority(string stPriority, int nMin, int nMax);

        /// <summary>
        /// Checks the name property of a task. The task name needs to be a valid IEC identifier, and the 
        /// task name is not allowed to exist within the active project yet.
        /// </summary>
        /// <param name="stName">The name string</param>
        /// <returns>
        /// <c>false</c> if the task name is not valid, <c>true</c> otherwise.
        /// </returns>
        bool CheckTaskName(string stName);

        /// <summary>
        /// Checks the name of a called program (the associated POU).
        /// </summary>
        /// <param name="stName">POU name</param>
        /// <returns>
        /// <c>false</c> if the POU name is not valid or does not exist, <c>true</c> otherwise.
        /// </returns>
        bool CheckPOUName(string stName);

        /// <summary>
        /// Checks the watchdog sensitivity property of a task. 
        /// </summary>
        /// <param name="stSensitivity">The sensitivity string</param>
        /// <returns>
        /// <c>false</c> if the sensitivity is not valid or {stSensitivity} is less than 1, <c>true</c> otherwise.
        /// </returns>
        bool CheckSensitivity(string stSensitivity);

        /// <summary>
        /// Checks the external event. 
        /// </summary>
        /// <param name="stEvent">external event string</param>
        /// <returns>
        /// <c>false</c> if the event is not valid or empty.
        /// </returns>
        bool CheckEvent(string stEvent);

        /// <summary>
        /// Checks the interval property of a task. 
        /// </summary>
        /// <param name="stInterval">interval string</param>
        /// <param name="stIntervalUnit">unit of interval (e.g. ms)</param>
        /// <returns>
        /// <c>false</c> if the interval is not valid.
        /// </returns>
        bool CheckInterval(string stInterval, string stIntervalUnit);
		#endregion
    }
	#endregion

	#region ITaskChecker2
    /// <summary>
    /// This interface provides methods for the input checking of task properties.
    /// </summary>
    [ReleasedInterface]
    public interface ITaskChecker2 : ITaskChecker
    {
		#region Functions
        /// <summary>
        /// Checks the interval property of a task. 
        /// </summary>
        /// <param name="stInterval">interval string</param>
        /// <param name="stIntervalUnit">unit of interval (e.g. ms)</param>
        /// <param name="uiMinInterval">minimum for interval</param>
        /// <param name="uiMaxInterval">maximum for interval</param>
        /// <param name="uiModuloInterval">modulo for interval</param>
        /// <returns>
        /// <c>false</c> if the interval is not valid.
        /// </returns>
        bool CheckInterval(string stInterval, string stIntervalUnit, uint uiMinInterval, uint uiMaxInterval, uint uiModuloInterval);
		#endregion
    }
	#endregion

	#region ITaskChecker3
    /// <summary>
    /// This interface provides methods for the input checking of task properties.
    /// </summary>
    [ReleasedInterface]
    public interface ITaskChecker3 : ITaskChecker2
    {
		#region Functions
        /// <summary>
        /// Checks the interval property of a task. 
        /// </summary>
        /// <param name="stInterval">interval string</param>
        /// <param name="stIntervalUnit">unit of interval (e.g. ms)</param>
        /// <param name="uiSystemTickUs">system tick of the target in us</param>
        /// <returns><c>true</c> if the interval is valid, otherwise <c>false</c>.
        /// </returns>
        bool CheckSystemTick(string stInterval, string stIntervalUnit, uint uiSystemTickUs);
        /// <summary>
        /// Returns <c>true</c> if <c>st</c> is a valid duration in us.
        /// </summary>
        /// <param name="st">a string represent an interval</param>
        /// <param name="uiDuration">the references number in us</param>
        /// <returns><c>true</c>, if ok, otherwise <c>false</c>.</returns>
        bool ScanDurationUs(string st, out uint uiDuration);
		#endregion
    }
	#endregion

	#region ITaskChecker4
    /// <summary>
    /// This interface provides methods for validating the settings of a task
    /// </summary>
    [ReleasedInterface]
    public interface ITaskChecker4 : ITaskChecker3
    {
		#region Functions
        /// <summary>
        /// Returns <c>true</c> if the task interval of <c>to</c> can be determined given that
        /// all active tasks have valid and known intervals.
        /// </summary>
        /// <returns><c>true</c> if <c>to</c> has a valid interval itself, or is started only by
        /// events that originate from active tasks that itself have a valid and known interval.
        /// </returns>
        bool HasKnownInterval(ITaskObject to);
        /// <summary>
        /// Evaluates the task interval of the task <c>to</c>
        /// </summary>
        /// <param name="to">The task to evaluate</param>
        /// <param name="tsInterval">The interval</param>
        /// <param name="stError">if the evaluation failed, an according error message.</param>
        /// <remarks>
        /// The evaluation only succeeds, if all referred tasks (i.e. tasks that are started through
        /// an event from said task, and in turn start further tasks) have valid and known intervals.
        /// <br></br>
        /// The evaluation is not guaranteed to be precise. If the intervals are not an integer dividend
        /// of the greatest task, the result is the one of the greatest task.
        /// </remarks>
        /// <returns><c>true</c> if all intervals are known and &gt; 0.</returns>
        bool EvaluateTaskInterval(ITaskObject to, out TimeSpan tsInterval, out string stError);
		#endregion
    }
	#endregion

	#region ITaskChecker5
    /// <summary>
    /// Interface name: ITaskChecker5
    /// This interface provides methods for the input checking of the task interval.
    /// </summary>
    [ReleasedInterface]
    public interface ITaskChecker5 : ITaskChecker4
    {
		#region Functions
        /// <summary>
        /// Checks the interval property of a task. 
        /// </summary>
        /// <param name="stInterval">interval string</param>
        /// <param name="stIntervalUnit">unit of interval (e.g. ms)</param>
        /// <param name="uiMinInterval">minimum for interval</param>
        /// <param name="uiMaxInterval">maximum for interval</param>
        /// <param name="uiModuloInterval">modulo for interval</param>
        /// <param name="ulInterval">out param containing the evaluated cycletime in microseconds</param>
        /// <returns>
        /// <c>false</c> if the interval is not valid.
        /// </returns>
        bool CheckInterval(string stInterval, string stIntervalUnit, uint uiMinInterval, uint uiMaxInterval, uint uiModuloInterval, out UInt64 ulInterval);
		#endregion
	}
	#endregion

	#region ITaskChecker6
    /// <summary>
    /// Interface name: ITaskChecker6
    /// This interface provides methods for the input checking of task name.
    /// </summary>
    [ReleasedInterface]
    public interface ITaskChecker6 : ITaskChecker5
    {
		#region Functions
        /// <summary>
        /// Checks the name property of a task. The task name needs to be a valid IEC identifier, and the 
        /// task name is not allowed to exist within the active project yet.
        /// </summary>
        /// <param name="stName">The task name</param>
		/// <param name="stMessage">If it returns <c>false</c>, stMessage is an error message</param>
        /// <returns>
        /// <c>false</c> if the task name is not valid, <c>true</c> otherwise.
        /// </returns>
        bool CheckTaskName(string stName, out string stMessage);
		#endregion
    }
	#endregion
}
