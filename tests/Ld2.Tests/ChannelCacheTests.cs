/*
 * Drives the legacy channel cache end to end over the single-link driver from
 * DeviceCommunicationTests. A client opens a channel view and a connection, defines one item and
 * reads it back, while a push handler records connection states on the way. A second test works on
 * the item repository alone and checks that a client disappears once its last definition is
 * removed.
 */
using Lanrovel.Common.Tools.Performance;
using Lanrovel.Common.Tools.Timing;
using Lanrovel.Communication.Ld2.Service.Contracts.Handles;
using Lanrovel.Communication.Ld2.Service.Core.Cache.Legacy;
using Lanrovel.Communication.Ld2.Service.Core.Cache.Legacy.Factories;
using Lanrovel.Communication.Ld2.Service.Core.Cache.Legacy.Repositories.ItemStorage;
using Lanrovel.Communication.Ld2.Service.Core.Driver;
using Lanrovel.Communication.Ld2.Service.Core.EventHub;
using Lanrovel.Communication.Ld2.Shared;
using Lanrovel.Logging;
using Xunit;
using static Ld2.Tests.DeviceCommunicationTests;

namespace Ld2.Tests
{
    public class ChannelCacheTests
    {
        [Fact]
        public async Task ClientOpensChannelAndConnectionAndReadsADefinedItem()
        {
            var log = new NoLog();
            var clocks = new ClockRepository();
            var handles = new HandleFactory();
            var push = new PushMessages();
            var opened = new List<ConnectionState>();
            // Collects every connection state pushed through the event hub; the test later needs
            // at least one open state among them.
            push.ConnectionChange += (c, ch, h, s) => { opened.Add(s); return Task.CompletedTask; };
            var hub = new CacheEventHub(log, new Metrics(clocks.GetClock(1000), TimeSpan.FromMinutes(1)), push);
            // The using static directive brings the nested Driver of DeviceCommunicationTests into
            // scope; its link answers each read with 7.
            var driver = new Driver();
            using var cache = new ChannelCache(
                new DeviceCommunicationFactory(new SettingsFactory(), log, handles, clocks, new[] { driver }), log, hub,
                new ChannelCacheEntryFactory(log, new ConnectionCacheFactory(log, handles, hub), new ItemCacheFactory(handles, log, hub, new Metrics(clocks.GetClock(1000), TimeSpan.FromMinutes(1)), clocks), hub));
            var client = new ClientHandle(handles.GetNext());

            // One driver yields one device communication, so the cache holds exactly one channel
            // and Single succeeds.
            var channel = cache.Channels.Single();
            channel.CreateView(client);
            await channel.OpenClientAsync(client);
            var connection = channel.ConnectionCache.CreateConnection("dev", client);
            Assert.True(await connection.OpenAsync(client));

            var definition = channel.ItemCache.CreateDefinitions(connection, client,
                new[] { new ItemDefinitionConfiguration { Address = new ItemAddress(4096, 1), DataType = ItemDataType.Uint, ByteLength = 4 } }).Single();
            var read = await channel.ItemCache.ReadAllItemsAsync(new[] { definition.Handle });
            // 7 is what the driver's link returns for any read, so any other value means the read
            // did not reach the link.
            Assert.Equal(7u, read.Single().Value);
            Assert.Contains(opened, s => s.IsOpen);
        }

        [Fact]
        public void ClientThatRemovesItsLastDefinitionLeavesTheRepository()
        {
            var repository = new ItemRepository(new HandleFactory(), new Metrics(new ClockRepository().GetClock(1000), TimeSpan.FromMinutes(1)));
            var client = new ClientHandle(1);
            var definition = repository.GetOrAddDefinition(client, new ConnectionHandle(2), new ItemAddress(4096, 1), _ => null);

            repository.RemoveDefinitions(client, new[] { definition.Handle });

            // Removing the client's only definition must leave no client behind, so
            // IsAnyClientPresent turns false.
            Assert.False(repository.IsAnyClientPresent);
        }
    }
}
