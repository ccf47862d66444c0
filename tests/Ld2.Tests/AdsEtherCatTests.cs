using Lanrovel.Common.Tools.Timing;
using Lanrovel.Communication.Ld2.Service.Driver.AdsEtherCat;
using Lanrovel.Communication.Ld2.Service.Driver.Protocol.Gci.Factories;
using Lanrovel.Communication.Ld2.Service.Driver.Transport.AdsEtherCat;
using Lanrovel.Logging;
using TwinCAT.Ads;
using TwinCAT.Ads.Server;
using Xunit;

namespace Ld2.Tests
{
    /// <summary>The ADS router is one per process: these tests run one after another.</summary>
    public class AdsEtherCatTests
    {
        // A device address made for the test: this machine, an AMS net id no device has.
        private const string NetId = "127.0.0.1.1.1";
        private const string Ip = "127.0.0.1";

        [Fact]
        public async Task ConnectThroughTheDriverToADeviceThatDoesNotAnswerFails()
        {
            var log = new NoLog();
            using var driver = new DriverAdsEtherCat(log, new ClockRepository(), new GciProtocolBlockingFactory(log, null));
            Assert.True(driver.ConfigureDriver(new DriverAdsEtherCatConfiguration()));
            try
            {
                Assert.False(await driver.ConnectAsync(driver.ParseConnectionAddress($"ADS:/{Ip}/{NetId}/851")));
                // The connect got past the ping to the own router, which now carries the route.
                new AdsClient().Connect(new AmsAddress(new AmsNetId(NetId), 851));
            }
            finally
            {
                AdsRouter.Instance.RemoveRoute(NetId, Ip, 851);
            }
        }

        [Fact]
        public async Task ARouteAddedTwiceIsKeptOnceAndRemovingItStopsTheRouter()
        {
            AdsEtherCatClient.SetLog(new NoLog());
            await AdsRouter.Instance.StartRouteListening("127.0.0.2.1.1", "127.0.0.2", "", "", 851);
            await AdsRouter.Instance.StartRouteListening("127.0.0.2.1.1", "127.0.0.2", "", "", 852);
            new AdsClient().Connect(new AmsAddress(new AmsNetId("127.0.0.2.1.1"), 851));

            AdsRouter.Instance.RemoveRoute("127.0.0.2.1.1", "127.0.0.2", 851);

            Assert.Throws<LoopbackNotRegisteredException>(() => new AdsClient().Connect(new AmsAddress(new AmsNetId("127.0.0.2.1.1"), 851)));
        }
    }
}
