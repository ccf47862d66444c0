/*
 * Drives the remote control service of the started module system, using the Moq doubles from
 * ModulesSystem. Each test sets up the shared strategy manager and display info provider for its
 * own device. It then asks for device information and checks the axes, display name and functions
 * built from those setups. The last test checks how status messages are traced by severity and
 * forwarded to subscribers. Setups persist on the shared mocks, so each test uses its own device
 * id.
 */
using System;
using System.Linq;
using Lanrovel.Engineering;
using Lanrovel.Engineering.Adapter;
using Lanrovel.Engineering.ApplicationLogic.Contracts.Model;
using Lanrovel.Engineering.ManualDeviceControl.Main.Services.Contracts;
using Lanrovel.Engineering.ManualDeviceControl.Main.Services.EventArguments;
using Lanrovel.Engineering.ManualDeviceControl.Strategies.Contracts;
using Lanrovel.Engineering.ManualDeviceControl.Strategies.Contracts.RotationIndication;
using Lanrovel.Model.Device;
using Moq;
using Xunit;
using static SafetyAndManualControl.Tests.ModulesSystem;

namespace SafetyAndManualControl.Tests
{
    /// <summary>
    /// The manual control engine. Its test functions carry WPF views, which do not load under
    /// Mono, so devices here have axis strategies but no movement strategies.
    /// </summary>
    public class ManualControlTests
    {
        /// <summary>
        /// Resolved on every access; the first use runs the ModulesSystem static constructor, which
        /// starts the system.
        /// </summary>
        private static IRemoteControl RemoteControl => Service<IRemoteControl>();

        [Fact]
        public void EachDeviceGetsOneInformationWithItsAxesInOrder()
        {
            var device = Device("1", "Drive");
            var detector = new Mock<IAxisDetector>();
            // The axes come in as B before A and are expected back sorted as A, B.
            detector.Setup(d => d.Axes).Returns(new[] { new AxisInfo("B", 2), new AxisInfo("A", 1) });
            DeviceStrategyManager.Setup(m => m.GetStrategy<IAxisDetector>(device)).Returns(detector.Object);
            DisplayInfoProvider.Setup(p => p.GetDeviceDisplayInfo(device)).Returns(new DeviceDisplayInfo { DisplayText = "Drive (1)" });

            var information = RemoteControl.GetDeviceInformation(device);

            // A different device object with the same id gets the identical information object, so
            // information is kept per id.
            Assert.Same(information, RemoteControl.GetDeviceInformation(Device("1", "Same id")));
            Assert.Equal(new[] { "A", "B" }, information.GetAxisData().Select(a => a.DisplayName));
            Assert.Equal("Drive (1)", information.DeviceDisplayName);
            Assert.Empty(information.GetFunctions());
            Assert.Null(RemoteControl.GetDeviceInformation(null));
        }

        [Fact]
        public void AxesOfTheManualControlServeWhenNoDetectorDoes()
        {
            var device = Device("2", "Inverter");
            var axes = new Mock<IAxisDetector>();
            axes.Setup(d => d.Axes).Returns(new[] { new AxisInfo("Motor", 0) });
            var manualControl = new Mock<IManualControl>();
            manualControl.Setup(m => m.Axes).Returns(axes.Object);
            // No axis detector is set up for this device, so the strategy manager mock returns
            // null for it and the axes come from the manual control strategy.
            DeviceStrategyManager.Setup(m => m.GetStrategy<IManualControl>(device)).Returns(manualControl.Object);
            // A throwing display info provider leaves the device's own DisplayName as the display
            // name.
            DisplayInfoProvider.Setup(p => p.GetDeviceDisplayInfo(device)).Throws<InvalidOperationException>();

            var information = RemoteControl.GetDeviceInformation(device);

            Assert.Equal("Motor", information.GetAxisData().Single().DisplayName);
            Assert.Equal("Inverter", information.DeviceDisplayName);
        }

        [Fact]
        public void StatusIsTracedBySeverityAndHandedOn()
        {
            var tracing = new Mock<ITracing>();
            var adapter = new Mock<ITraceAdapter>();
            adapter.Setup(a => a.GetTracing(It.IsAny<object>())).Returns(tracing.Object);
            // The trace adapter is static on SystemManager, so the test swaps it in and restores
            // it, together with the handler, in finally.
            var previous = SystemManager.CurrentTraceAdapter;
            SystemManager.CurrentTraceAdapter = adapter.Object;
            StatusMessageEventArguments received = null;
            EventHandler<StatusMessageEventArguments> handler = (s, e) => received = e;
            RemoteControl.Status += handler;
            try
            {
                // A DeviceError must go to Error and a Warning to Warn; the handler keeps only the
                // last message, so it must be slow.
                RemoteControl.FireStatus(new StatusMessageEventArguments("lost", null, StatusMessageType.DeviceError));
                RemoteControl.FireStatus(new StatusMessageEventArguments("slow", null, StatusMessageType.Warning));
            }
            finally
            {
                RemoteControl.Status -= handler;
                SystemManager.CurrentTraceAdapter = previous;
            }

            tracing.Verify(t => t.Error("lost"), Times.Once);
            tracing.Verify(t => t.Warn("slow"), Times.Once);
            Assert.Equal("slow", received.Message);
        }

        /// <summary>
        /// A device double with only Id and DisplayName set up.
        /// </summary>
        private static IDevice Device(string id, string name)
        {
            var device = new Mock<IDevice>();
            device.Setup(d => d.Id).Returns(id);
            device.Setup(d => d.DisplayName).Returns(name);
            return device.Object;
        }
    }
}
