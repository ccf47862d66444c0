using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Online.GwClient;

namespace PELTELOR.ElreVia.Core.Online
{
	/// <summary>
	/// Implementors of this interface can override the timeout that is to be used when actually establishing a gateway connection
	/// between the Programming System and the OnlineDriver (not EnumDevices, though).
	/// </summary>
	[ReleasedInterface]
	public interface IGatewayConnectionCustomizer
	{
		/// <summary>
		/// Return true to override the connection timeout and put the new value, in seconds, into
		/// nTimeoutSeconds. On false the out value is ignored and the normal timeout applies.
		/// </summary>
		bool OverrideConnectionTimeout(IGatewayConnection connection, out int nTimeoutSeconds);
	}
}
