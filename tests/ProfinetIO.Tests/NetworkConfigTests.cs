/*
 * Builds small controller and device configurations in memory and checks three network jobs:
 * finding a free address in a range, the IRT validator's result for a linked device, and ring
 * detection by the topology builder. The private helpers at the end give each object a fresh GUID
 * and one interface whose ports name their peer by station name and port number. The controller's
 * station name is always plc, so that is the name the device ports point back to.
 */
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
            // RT class 3 with reduction ratio 32; the assertion below only asks for some result
            // for this device at the ReductionRatio position, not for its severity or text.
            device.slaveParams = new SlaveParamters { RTClass = 3, ReductionRatio = 32 };
            controller.slaveDevices = new List<SlaveConfig> { device };

            List<ValidationResult> results = new IRTConfigValidator().Validate(controller);

            Assert.Contains(results, r => r.objectGuid == device.guid && r.position == ValidationPos.ReductionRatio);
        }

        [Fact]
        public void RingIsFoundWhenEachOfItsStationsFirstLeadsToALeafDevice()
        {
            // plc, a and b are linked in a ring through their ports 2 and 3; port 1 of each leads to a device with one port.
            PNIOConfig controller = Controller(Port(1, "x", 1), Port(2, "b", 3), Port(3, "a", 2));
            // x, y and z have one port each and end their branches; the single ring found must
            // list only the three ring stations, not these leaves.
            controller.slaveDevices = new List<SlaveConfig>
            {
                Slave("a", Port(1, "y", 1), Port(2, "plc", 3), Port(3, "b", 2)),
                Slave("b", Port(1, "z", 1), Port(2, "a", 3), Port(3, "plc", 2)),
                Slave("x", Port(1, "plc", 1)), Slave("y", Port(1, "a", 1)), Slave("z", Port(1, "b", 1))
            };

            var topology = new TopologyBuilder();
            topology.Init(controller);

            TopoRing ring = Assert.Single(topology.rings);
            Assert.Equal(3, ring.linkNodes.Count);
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
            // Peer data is set twice, once in the flat PeerStationName and PeerPortNr fields and
            // once as a PeerPortConfig with the same values and a cable delay of 10, so both forms
            // agree.
            return new PortData
            {
                PortNr = nr, PeerStationName = peer, PeerPortNr = peerNr,
                peerPort = new PeerPortConfig { StationName = peer, portNr = peerNr, CableDelay = 10 }
            };
        }
    }
}
