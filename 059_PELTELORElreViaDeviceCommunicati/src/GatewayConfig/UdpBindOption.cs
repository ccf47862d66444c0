namespace PELTELOR.ElreVia.DeviceCommunicationEditor.GatewayConfig
{
	using System.Diagnostics.CodeAnalysis;

	// UDP binding options
	internal enum UdpBindOption
	{
		/// <summary>
		/// Numeric values must stay as they are, since they index a fixed set of options.
		/// </summary>
		UDP_BIND_ADDRESS    = 0x00, // Bind to the preferred source network address (if configured, check availablilty), if not configured or the address is not available bind to all available sockets
		UDP_BIND_INADDR_ANY = 0x01, // Bind to all sockets, add routings for each preconfigured address to the matching gateway sockets
		UDP_BIND_TWO_SOCKETS= 0x02  // Bind to all sockets, add routings for each preconfigured address to the matching gateway sockets, create two sockets for solo-mode with each pair of newworks masked with the networkmask default gateway setting
	}

	// UDP Package sort options
	internal enum UdpSortOption
	{
		UDP_PACKET_SORT_NONE     = 0x00,
		UDP_PACKET_SORT_INCOMING = 0x01,
		/// <summary>
		/// Outgoing sorting depends on the chosen UdpBindOption to find the outgoing interface.
		/// </summary>
		UDP_PACKET_SORT_OUTGOING = 0x02, // use bind options to get outgoing interface
	}
}
