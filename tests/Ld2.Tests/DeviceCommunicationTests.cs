/*
 * Tests the device communication that DeviceCommunicationFactory builds over a driver defined
 * here, and holds the helper types that ChannelCacheTests imports. The driver hands out one fixed
 * address and, for that same address only, a link that answers every read with 7 and records the
 * last single-read parameter; writes and scans throw. A read goes from the factory's single
 * channel through TryGetLink to the link. Setting the link's IsConnected to false turns the next
 * read into a lost-connection error.
 */
using Lanrovel.Common.Tools.Timing;
using Lanrovel.Communication.Ld2.Service.Contracts;
using Lanrovel.Communication.Ld2.Service.Contracts.Cache;
using Lanrovel.Communication.Ld2.Service.Contracts.Config;
using Lanrovel.Communication.Ld2.Service.Contracts.Handles;
using Lanrovel.Communication.Ld2.Service.Core.Driver;
using Lanrovel.Communication.Ld2.Service.Driver.Contracts;
using Lanrovel.Communication.Ld2.Service.Driver.Contracts.Files;
using Lanrovel.Communication.Ld2.Service.Driver.Contracts.Requests;
using Lanrovel.Communication.Ld2.Service.Driver.Contracts.Results;
using Lanrovel.Communication.Ld2.Shared;
using Lanrovel.Communication.Ld2.Shared.Contracts;
using Lanrovel.Logging;
using Xunit;

namespace Ld2.Tests
{
    public class DeviceCommunicationTests
    {
        [Fact]
        public async Task ChannelReadsAnItemThroughTheDriverLinkAsItsDriverType()
        {
            var driver = new Driver();
            var channel = new DeviceCommunicationFactory(new SettingsFactory(), new NoLog(), new Handles(), new ClockRepository(), new[] { driver })
                .FindAllDeviceCommunications().Single();
            // The channel takes its Id from the driver's Id, "drv".
            Assert.Equal("drv", channel.Info.Id);

            var value = await channel.ReadAsync(driver.Address, ItemDataType.Uint, new ItemAddress(4096, 2), 4);
            Assert.Equal(7u, value.Value);
            Assert.False(value.Error.IsError);
            // The recorded parameter shows that the item type Uint with 4 bytes reached the link
            // as Ui4.
            Assert.Equal(SoltanoDataType.Ui4, driver.Link.Read.DataType);

            // IsConnected is a settable property on the link, so the test can cut the connection
            // without touching the driver.
            driver.Link.IsConnected = false;
            Assert.Equal(ErrorCodes.LostConnection, (await channel.ReadAsync(driver.Address, ItemDataType.Uint, new ItemAddress(4096, 2), 4)).Error);
        }

        [Fact]
        public async Task BulkReadOfTheSameAddressTwiceGivesBothItemsTheValue()
        {
            var driver = new Driver();
            var channel = new DeviceCommunicationFactory(new SettingsFactory(), new NoLog(), new Handles(), new ClockRepository(), new[] { driver })
                .FindAllDeviceCommunications().Single();
            var item = new ItemAddressWithDataType(new ItemAddress(4096, 2), ItemDataType.Uint, 4);

            // The same item is passed twice, and both entries must get 7 back.
            var values = await channel.ReadAsync(driver.Address, new[] { item, item });
            Assert.All(values, v => Assert.Equal(7u, v.Value));
        }

        internal class Handles : IHandleFactory
        {
            private int next;
            /// <summary>
            /// Pre-increment makes the first handle 1; Release keeps nothing, so handles are never
            /// reused.
            /// </summary>
            public int GetNext() => ++next;
            public void Release(int val) { }
        }

        internal class Address : IConnectionAddress
        {
            public string ConnectionString => "dev";
        }

        /// <summary>The device side: one link that answers every read with 7.</summary>
        internal class Link : ILinkCommunication
        {
            public DrvParameter Read;
            public bool IsConnected { get; set; } = true;
            /// <summary>
            /// The assignment inside the call stores the parameter in Read before the result is
            /// built, so Read always holds the last single read.
            /// </summary>
            public Task<ReadSingleResult> ReadParameterAsync(DrvParameter parameter) => Task.FromResult(new ReadSingleResult(Read = parameter, 7u, true));
            public Task<ReadBlockResult> ReadParametersAsync(IEnumerable<DrvParameter> parameters) => Task.FromResult(new ReadBlockResult(parameters.Select(p => new ReadSingleResult(p, 7u, true))));
            public Task<WriteSingleResult> WriteParameterAsync(WriteSingleRequest valuePerParameter) => throw new NotSupportedException();
            public Task<WriteBlockResult> WriteParametersAsync(ICollection<WriteSingleRequest> valuesPerParameters) => throw new NotSupportedException();
        }

        internal class Driver : IDriver
        {
            public readonly IConnectionAddress Address = new Address();
            public readonly Link Link = new();
            public event EventHandler<DriverConnectionChangedEventArgs> ConnectionChanged { add { } remove { } }
            public string Id => "drv";
            public string Name => "Driver";
            public Task ConfigureDeviceAsync(ISettings configData) => Task.CompletedTask;
            public bool ConfigureDriver(IDriverCommonConfiguration config) => true;
            public Task<bool> ConnectAsync(IConnectionAddress connection) => Task.FromResult(true);
            public void Disconnect(IConnectionAddress connection) { }
            public void Dispose() { }
            public IFileProtocol GetFileHandling(IConnectionAddress connection) => null;
            public IConnectionAddress ParseConnectionAddress(string address) => Address;
            public Task<DeviceScanResult> ScanAsync(string scanPath = null) => throw new NotSupportedException();
            public Task<DeviceScanResultExtended> ScanExtendedAsync() => throw new NotSupportedException();
            public bool TryGetLink(IConnectionAddress connection, out ILinkCommunication link)
            {
                // == on an interface type compares references, so only this driver's own Address
                // instance gets the link; ParseConnectionAddress returns that instance for any
                // string, so parsed addresses always match.
                link = connection == Address ? Link : null;
                return link != null;
            }
        }
    }
}
