/*
 * Declares a byte-backed enum of block driver flags and an internal uint-backed enum of gateway
 * interface types, both numbered from zero.
 */
namespace Lanrovel.PlcDesigner.Essential.Plugin.Gateway
{
	public enum BlockDriverFlags : byte
	{
		ResolveBlkDrvAddressForPlc = 0,
		ResolveBlkDrvAddressForGateway = 1,
		ResolveBlkDrvAddressDirectly = 2
	}

	internal enum GatewayConfigInterfaceType : uint
	{
		/// <summary>
		/// NONE is 0, so it is the value of any unset field of this type.
		/// </summary>
		NONE = 0U,
		SERIAL_PORT = 1U,
		UDP = 2U,
		SHARED_MEMORY = 3U,
		CAN_CLIENT = 4U,
		CAN_SERVER = 5U,
		DIRECT_CALL = 6U,
		TCP = 7U,
		USB = 8U,
		ROUTER = 9U,
		ROUTER_INSTANCE = 10U,
	}
}
