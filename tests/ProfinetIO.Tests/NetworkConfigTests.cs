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

        [Fact]
        public void IrtCheckReportsTheReductionRatioOfTheDeviceLinkedToTheController()
        {
            PNIOConfig controller = Controller(Port(1, "dev", 1));
            SlaveConfig device = Slave("dev", Port(1, "plc", 1));
            device.slaveParams = new SlaveParamters { RTClass = 3, ReductionRatio = 32 };
            controller.slaveDevices = new List<SlaveConfig> { device };

            List<ValidationResult> results = new IRTConfigValidator().Validate(controller);

            Assert.Contains(results, r => r.objectGuid == device.guid && r.position == ValidationPos.ReductionRatio);
        }

        private static PNIOConfig Controller(params PortData[] ports)
        {
            var controller = new PNIOConfig { guid = Guid.NewGuid(), masterConfig = new MasterConfig { StationName = "plc" } };
            controller.pdevs.Add(Interface(ports));
            return controller;
        }

        private static SlaveConfig Slave(string name, params PortData[] ports)
        {
            var slave = new SlaveConfig { guid = Guid.NewGuid(), slaveCom = new SlaveIdentification { StationName = name } };
            slave.pdevs.Add(Interface(ports));
            return slave;
        }

        private static PDevConfig Interface(PortData[] ports)
        {
            var pdev = new PDevConfig();
            pdev.ports.AddRange(ports);
            return pdev;
        }

        private static PortData Port(ushort nr, string peer, ushort peerNr)
        {
            return new PortData
            {
                PortNr = nr, PeerStationName = peer, PeerPortNr = peerNr,
                peerPort = new PeerPortConfig { StationName = peer, portNr = peerNr, CableDelay = 10 }
            };
        }
    }
}
