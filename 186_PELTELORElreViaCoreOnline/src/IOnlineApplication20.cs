using System;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.Core.Online
{
	/// <summary>
	/// This interface is an enhancement of the interface <see cref="IOnlineApplication">IOnlineApplication</see>
	/// </summary>
	[ReleasedInterface()]
	public interface IOnlineApplication20 : IOnlineApplication19
	{
		/// <summary>
		/// Raised before variables are written or forced. Handlers can cancel the operation through
		/// the cancel event args.
		/// </summary>
		event EventHandler<OnlineCancelEventArgs2> BeforeWriteVariables;
		event EventHandler<OnlineCancelEventArgs2> BeforeForceVariables;
	}
}
