/*
 * Gives numbered positions to TCP/IP flags, counting up from zero.
 */
using System;
using PELTELOR.ElreVia.UtilitiesContrib;
using PELTELOR.WFC.Controls.PropertyView;

namespace PELTELOR.ElreVia.DeviceEditorCIP.EtherNetIP
{
	/// <summary>
	/// Enum Tcpflagpos
	/// </summary>
	internal enum Tcpflagpos
	{
		IPADDRESS_AVAILABLE = 0,
		NETMASK_AVAILABLE,
		GATEWAY_AVAILABLE,
		BOOTP_ENABLE,
		DHCP_ENABLE,
		/// <summary>
		/// The numbering restarts at 10, so FULL_DUPLEX is 11 and MBIT100 is 12, and no member
		/// takes 5 to 9.
		/// </summary>
		AUTO_NEGOTIATION = 10,
		FULL_DUPLEX,
		MBIT100
	}
}
