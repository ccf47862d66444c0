/*
 * Tests the connection manager resolved through SystemManager while the ConnectionSystem fixture
 * is in place. It covers connecting and disconnecting a device over a simulated channel, skipping
 * connections that already exist, and showing connection ids and channel names. It also covers
 * storing and loading connections in a file and setting and clearing application switches. All
 * tests share one manager, so each test that connects a device disconnects it again, and the
 * handler is detached in finally.
 */
using System;
using System.IO;
using System.Linq;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using DorsaVo;
using Lanrovel.Engineering;
using Lanrovel.Engineering.ApplicationController.Contracts.Services;
using Lanrovel.Engineering.Communication.Contracts.Model;
using Lanrovel.Engineering.ConnectionManager.Contracts.Model;
using Lanrovel.Engineering.ConnectionManager.Contracts.Services;
using Lanrovel.Engineering.ProjectManager.Contracts.Services;
using Lanrovel.Implementations.ConnectionManager;
using Lanrovel.Model.Device;
using Xunit;

namespace Connection.Tests
{
    /// <summary>
    /// IClassFixture makes xUnit create a single ConnectionSystem for this class, so every test
    /// here runs against the system it sets up.
    /// </summary>
    public class ConnectionManagerTests : IClassFixture<ConnectionSystem>
    {
        private static IConnectionManager Manager => SystemManager.GetService<IConnectionManager>();

        private static IDevice NewDevice()
        {
            // The device model gets an identity child before the object factory turns it into an
            // IDevice.
            var lxdDevice = new LXDDevice(null);
            lxdDevice.CreateChild<LXDIdentity>();
            return SystemManager.GetService<IObjectFactory>().CreateDevice(lxdDevice);
        }

        private static ConnectionInformation Simulated(string connectionId) =>
            new ConnectionInformation(connectionId, "SimulationChannel", "", "");

        [Fact]
        public void ADeviceIsConnectedThroughASimulatedConnectionAndDisconnected()
        {
            // Checks that the resolved service is the concrete ConnectionManagerComponent, so the
            // remaining assertions test that implementation.
            Assert.IsType<ConnectionManagerComponent>(Manager);
            // CreateConnection hands back a connection that is already open.
            var connection = Manager.CreateConnection(Simulated("1"));
            Assert.True(connection.IsOpen);
            var device = NewDevice();
            var changes = 0;
            EventHandler<DeviceEventArgs> changed = (sender, e) => { Assert.Same(device, e.Device); changes++; };
            Manager.ConnectionStateChanged += changed;
            try
            {
                Manager.Connect(device, connection);
                Assert.Equal(ConnectionState.Connected, Manager.GetConnectionState(device));
                Assert.Same(connection, Manager.GetConnection(device));
                // Connecting a device that is already connected throws rather than replacing its
                // connection.
                Assert.Throws<InvalidOperationException>(() => Manager.Connect(device, connection));

                // Disconnecting also closes the connection. Connect and disconnect each raised one
                // state change for this device, which is why the count below is 2.
                Manager.Disconnect(device);
                Assert.Equal(ConnectionState.Disconnected, Manager.GetConnectionState(device));
                Assert.Null(Manager.GetConnection(device));
                Assert.False(connection.IsOpen);
                Assert.Equal(2, changes);
                Assert.Throws<InvalidOperationException>(() => Manager.Disconnect(device));
            }
            finally
            {
                // Detaching in finally stops this handler, which asserts on this test's device,
                // from firing during later tests.
                Manager.ConnectionStateChanged -= changed;
            }
        }

        [Fact]
        public void AConnectionThatADeviceUsesIsNotCreatedAgain()
        {
            var projectManager = SystemManager.GetService<IProjectManager>();
            projectManager.CurrentProject = SystemManager.GetService<IObjectFactory>().CreateProject("Project");
            var device = NewDevice();
            // The device goes into the fixture's shared device list, and GetConnectableElements
            // then finds it for its connection. The finally block takes it out of the list again.
            ConnectionSystem.Devices.Add(device);
            try
            {
                var connection = Manager.CreateConnection(Simulated("2"));
                Manager.Connect(device, connection);
                Assert.Same(device, Manager.GetConnectableElements(connection).Single());

                // Of the three infos, id "2" already has a connection in use and "NoSuchChannel"
                // is an unknown channel, so only id "3" is created.
                var created = Manager.CreateConnections(new[] { Simulated("2"), Simulated("3"), new ConnectionInformation("4", "NoSuchChannel") });

                Assert.Equal("3", created.Single().Id);
                Manager.Disconnect(device);
            }
            finally
            {
                ConnectionSystem.Devices.Remove(device);
            }
        }

