/*
 * Parses strings of the form "DNS:host[:port]" into a host name and port, then turns the host into
 * an IP address, either by reading it as a literal address or by a DNS lookup. It also maps
 * numeric service error codes to message text. The private parser is shared by the validity check
 * and the resolver, so both accept the same input.
 */
using System;
using System.Net;
using System.Net.Sockets;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Online;

namespace PELTELOR.ElreVia.OnlineManager
{
    [TypeGuid("{61C84930-C3B3-4330-95D0-D95DE686AAE9}")]
    [SystemInterface("PELTELOR.ElreVia.Core.Online.IOnlineUtility")]
    internal class OnlineUtilitySystemInstance : IOnlineUtility2
    {
        private Tuple<string, ushort, string> GetHostnameAndPortFromDNS(string dns)
        {
            // Default port, kept when the string has no ":port" suffix.
            ushort port = 11740;
            if (string.IsNullOrEmpty(dns))
            {
                return null;
            }

            // Upper-casing makes the prefix check case-insensitive but also upper-cases the
            // returned host, e.g. " dns:myhost:80 " yields "MYHOST" and 80.
            dns = dns.Trim().ToUpperInvariant();
            if (!dns.StartsWith("DNS:"))
            {
                return null;
            }

            dns = dns.Remove(0, 4);
            var hostname = dns;
            if (dns.Contains(":"))
            {
                var index = dns.IndexOf(":", StringComparison.Ordinal);
	            var portString = dns.Substring(index + 1);
                hostname = dns.Substring(0, index);
                // A second colon (as in "DNS:::1") or a port outside 0–65535 rejects the whole
                // string.
                if (portString.Contains(":") || !ushort.TryParse(portString, out port))
                {
                    return null;
                }
            }

            // The third item is the text after the prefix, with any port still attached.
            return new Tuple<string, ushort, string>(hostname, port, dns);
        }

        public bool IsValidDns(string dns)
        {
            var tuple = GetHostnameAndPortFromDNS(dns);
            // "DNS:" and "DNS::80" parse, but their host is empty, so they count as invalid here.
            return !(tuple == null || string.IsNullOrEmpty(tuple.Item1));
        }

        public bool TryGetIpFromDns(string dns, out IPAddress ip, out ushort port)
        {
            ip = null;
            port = 0;

            var tuple = GetHostnameAndPortFromDNS(dns);
            if (tuple == null)
            {
                return false;
            }

            port = tuple.Item2;
            try
            {
                // check, if the hostname is a valid ip-address
                if (IPAddress.TryParse(tuple.Item1, out ip))
                {
                    return true;
                }

                // try resolving the hostname into an ip address
                var entry = Dns.GetHostEntry(tuple.Item1);
                if (entry.AddressList != null && entry.AddressList.Length > 0)
                {
                    // just resolve to an ip if there is exactly one
                    if (entry.AddressList.Length == 1)
                    {
                        ip = entry.AddressList[0];
                    }
                    else
                    {
                        // find the first valid IPv4 ip
                        foreach (var add in entry.AddressList)
                        {
                            if (add.AddressFamily == AddressFamily.InterNetwork)
                            {
                                ip = add;
                                break;
                            }
                        }
                    }
                }
            }
            catch (Exception exception)
            {
                ip = null;
                APEnvironment.MessageService.Error(exception.Message, "Error_GetIpFromHostName");
            }
            // Also returns true when the lookup throws or when several addresses contain no IPv4
            // one, so callers must check ip for null.
            return true;
        }

        public bool TryGetServiceErrorString(ushort errorCode, out string errorText)
        {
            // Only codes that match a defined ERROR member get text; any other code yields an
            // empty string and false.
            if (Enum.IsDefined(typeof(ERROR), (int) errorCode))
            {
                errorText = OnlineUtility.GetResultExceptionString((ERROR) errorCode);
                return true;
            }
            errorText = string.Empty;
            return false;
        }
    }
}
