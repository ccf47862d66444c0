/*
 * Declares painting help for network items: building a comment string within an operand width and
 * line limit, a safe-box check, registering and storing variable references, and access to the
 * monitoring manager.
 */
namespace PELTELOR.ElreVia.SafetyNWLEditor {
	using System;

	using PELTELOR.ElreVia;
	using PELTELOR.ElreVia.Core.LanguageModel;
	using PELTELOR.ElreVia.Core.Online;
	using PELTELOR.ElreVia.Safety;
	using PELTELOR.ElreVia.Safety.NWLObject;

	public interface IAdapterPaint
	{
		String BuildCommentString(String stSource, int iFixedOperandWidth, int iMaxLines);
		Boolean PaintBoxSafe(IBoxTreeBox ibtb);
		/// <summary>
		/// The Int64 id handed back through uiId has the same type as the id that StoreVarRef
		/// takes.
		/// </summary>
		void RegisterVarRef(IAddressInfo addrInfo, out Int64 uiId);
		void StoreVarRef(IOnlineVarRef6 ovr, Int64 uiId);
		void StoreComplexFlowVarRef(IOnlineVarRef ovr);
		ISafetyMonitoringManager MonitoringMgr { get; }
	}
}
