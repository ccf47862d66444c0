/*
 * Tells whether an address or host name refers to this machine. A string that parses as an IP
 * address is checked directly. A string without dots and shorter than 256 characters is resolved
 * through DNS, and any result that is local or loopback counts. Every other string, and any
 * exception, yields false.
 */
using System.Net;

namespace PELTELOR.ElreVia.DeviceCommunicationEditor.GatewayConfig
{
    public class LocalIPCheck
    {
        IPAddress[] _localIPs;

        public bool CheckLocalIP(string stIpAddress)
        {
            try
            {
                if (!string.IsNullOrEmpty(stIpAddress))
                {
                    IPAddress address;
                    if (IPAddress.TryParse(stIpAddress, out address))
                    {
                        return (CheckLocalIP(address) || IPAddress.IsLoopback(address));
                    }
                    if ((stIpAddress.Contains(".") == false) && (stIpAddress.Length < 256))
                    {
                        foreach (var nextResult in Dns.GetHostAddresses(stIpAddress))
                        {
                            if (CheckLocalIP(nextResult) || IPAddress.IsLoopback(nextResult))
                            {
                                return true;
                            }
                        }
                    }
                }
            }
            catch
            {
            }

            return false;
        }

        public bool CheckLocalIP(IPAddress ipAddress)
        {
            // The local addresses are looked up on first use and cached for the life of the
            // instance, so later address changes are not seen.
            if (_localIPs == null)
            {
                string hostname = Dns.GetHostName();
                _localIPs = Dns.GetHostAddresses(hostname);
            }

            return (System.Array.Exists(_localIPs, nextLocalIP => nextLocalIP.Equals(ipAddress)));
        }
    }
}
