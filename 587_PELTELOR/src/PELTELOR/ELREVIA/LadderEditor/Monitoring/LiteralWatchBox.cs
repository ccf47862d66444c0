using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.OnlineUI;
using PELTELOR.ELREVIA.LadderObject.Identification;

namespace PELTELOR.ELREVIA.LadderEditor.Monitoring
{
	/// <summary>
	/// Watch control for constant values
	/// </summary>
	public class LiteralWatchBox: WatchBox
	{
		/// <summary>
		/// Default constructor.
		/// </summary>
		public LiteralWatchBox():base()
		{	
		}
	
		/// <summary>
		/// Constructor with modus input
		/// </summary>
		/// <param name="path">The path</param>
		/// <param name="varRef">VarRef</param>
		/// <param name="onlineState">OnlineState</param>
		/// <param name="wbParams">The WatchBoxParameter.</param>
		public LiteralWatchBox(ILadderPath path, IVarRef varRef, OnlineState onlineState, MonitoringVariableParams wbParams):
			base(path, varRef, onlineState, wbParams)
		{
		}
	
	}
}
