/*
 * Tests static helpers of the i900 dialogs: stop and quick stop time and distance, signal flow
 * page activity, i950 variant detection and i750 detection. The helpers that classify a device
 * read the EncodedType of the device description from an IDescriptionManager in SystemManager. A
 * single static mock serves every test, and each device gets its own GetDescription setup on it.
 */
using Lanrovel.Engineering;
using Lanrovel.Engineering.ConnectionManager.Contracts.Model;
using Lanrovel.Engineering.Device.Contracts.Services;
using Lanrovel.Engineering.DeviceApplication.Contracts.Model;
using Lanrovel.Model.Device;
using Lanrovel.ParameterDialogs.Devicei900;
using Lanrovel.ParameterDialogs.Devicei900.Common;
using Lanrovel.ParameterDialogs.Devicei900.Motion.Basic;
using Lanrovel.ParameterDialogs.Devicei900.Optimizing;
using Moq;
using Xunit;

namespace DeviceI900ParameterDialogs.Tests
{
    public class Devicei900DialogLogicTests
    {
        // One manager for the whole run: I750EncodedTypeEquator keeps the first one it is handed.
        private static readonly Mock<IDescriptionManager> Descriptions = new Mock<IDescriptionManager>();

        /// <summary>
        /// Registers the shared static mock again after each Initialize, so SystemManager and the
        /// equator's kept manager are the same object.
        /// </summary>
        public Devicei900DialogLogicTests()
        {
            SystemManager.Initialize();
            SystemManager.RegisterInstance(Descriptions.Object);
        }

        /// <summary>
        /// The setup is keyed to this new device instance, so devices made in other calls keep
        /// their own encoded types.
        /// </summary>
        private static IDevice DeviceOfType(string encodedType)
        {
            var device = new Mock<IDevice>().Object;
            var identity = new Mock<IDescriptionIdentity>();
            identity.Setup(i => i.EncodedType).Returns(encodedType);
            var description = new Mock<IDeviceDescription>();
            description.Setup(d => d.Identity).Returns(identity.Object);
            Descriptions.Setup(m => m.GetDescription(device)).Returns(description.Object);
            return device;
        }

        [Fact]
        public void HaltPageStopUsesTheJerkLimitedProfileOfTheOnlineSetVelocity()
        {
            // v 10 (online set velocity, the offline one is ignored), a 5, j 10: 2 s at constant
            // deceleration plus the two jerk ramps give 2.5 s and 12.5 units.
            var result = Calculations.StopTime2(5, false, true, -10, 99, 3, 10, ConnectionState.Online);

            // The online velocity is passed as -10, yet a positive distance is expected, so the
            // sign of the velocity does not change the result.
            Assert.Equal(2.5, result.StopTime, 6);
            Assert.Equal(12.5, result.StopDistance, 6);
            // The older StopTime overload returns a bare number; with these inputs offline it is
            // expected to be exactly 0.
            Assert.Equal(0.0, Calculations.StopTime(0, true, false, 0, 10, 0, ConnectionState.Offline));
        }

        [Fact]
        public void StopWithoutJerkLimitIsTheLinearRamp()
        {
            // j 0 (jerk limit off): v 10 at a 5 stops in 2 s over 10 units; at standstill nothing is left.
            var halt = Calculations.StopTime2(5, false, true, 10, 0, 0, 0, ConnectionState.Online);
            Assert.Equal(2.0, halt.StopTime, 6);
            Assert.Equal(10.0, halt.StopDistance, 6);
            // Velocity 0 gives no stop distance, even with the linear ramp.
            Assert.Equal(0.0, Calculations.StopTime2(5, false, true, 0, 0, 0, 0, ConnectionState.Online).StopDistance);

            // With jerk 0 the quick stop helper gives the same linear result: 10 / 5 = 2 s and 10
            // × 2 / 2 = 10 units.
            var quickStop = Lanrovel.ParameterDialogs.Devicei900.Basic.QuickStop.QuickStopCalculations.GetQuickStopTime2AndQuickStopDistance(5, 10, 0);
            Assert.Equal(2.0, quickStop.QuickStopTime, 6);
            Assert.Equal(10.0, quickStop.QuickStopDistance, 6);
        }

        [Fact]
        public void SignalflowPageIsActiveWhenEitherTheOperatingOrTheControlModeFits()
        {
            // The first page is active for these modes; the second page, with other mode values,
            // is not.
            Assert.True(ActiveSignalflow.IsActive("PdIdSpeedLimitation", 6, 8, 10));
            Assert.False(ActiveSignalflow.IsActive("PdIdVfControlCiAVelocityMode", 6, 9, 5));
        }

        [Fact]
        public void VariantFollowsTheEncodedTypeOfTheDeviceDescription()
        {
            // The variant depends only on the encoded type string: "1902000" gives i950DC and
            // "1901000" gives plain i950.
            Assert.Equal(Variant.i950DC, i950VariantProvider.GetVariant(DeviceOfType("1902000")));
            Assert.Equal(Variant.i950, i950VariantProvider.GetVariant(DeviceOfType("1901000")));
        }

        [Fact]
        public void I750IsRecognisedFromTheDeviceAndAPreviewOverridesIt()
        {
            // "690750AB" counts as i750 although it has characters after "690750", so the match
            // does not require the whole string.
            Assert.True(I750EncodedTypeEquator.IsI750(DeviceOfType("690750AB")));
            Assert.False(I750EncodedTypeEquator.IsI750(DeviceOfType("1902000")));

            var preview = new Mock<IDeviceApplicationPreview>();
            preview.Setup(p => p.EncodedType).Returns("690750");
            // A preview carries its own EncodedType, which is used directly rather than the
            // description manager's.
            Assert.True(I750EncodedTypeEquator.IsI750(preview.Object));
        }
    }
}
