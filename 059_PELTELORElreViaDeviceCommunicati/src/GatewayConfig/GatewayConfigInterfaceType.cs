/*
 * Interface kinds a gateway configuration can contain, plus NONE.
 */
using PELTELOR.ElreVia.Core.Online;

namespace PELTELOR.ElreVia.DeviceCommunicationEditor.GatewayConfig
{
	public enum GatewayConfigInterfaceType
	{
		SERIAL_PORT,
		UDP,
		SHARED_MEMORY,
		CAN_CLIENT,
		TCP,
		USB,
		ROUTER,
		ROUTER_INSTANCE,
		NONE
	}
}
