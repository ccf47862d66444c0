using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.Core.Online
{
	/// <summary>
	/// This interface is an enhancement of the interface <see cref="IOnlineApplication">IOnlineApplication</see>
	/// </summary>
	[ReleasedInterface()]
	public interface IOnlineApplication6 : IOnlineApplication5
	{
		/// <summary>
		/// Called when forcing online variables.
		/// </summary>
		event OnForcingVariablesEventHandler OnForcingVariables;

		/// <summary>
		/// Called when writing online variables.
		/// </summary>
		event OnWritingVariablesEventHandler OnWritingVariables;
		
	}
}
