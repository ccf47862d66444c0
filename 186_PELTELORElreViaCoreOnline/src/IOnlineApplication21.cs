using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.Core.Online
{
	/// <summary>
	/// Adds data breakpoints, which trigger on access to a variable or a constant address instead
	/// of on a code location. nLength is in bits and goes up in steps of 8, so a 16-bit variable
	/// uses 16. A data breakpoint is identified by stData and nLength together, so
	/// ClearDataBreakpoint must be called with the same pair that was used to set it.
	/// </summary>
	[ReleasedInterface()]
	public interface IOnlineApplication21 : IOnlineApplication20
	{
		/// <summary>
		/// Set a breakpoint to monitor the access to the variable at the given address.
		/// </summary>
		/// <param name="stData">Variable expression to monitor. It is possible to use constant addresses.</param>
		/// <param name="nLength">Length of variable. (8, 16, 24... bit)</param>
		/// <param name="tasks">Requested tasks. If empty, the application will stop if the variable is accessed from any task</param>
		/// <param name="hitCountCondition">Hit count condition</param>
		/// <param name="nHitCount">Hit count</param>
		/// <param name="bExecutionpoint">set execution point instead of breakpoint ?</param>
		/// <param name="stCondition">condition for breakpoint</param>
		/// <param name="stCodeToExecute">custom code to execute at break point</param>
		/// <param name="stLogMessageFormat">logging message</param>
		void SetDataBreakpoint(string stData, int nLength, string[] tasks, HitCountCondition hitCountCondition, int nHitCount, bool bExecutionpoint, string stCondition, string stCodeToExecute, string stLogMessageFormat);
		/// <summary>
		/// Remove data breakpoint.
		/// </summary>
		/// <param name="stData">Variable expression to monitor.</param>
		/// <param name="nLength">Lengh of variable</param>
		void ClearDataBreakpoint(string stData, int nLength);
	}
}
