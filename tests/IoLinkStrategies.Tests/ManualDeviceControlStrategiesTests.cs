using DorsaVo;
using Lanrovel.Engineering;
using Lanrovel.Engineering.Device.Contracts.Services;
using Lanrovel.Engineering.ManualDeviceControl.Strategies.Contracts;
using Lanrovel.Engineering.ManualDeviceControl.StrategyLibrary;
using Lanrovel.Implementations.Device;
using Lanrovel.Model.Device;
using Xunit;

namespace IoLinkStrategies.Tests
{
    /// <summary>
    /// The manual device control strategy library (158) as the program loads it: its registrar
    /// runs, and the device strategy manager hands out the axis detector the device's LXD names.
    /// </summary>
    public class ManualDeviceControlStrategiesTests
    {
        /// <summary>An 8400 is a single-axis device: there is no axis to select.</summary>
        [Fact]
        public void The8400AxisDetectorIsHandedOutForTheDevice()
        {
            SystemManager.RegisterStrategyComponents(typeof(DeviceStrategiesRegistrarMdc).Assembly);
            var lxd = new LXDDevice(new LXD());
            new LXDAdapterUsing(lxd).AddService("IAxisDetector", "AxisDetector8400");
            var device = Fake<IDevice>.Create();

            var detector = new DeviceStrategyManager { LxdDescriptionManager = Fake<ILxdDescriptionManager>.Create((method, args) => lxd) }.GetStrategy<IAxisDetector>(device);

            Assert.Equal("AxisDetector8400", detector.GetType().Name);
            Assert.False(detector.HasMultipleAxes);
            Assert.Empty(detector.Axes);
        }
    }
}
