using System;
using System.Net;

namespace Lanrovel.PlcDesigner.Essential.Plugin.Gateway
{
	/// <summary>
	/// The host's own addresses are fetched once, on first use, and then cached for the lifetime of
	/// the instance.
	/// </summary>
	class LocalIPCheck
	{
		private IPAddress[] _localIPs;

		/// <summary>
		/// Tests if a given IP address is a local address.
		/// </summary>
		/// <param name="stIpAddress">IP address to be tested</param>
		/// <returns>true if given address is a local address</returns>
		public bool CheckLocalIP(string stIpAddress)
		{
			try
			{
				// A literal address is checked directly. A string without dots and under 256
				// characters is resolved as a host name. Anything else, or a failed lookup, gives
				// false.
				if (!String.IsNullOrEmpty(stIpAddress))
				{
					IPAddress targetAddress;
					if (IPAddress.TryParse(stIpAddress, out targetAddress))
						return CheckLocalIP(targetAddress) || IPAddress.IsLoopback(targetAddress);
					else if (!stIpAddress.Contains(".") && stIpAddress.Length < 256)
					{
						//StIpAddress maybe is a name
						IPAddress[] resolvedIPs = Dns.GetHostAddresses(stIpAddress);
						foreach (IPAddress ipAddress in resolvedIPs)
						{
							if (CheckLocalIP(ipAddress) || IPAddress.IsLoopback(ipAddress))
								return true;
						}
					}
				}
			}
			catch{}
			return false;
		}

		/// <summary>
		/// Tests if an IP address is local.
		/// </summary>
		/// <param name="ipAddress">IP address to be tested</param>
		/// <returns>true if given IP address is a local address</returns>
		public bool CheckLocalIP(IPAddress ipAddress)
		{
			// The cache is filled once and never refreshed, so address changes after the first
			// call are not seen.
			if( _localIPs == null )
			{
				string strHostName = Dns.GetHostName();
				_localIPs = Dns.GetHostAddresses(strHostName);
			}
			return Array.Exists(_localIPs, nextLocalIP => nextLocalIP.Equals(ipAddress));
		}
	}
}
