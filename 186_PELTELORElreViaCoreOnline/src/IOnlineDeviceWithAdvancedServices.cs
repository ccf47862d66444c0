using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.Core.Online
{
	/// <summary>
	/// Provides access to a list of resets.
	/// </summary>
	[ReleasedInterface]
	public interface IOnlineDeviceWithAdvancedServices
	{
		/// <summary>
		/// Retrieves a list of possible factory resets.
		/// </summary>
		IList<IResetOriginConfigurationItem> ReadResetOriginConfiguration();

		/// <summary>
		/// Executes the specified resets.
		/// </summary>
		/// <param name="items">The initial origins.</param>
		void ResetOrigin(IList<IResetOriginConfigurationItem> items);
	}
}
