/*
 * Builds the device adapter from the adapter factory for a mocked device, with the connection,
 * index parameter and parameter read services registered with the system manager. It checks the
 * parameter read, the error raised when a read fails, and how connection states are mapped. The
 * alias keeps the connection manager's state enum apart from the oscilloscope contract's
 * ConnectionState.
 */
using Lanrovel.Engineering;
using Lanrovel.Engineering.ConnectionManager.Contracts.Services;
using Lanrovel.Engineering.Oscilloscope.Contracts;
using Lanrovel.Engineering.Oscilloscope.Contracts.Adapter;
using Lanrovel.Engineering.Oscilloscope.Contracts.Exceptions;
using Lanrovel.Engineering.Oscilloscope.Contracts.Model.Oscillogram;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.Engineering.Parameter.Contracts.Services;
using Lanrovel.Model.Device;
using Lanrovel.Oscilloscope2.Adapters;
using Lanrovel.Oscilloscope2.Implementations.Model.Data;
using Moq;
using Xunit;
using DeviceConnectionState = Lanrovel.Engineering.ConnectionManager.Contracts.Model.ConnectionState;

namespace Oscilloscope2.Tests
{
    /// <summary>
    /// The device adapter the adapter factory hands a tool: a parameter of the device read through
    /// the engineering's parameter services, and the device's connection under the tool's names.
    /// </summary>
    public class DeviceAdapterTests
    {
        [Fact]
        public void ToolReadsAParameterOfItsConnectedDeviceAndAFailedReadIsACommunicationError()
        {
            var device = Mock.Of<IDevice>();
            var parameter = Mock.Of<IIndexParameter>();
            var connections = new Mock<IConnectionManager>();
            connections.Setup(c => c.GetConnectionState(device)).Returns(DeviceConnectionState.Connected);
            var indexParameters = new Mock<IIndexParameterManager>();
            indexParameters.Setup(m => m.GetIndexParameter(device, 0x2000, 1)).Returns(parameter);
            // Mock.Of builds the object from a property specification; 1500 is cast to object to
            // match the object-typed property.
            var value = Mock.Of<IParameterValue>(v => v.Value == (object)1500);
            var parameters = new Mock<IParameterManager>();
            parameters.Setup(m => m.Read(parameter)).Returns(Mock.Of<IParameterResult>(r => r.ParameterValue == value));
            // The adapter finds these services through the system manager, so they are registered
            // before CreateDeviceAdapter and the adapter's reads.
            SystemManager.RegisterInstance(connections.Object);
            SystemManager.RegisterInstance(indexParameters.Object);
            SystemManager.RegisterInstance(parameters.Object);
            var tool = new Mock<IToolBase>();
            // Numbers are made as 32-bit integers, and ToInt64 below widens the read value to
            // 1500L.
            tool.Setup(t => t.CreateNumber(It.IsAny<object>())).Returns<object>(v => new Int32NumberSet().CreateNumber(v));
            // Index 0x2000 with subindex 1 matches the GetIndexParameter setup above.
            var address = new Lanrovel.Oscilloscope2.Implementations.Model.ModelFactory().CreateAddress<IIndexAddress>(0x2000, 1);

            var adapter = new AdapterFactory().CreateDeviceAdapter(tool.Object, device);

            Assert.Equal(ConnectionState.Connected, adapter.ConnectionState);
            Assert.Equal(1500L, adapter.ReadParameterValue(address).ToInt64());

            // This setup replaces the earlier one; a result carrying an error and no value makes
            // the read throw a CommunicationException or a subtype of it.
            parameters.Setup(m => m.Read(parameter)).Returns(Mock.Of<IParameterResult>(r => r.Error == (object)"timeout"));
            Assert.ThrowsAny<CommunicationException>(() => adapter.ReadParameterValue(address));

            connections.Setup(c => c.GetConnectionState(device)).Returns(DeviceConnectionState.Unknown);
            // An unknown connection-manager state is reported to the tool as Disconnecting.
            Assert.Equal(ConnectionState.Disconnecting, adapter.ConnectionState);
        }
    }
}
