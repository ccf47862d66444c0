using Lanrovel.Engineering.HelpManager.Contracts.Services.Strategies;
using Lanrovel.Implementations.HelpManager.Utilities;
using Xunit;

namespace HelpManager.Tests
{
    public class HelpStrategyTests
    {
        [Fact]
        public void HelpFileStrategyIsChosenByTheDeviceProductLine()
        {
            Assert.IsType<Device9400ChmStrategy>(HelpManagerStrategyProvider.DeviceChmStrategy("E94AMHE0034"));
            Assert.Null(HelpManagerStrategyProvider.DeviceChmStrategy(string.Empty));
        }
    }
}
