/*
 * Checks how SettingsFactory.TryCreate turns a string-keyed map into an ISettings. A scan result's
 * own ToDictionary comes back as an EthernetScanResult, and an int timeout yields an
 * EthernetNrtConfiguration. A map that fits neither still succeeds as an UnknownBag. It also
 * checks that SetIpDeviceConfiguration takes only four-byte addresses.
 */
using Lanrovel.Communication.Ld2.Shared;
using Lanrovel.Communication.Ld2.Shared.Contracts;
using Xunit;

namespace Ld2.Tests
{
    public class SharedSettingsTests
    {
        [Fact]
        public void FactoryPicksTheFirstTypeThatTheMapFits()
        {
            var factory = new SettingsFactory();
            // MacAddress is six zero bytes; only IpAddress is read back, so the other values only
            // need to fill the map.
            var scan = new EthernetScanResult { DefaultGateway = "10.0.0.1", DeviceName = "E94", IpAddress = "10.0.0.5", MacAddress = new byte[6], SubnetMask = "255.0.0.0" };

            // The map from ToDictionary must be accepted again, and the factory's result must be
            // the scan type with the same IP address.
            Assert.True(factory.TryCreate(scan.ToDictionary(), out ISettings fromScan));
            Assert.Equal("10.0.0.5", Assert.IsType<EthernetScanResult>(fromScan).IpAddress);

            Assert.True(factory.TryCreate(new Dictionary<string, object> { { "EsdcpConfigureTimeout", 3000 } }, out ISettings nrt));
            Assert.Equal(3000, Assert.IsType<EthernetNrtConfiguration>(nrt).EsdcpConfigureTimeout);

            // A long instead of an int is no NRT configuration; the catch-all keeps it.
            Assert.True(factory.TryCreate(new Dictionary<string, object> { { "EsdcpConfigureTimeout", 3000L } }, out ISettings other));
            Assert.IsType<UnknownBag>(other);
        }

        [Fact]
        public void SetIpConfigurationNeedsFourBytesPerAddress()
        {
            // Each address is a byte array; the two-byte Gateway makes the direct fill fail, and
            // after it is given four bytes the factory builds a SetIpDeviceConfiguration from the
            // same map.
            var map = new Dictionary<string, object>
            {
                { "MacAddress", new byte[] { 1, 2, 3, 4, 5, 6 } },
                { "IpAddress", new byte[] { 192, 168, 0, 2 } },
                { "SubnetMask", new byte[] { 255, 255, 255, 0 } },
                { "Gateway", new byte[] { 192, 168 } },
            };
            Assert.False(new SetIpDeviceConfiguration().TryFillFromDictionary(map));
            map["Gateway"] = new byte[] { 192, 168, 0, 1 };
            // The factory is asked rather than the type itself, so the assertion also fixes which
            // type the factory chooses for this map.
            Assert.True(new SettingsFactory().TryCreate(map, out ISettings settings));
            Assert.IsType<SetIpDeviceConfiguration>(settings);
        }
    }
}
