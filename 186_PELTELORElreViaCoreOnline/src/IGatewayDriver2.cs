using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Device;

namespace PELTELOR.ElreVia.Core.Online
{
	/// <summary>Enhances <see cref="IGatewayDriver"/> by a driver specific connection timeout.</summary>
	[ReleasedInterface]
	public interface IGatewayDriver2 : IGatewayDriver
	{
		/// <summary> > 0: for connection of devices which need more/less time to connect than the default (200000ms) for connecting (including: relaxation time after 
		/// establishing connection and allocating resources)
		/// == 0: default (200000ms)</summary>		
		int ConnectionTimeoutSeconds	{ get;}
	}
}
