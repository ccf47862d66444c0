using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.Core.Online
{
	/// <summary>
	/// Adds execution points: when bExecutionpoint is true, the location runs stCodeToExecute and
	/// logs stLogMessageFormat instead of halting. Such points are removed with
	/// ClearExecutionpoint, and ClaimExecutionpoints ties the ones that remain to a code CRC so
	/// they survive as long as that code is unchanged. ExecutionpointsRemainActive controls whether
	/// they stay in place through a change made while stopped at a breakpoint.
	/// </summary>
	[ReleasedInterface()]
	public interface IOnlineApplication18 : IOnlineApplication17
	{
		/// <summary>
		/// Set conditional breakpoint within the application.
		/// </summary>
		/// <param name="compiledPOU">Compiled POU in which the breakpoint is set</param>
		/// <param name="breakpoint">Requested expression of type <see cref="ExpressionLine"/> as breakpoint</param>
		/// <param name="stInstancePath">Requested instance path</param>
		/// <param name="tasks">Requested tasks. If empty, the application will stop if the breakpoint is reached within any task</param>
		/// <param name="hitCountCondition">Hit count condition</param>
		/// <param name="nHitCount">Requested hit count</param>
		/// <param name="bExecutionpoint">set execution point instead of breakpoint ?</param>
		/// <param name="stCondition">condition for breakpoint</param>
		/// <param name="stCodeToExecute">custom code to execute at break point</param>
		/// <param name="stLogMessageFormat">logging message</param>
		void SetConditionalBreakpoint(ICompiledPOU compiledPOU, IBreakpoint breakpoint, string stInstancePath, string[] tasks, HitCountCondition hitCountCondition, int nHitCount, bool bExecutionpoint, string stCondition, string stCodeToExecute, string stLogMessageFormat);

		/// <summary>
		/// clear execution point in the application. 
		/// </summary>
		/// <param name="compiledPOU">Compiled POU in which the breakpoint is set</param>
		/// <param name="breakpoint">Requested expression of type <see cref="ExpressionLine"/> as breakpoint</param>
		void ClearExecutionpoint(ICompiledPOU compiledPOU, IBreakpoint breakpoint);

		/// <summary>
		/// Reset the remove breakpoints flag in the instance. 
		/// </summary>
		/// <param name="crc">The code CRC</param>
		bool ClaimExecutionpoints(uint crc);

        /// <summary>
        /// Set FALSE if DownloadChanges and ChangeNow on BreakPoint have nearly the same effect.
        /// Set TRUE for classic behaviouror for OnLineChange before CR 34125 is fixed.
        /// Get returns the last value set.
        /// </summary>
        bool ExecutionpointsRemainActive { get; set; }
	}
}
