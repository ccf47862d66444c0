using System.IO;
using Lanrovel.Engineering;
using Lanrovel.Engineering.ApplicationLogic.Contracts.Services;
using Lanrovel.Engineering.ConnectionManager.Contracts.Services;
using Lanrovel.Engineering.GciManager.Contracts.Services;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.Engineering.Parameter.Contracts.Services;
using Lanrovel.Engineering.SafetyEditor.Contracts.Services;
using Lanrovel.Implementations.SafetyEditorController.Adapters;
using Lanrovel.Model.Device;
using Lanrovel.Safety.Integration.Adapters;
using Moq;
using Xunit;
using EngineeringState = Lanrovel.Engineering.ConnectionManager.Contracts.Model.ConnectionState;

namespace SafetyParameterList.Tests
{
    /// <summary>
    /// 510 as the engineering program loads it: its implementation assembly registers the safety
    /// editor controller factory with the system manager; the controller's communication adapter
    /// gives the safety editor the device's parameters and connection state.
    /// </summary>
    public class SafetyEditorControllerTests
    {
        private static readonly Mock<IConnectionManager> ConnectionManager = new Mock<IConnectionManager>();
        private static readonly Mock<IParameterManager> ParameterManager = new Mock<IParameterManager>();

        static SafetyEditorControllerTests()
        {
            SystemManager.Initialize();
            SystemManager.RegisterInstance(ConnectionManager.Object);
            SystemManager.RegisterInstance(ParameterManager.Object);
            SystemManager.RegisterInstance(Mock.Of<IGciManager>());
            SystemManager.RegisterInstance(Mock.Of<IDeviceLinks>());
            SystemManager.RegisterInstance(Mock.Of<IOfflineFrameFacade>());
            SystemManager.LoadImplementations(Path.GetDirectoryName(typeof(SafetyEditorControllerTests).Assembly.Location), ex => { });
        }

        private static IDevice Device(EngineeringState state)
        {
            var device = Mock.Of<IDevice>();
            ConnectionManager.Setup(c => c.GetConnectionState(device)).Returns(state);
            return device;
        }

        private static IParameter Parameter(IDevice device, object value)
        {
            var parameter = Mock.Of<IParameter>();
            var result = Mock.Of<IParameterResult>(r => r.HasError == false && r.ParameterValue.Value == value);
            ParameterManager.Setup(p => p.Read(parameter)).Returns(result);
            return parameter;
        }

        [Fact]
        public void TheProgramRegistersTheControllerFactoryAndTheEditorReadsAParameterOfTheOnlineDevice()
        {
            // The controller it creates holds a WPF control, which Mono cannot load: the factory is
            // taken as the program gets it, and the editor's adapter is created as the controller does.
            var factory = SystemManager.GetService<ISafetyEditorControllerFactory>();
            Assert.Equal("SafetyEditorControllerFactory", factory.GetType().Name);
            var device = Device(EngineeringState.Online);

            var parameter = Parameter(device, 42);
            ParameterManager.Setup(p => p.GetParameter(device, It.Is<CodeId>(id => id.Code == 0x2000 && id.SubCode == 1))).Returns(parameter);
            using (var adapter = new CommunicationAdapter(device))
            {
                var result = adapter.ReadParameter(device, 0x2000, 1);
                Assert.True(result.Success);
                Assert.Equal(42, result.Data);
            }
        }

        [Fact]
        public void AParameterWithoutACodeIsFoundByItsIndex()
        {
            var device = Device(EngineeringState.Online);
            var parameter = Parameter(device, 7);
            ParameterManager.Setup(p => p.GetParameter(device, It.IsAny<IndexId>())).Returns(parameter);
            using (var adapter = new CommunicationAdapter(device))
            {
                Assert.Equal(7, adapter.ReadParameter(device, 0x6000, 2).Data);
            }
        }

        /// <summary>
        /// A device online only against the local database is OnlineLocal for the editor: its
        /// parameters are neither read nor written; anything not a device is offline.
        /// </summary>
        [Fact]
        public void ADeviceOnlineInTheLocalDatabaseIsNeitherReadNorWritten()
        {
            var device = Device(EngineeringState.OnlineInLocalDatabase);
            using (var adapter = new CommunicationAdapter(device))
            {
                Assert.Equal(ConnectionState.OnlineLocal, adapter.GetConnectionState(device));
                Assert.False(adapter.ReadParameter(device, 0x2000, 1).Success);
                Assert.False(adapter.WriteParameter(device, 0x2000, 1, 5, typeof(int)).Success);
                Assert.Equal(ConnectionState.Offline, adapter.GetConnectionState("not a device"));
            }

            ParameterManager.Verify(p => p.GetParameter(device, It.IsAny<ParameterId>()), Times.Never);
        }

        /// <summary>
        /// The connection manager's changes reach the editor only for the adapter's own device, and
        /// only until the adapter is disposed.
        /// </summary>
        [Fact]
        public void OnlyTheOwnDevicesConnectionChangesReachTheEditor()
        {
            var device = Device(EngineeringState.Offline);
            var other = Device(EngineeringState.Online);
            var adapter = new CommunicationAdapter(device);
            var states = new System.Collections.Generic.List<ConnectionState>();
            adapter.ConnectionStateChanged += (s, e) => states.Add(e.ConnectionState);

            ConnectionManager.Raise(c => c.ConnectionStateChanged += null, new DeviceEventArgs(other));
            ConnectionManager.Raise(c => c.ConnectionStateChanged += null, new DeviceEventArgs(device));
            adapter.Dispose();
            ConnectionManager.Raise(c => c.ConnectionStateChanged += null, new DeviceEventArgs(device));

            Assert.Equal(ConnectionState.Offline, Assert.Single(states));
        }
    }
}
