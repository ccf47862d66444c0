using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.Core.Online
{
	/// <summary>
	/// Implemented by OnlineApplications supporting explicit force operations.
	/// </summary>
	/// <remarks>
	/// In rare cases, the number of forced VarRefs (IOnlineVarRef[]) and the number of
	/// monitoring expressions inside an application may diverge, as explicitly
	/// forced VarRefs are only added to the monitoring list whenever a CMD_FORCE 
	/// feature is chosen in the monitoring list or from the forcelist. An application
	/// explicitly forcing a variable may lead to the state, that a forced VarRef is not
	/// listed within the monitoring expressions list.
	/// </remarks>
	[ReleasedInterface()]
	public interface IOnlineApplication5 : IOnlineApplication4
	{
		/// <summary>
		/// Returns all forced var refs from the current application
		/// These var refs may be monitoring expressions or not
		/// </summary>
		IOnlineVarRef[] GetForcedVarRefs();
	}
}
