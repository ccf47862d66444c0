/*
 * Exercises the static provider that picks help strategies from a device's encoded type code. It
 * also checks two strategies' own lookups: the product line read from the type code, and the help
 * topic taken from an error code.
 */
using Lanrovel.Engineering.HelpManager.Contracts.Services.Strategies;
using Lanrovel.Implementations.HelpManager.Utilities;
using Lanrovel.Implementations.HelpManager.Utilities.Strategies;
using Lanrovel.Model.Device;
using Moq;
using Xunit;

namespace HelpManager.Tests
{
    public class HelpStrategyTests
    {
        [Fact]
        public void HelpFileStrategyIsChosenByTheDeviceProductLine()
        {
            // The 9400 type code yields the 9400 help-file strategy, while an empty code yields
            // null, so a caller must allow for no strategy.
            Assert.IsType<Device9400ChmStrategy>(HelpManagerStrategyProvider.DeviceChmStrategy("E94AMHE0034"));
            Assert.Null(HelpManagerStrategyProvider.DeviceChmStrategy(string.Empty));
        }

        [Fact]
        public void HintsAndTopicsAreReadFromTheDeviceTypeAndErrorCode()
        {
            // An unknown type gets the default hints strategy every time.
            var unknown = HelpManagerStrategyProvider.DeviceHintsStrategy("X99UNKNOWN");
            Assert.IsType<DeviceDefaultHintsStrategy>(unknown);
            // A second lookup returns the same instance, so the provider hands back a shared
            // default instead of building a new one per call.
            Assert.Same(unknown, HelpManagerStrategyProvider.DeviceHintsStrategy("X99UNKNOWN"));

            // The 8400 line code stands at index 5 and 6.
            Assert.Equal("BaseLine_D", new Device8400HintsStrategy().GetTDInfoDeviceType("E84AVBDE"));
            Assert.Equal("HighLine_C", new Device8400HintsStrategy().GetTDInfoDeviceType("E84AVHCE"));

            // The 9400 topic is the error number without its category (300 here).
            Assert.Equal(5, new Device9400ChmStrategy().GetTopicIdFromErrorCode(new Mock<IDevice>().Object, 0x012C0005));
        }
    }
}
