using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ELREVIA.LadderObject.Identification;

namespace PELTELOR.ELREVIA.LadderEditor.Monitoring
{
	/// <summary>
	/// Watch line for constant values
	/// </summary>
	public class LiteralWatchLine: WatchLine
	{
		/// <summary>
		/// Constructor with path and variable reference
		/// </summary>
		/// <param name="path">The path</param>
		/// <param name="varRef">VarRef</param>
		/// <param name="wbParams">The WatchBoxParameter.</param>
		public LiteralWatchLine(ILadderPath path, IVarRef varRef, MonitoringVariableParams wbParams):
			base(path, varRef, wbParams)
		{
		}
	
	}
}