        [Theory]
        [InlineData("EPL:/192_168_5_7/30003/", "192.168.5.7 - ECAT - 3")]
        [InlineData("can:/2/dev7/", "007 Adapter 2")]
        [InlineData("can:/dev12/", "012")]
        [InlineData("IPC:10_0_0_5.DM.", "10.0.0.5")]
        [InlineData("IPC:10_0_0_5.DM.2", "10.0.0.5")]
        [InlineData("IPC:10_0_0_5.ECAT.ecat1.dev3.", "10.0.0.5/ECAT1/3")]
        [InlineData("IPC:10_0_0_5.CAN.can2.dev4.", "10.0.0.5/CAN2/4")]
        [InlineData("DDCMP:/HW-12:/", "12")]
        [InlineData("DDCMP:/COM1", "-")]
        [InlineData("ADS:/5.1.2.3.1.1", "5.1.2.3.1.1")]
        [InlineData("OPC:/other", "OPC:/other")]
        [InlineData("", "Undefined")]
        public void ConnectionIdsAreShownAsAddressPaths(string connectionId, string addressPath)
        {
            Assert.Equal(addressPath, Manager.GetDisplayAddressPath(new ConnectionInformation(connectionId, "SimulationChannel")));
        }

        [Fact]
        public void ChannelNamesAreShownWithoutTheCompanyPrefix()
        {
            Assert.Equal("Simulation", Manager.GetChannelDisplayText(Simulated("1")));
            // The proxy answers only the Name getter, so the text shown comes from the name
            // "Lanrovel USB" with the company prefix dropped.
            Assert.Equal("USB", Manager.GetChannelDisplayText((IChannel)new NamedChannel("Lanrovel USB").GetTransparentProxy()));
            Assert.Equal("Undefined", Manager.GetChannelDisplayText(new ConnectionInformation("1", "")));
        }

        [Fact]
        public void StoredConnectionsAreLoadedFromTheirFile()
        {
            // A unique temporary folder for this run; finally deletes it together with its
            // contents.
            var folder = Path.Combine(Path.GetTempPath(), "Connection.Tests." + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            var device = NewDevice();
            try
            {
                Manager.Connect(device, Manager.CreateConnection(Simulated("5")));
                var file = new FileInfo(Path.Combine(folder, "connections.xml"));
                // Two devices are stored, but only the first has a connection, so loading the file
                // yields a single entry.
                Manager.StoreConnections(new[] { device, NewDevice() }, file);
                // Disconnecting before loading shows that the entry is read back from the file.
                Manager.Disconnect(device);

                var loaded = Manager.LoadConnections(file);
                var information = loaded.ResultObject.Single();
                Assert.Equal("5", information.ConnectionId);
                Assert.Equal("SimulationChannel", information.ChannelId);

                // A well-formed file with the wrong content gives the invalid-format message,
                // while a missing file gives a different one.
                File.WriteAllText(file.FullName, "<Devices/>");
                Assert.Equal("The connections file has an invalid format.", Manager.LoadConnections(file).ErrorObject);
                Assert.Equal("The connections file was not found.", Manager.LoadConnections(new FileInfo(Path.Combine(folder, "none.xml"))).ErrorObject);
            }
            finally
            {
                Directory.Delete(folder, true);
            }
        }

        [Fact]
        public void TheApplicationControllerHoldsTheSwitchesThatAreSetAndCleared()
        {
            var controller = SystemManager.GetService<IApplicationController>();
            // The overload without a file argument yields an empty result in this setup.
            Assert.Empty(Manager.LoadConnections());

            controller.Switches |= ApplicationSwitches.ViewOnlyMode | ApplicationSwitches.FixOnlineDeviceList;
            // ViewOnly counts as set once ViewOnlyMode is set. A mask that adds OfflineMode does
            // not, so IsSwitchSet needs every bit of its mask to be set.
            Assert.True(controller.IsSwitchSet(ApplicationSwitches.ViewOnly));
            Assert.True(controller.IsFixOnlineDevicesActive);
            Assert.False(controller.IsSwitchSet(ApplicationSwitches.ViewOnlyMode | ApplicationSwitches.OfflineMode));

            // Clearing both flags with a complement mask also turns off IsFixOnlineDevicesActive,
            // which follows the FixOnlineDeviceList switch.
            controller.Switches &= ~(ApplicationSwitches.ViewOnlyMode | ApplicationSwitches.FixOnlineDeviceList);
            Assert.False(controller.IsSwitchSet(ApplicationSwitches.ViewOnlyMode));
            Assert.False(controller.IsFixOnlineDevicesActive);
        }

        /// <summary>
        /// A RealProxy stands in for IChannel without implementing it, because its transparent
        /// proxy routes every member call through Invoke.
        /// </summary>
        private class NamedChannel : RealProxy
        {
            private readonly string name;

            public NamedChannel(string name) : base(typeof(IChannel))
            {
                this.name = name;
            }

            public override IMessage Invoke(IMessage msg)
            {
                var call = (IMethodCallMessage)msg;
                // Only the Name getter gets an answer. Any other member returns a
                // NotSupportedException to the caller, naming that member.
                return call.MethodName == "get_Name"
                    ? new ReturnMessage(name, null, 0, null, call)
                    : new ReturnMessage(new NotSupportedException(call.MethodName), call);
            }
        }
    }
}
