/*
 * Carries the addressing details found for one device and maps them to and from a dictionary under
 * five fixed keys. The factory tries this type first, so any dictionary with all five keys and
 * matching value types is read as a scan result.
 */
using Lanrovel.Communication.Ld2.Shared.Contracts;

namespace Lanrovel.Communication.Ld2.Shared
{
    public class EthernetScanResult : IEthernetScanResult
    {
        private const string KeyDefaultGateway = "DefaultGateway";
        private const string KeyDeviceName = "DeviceName";
        private const string KeyIpAddress = "IpAddress";
        private const string KeyMacAddress = "MacAddress";
        private const string KeySubnetMask = "SubnetMask";

        public string DefaultGateway { get; set; }
        public string DeviceName { get; set; }
        public string IpAddress { get; set; }
        /// <summary>
        /// The MAC address is kept as raw bytes while the other addresses are strings, so the
        /// dictionary must hold a byte[] under that key.
        /// </summary>
        public byte[] MacAddress { get; set; }
        public string SubnetMask { get; set; }

        public IReadOnlyDictionary<string, object> ToDictionary()
        {
            return new Dictionary<string, object>
        {
            { KeyMacAddress, MacAddress },
            { KeyIpAddress, IpAddress },
            { KeySubnetMask, SubnetMask },
            { KeyDefaultGateway, DefaultGateway },
            { KeyDeviceName, DeviceName },
        };
        }

        public bool TryFillFromDictionary(IReadOnlyDictionary<string, object> dic)
        {
            if (!dic.ContainsKey(KeyDefaultGateway) || !dic.ContainsKey(KeyDeviceName) || !dic.ContainsKey(KeyIpAddress) || !dic.ContainsKey(KeyMacAddress) || !dic.ContainsKey(KeySubnetMask))
            {
                return false;
            }

            // Values are assigned before they are checked, so a false return can still leave some
            // properties set; a value of the wrong type becomes null through the as cast.
            DefaultGateway = dic[KeyDefaultGateway] as string;
            DeviceName = dic[KeyDeviceName] as string;
            IpAddress = dic[KeyIpAddress] as string;
            MacAddress = dic[KeyMacAddress] as byte[];
            SubnetMask = dic[KeySubnetMask] as string;
            return
                DefaultGateway is not null &&
                DeviceName is not null &&
                IpAddress is not null &&
                MacAddress is not null &&
                SubnetMask is not null;
        }
    }
}
