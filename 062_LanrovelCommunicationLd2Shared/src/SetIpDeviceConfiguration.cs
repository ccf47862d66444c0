/*
 * Holds a target device's MAC address and the IP address, subnet mask and gateway to give it, all
 * as raw bytes, and maps them to and from a dictionary.
 */
using Lanrovel.Communication.Ld2.Shared.Contracts;

namespace Lanrovel.Communication.Ld2.Shared
{
    public class SetIpDeviceConfiguration : ISetIpDeviceConfiguration
    {
        private const string HeaderGateway = "Gateway";
        private const string HeaderIpAddress = "IpAddress";
        private const string HeaderMacAddress = "MacAddress";
        private const string HeaderSubnetMask = "SubnetMask";

        public byte[] KeyMacAddress { get; set; }
        public byte[] ValueGateway { get; set; }
        public byte[] ValueIpAddress { get; set; }
        public byte[] ValueSubnetMask { get; set; }

        public IReadOnlyDictionary<string, object> ToDictionary()
        {
            return new Dictionary<string, object>
            {
                { HeaderMacAddress, KeyMacAddress},
                { HeaderIpAddress, ValueIpAddress },
                { HeaderSubnetMask, ValueSubnetMask },
                { HeaderGateway, ValueGateway },
            };
        }

        public bool TryFillFromDictionary(IReadOnlyDictionary<string, object> dic)
        {
            if (!dic.ContainsKey(HeaderGateway) || !dic.ContainsKey(HeaderIpAddress) || !dic.ContainsKey(HeaderMacAddress) || !dic.ContainsKey(HeaderSubnetMask))
            {
                return false;
            }
            // A failed cast yields an empty array rather than null, so a string or other
            // non-byte[] value fails the length test below instead of throwing.
            ValueGateway = dic[HeaderGateway] as byte[] ?? [];
            ValueIpAddress = dic[HeaderIpAddress] as byte[] ?? [];
            KeyMacAddress = dic[HeaderMacAddress] as byte[] ?? [];
            ValueSubnetMask = dic[HeaderSubnetMask] as byte[] ?? [];
            // Each array needs at least four bytes and longer ones pass; the properties keep
            // whatever was assigned even when this returns false.
            return ValueGateway?.Length >= 4 && ValueIpAddress?.Length >= 4 && KeyMacAddress?.Length >= 4 && ValueSubnetMask?.Length >= 4;
        }
    }
}
