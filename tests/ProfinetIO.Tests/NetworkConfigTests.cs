using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.ProfinetIO;
using PELTELOR.ElreVia.ProfinetIO.Config;
using PELTELOR.ElreVia.ProfinetIO.Data;
using Xunit;

namespace ProfinetIO.Tests
{
    /// <summary>279: the controller's address range handed out to devices, and the checks and rings of the devices linked to it.</summary>
    public class NetworkConfigTests
    {
        [Fact]
        public void AddressRangeEndingAt255WithEveryAddressInUseHasNoFreeAddress()
        {
            var used = new List<byte[]> { new byte[] { 192, 168, 0, 254 }, new byte[] { 192, 168, 0, 255 } };
            byte[] address;

            Assert.False(IPTool.TryGetUnusedIP(new byte[] { 192, 168, 0, 254 }, new byte[] { 192, 168, 0, 255 }, used, out address));
        }
    }
}
