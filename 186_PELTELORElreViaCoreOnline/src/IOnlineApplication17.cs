using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.Core.Online
{
	/// <summary>
	/// Adds a conditional breakpoint. The condition is passed as text, whereas IOnlineApplication22
	/// takes it as an IExpression. The other parameters behave as in SetPermanentBreakpoint.
	/// </summary>
	[ReleasedInterface()]
	public interface IOnlineApplication17 : IOnlineApplication16
	{
		/// <summary>
		/// Set conditional breakpoint within the application.
		/// </summary>
		/// <param name="compiledPOU">Compiled POU in which the breakpoint is set</param>
		/// <param name="breakpoint">Requested expression of type <see cref="ExpressionLine"/> as breakpoint</param>
		/// <param name="stInstancePath">Requested instance path</param>
		/// <param name="tasks">Requested tasks. If empty, the application will stop if the breakpoint is reached within any task</param>
		/// <param name="hitCountCondition">Hit count condition </param>
		/// <param name="nHitCount">Requested hit count</param>
		/// <param name="stCondition">The condition for the breakpoint</param>
		void SetConditionalBreakpoint(ICompiledPOU compiledPOU, IBreakpoint breakpoint, string stInstancePath, string[] tasks, HitCountCondition hitCountCondition, int nHitCount, string stCondition);
	}
}
