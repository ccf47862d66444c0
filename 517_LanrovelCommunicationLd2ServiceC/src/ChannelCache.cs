/*
 * Keeps a lazily built map from channel handles to cache entries, one entry per device
 * communication that the factory finds. The first access to channels runs DetectChannels, which in
 * turn forces discovery of the communications, so both lists are built together on first use. Get
 * hands out entries and registers client views, and the event hub receives Get as its lookup.
 * CloseClientAsync closes those views, and Dispose releases the entries and then the
 * communications.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Lanrovel.Communication.Ld2.Service.Contracts;
using Lanrovel.Communication.Ld2.Service.Contracts.Cache;
using Lanrovel.Communication.Ld2.Service.Contracts.Config;
using Lanrovel.Communication.Ld2.Service.Contracts.Devices;
using Lanrovel.Communication.Ld2.Service.Contracts.EventHub;
using Lanrovel.Communication.Ld2.Service.Contracts.Handles;
using Lanrovel.Logging.Contracts;

namespace Lanrovel.Communication.Ld2.Service.Core.Cache.Legacy;

public class ChannelCache : IChannelCache, IDisposable
{
    private readonly IChannelCacheEntryFactory channelCacheEntryFactory;
    private readonly Lazy<ConcurrentDictionary<ChannelHandle, IChannelCacheEntry>> channels;
    private readonly Lazy<IDeviceCommunication[]> communications;
    private readonly ILog log;

    public ChannelCache(
        IDeviceCommunicationFactory deviceCommunicationFactory,
        ILog log,
        ICacheEventHub eventRaiser,
        IChannelCacheEntryFactory channelCacheEntryFactory)
    {
        this.log = log;
        this.channelCacheEntryFactory = channelCacheEntryFactory;

        // This Lazy uses the default thread-safe mode, so concurrent first callers run
        // DetectChannels only once.
        channels = new Lazy<ConcurrentDictionary<ChannelHandle, IChannelCacheEntry>>(DetectChannels);
        // Only the Get method is handed over here, so the channels are not detected yet.
        eventRaiser.Initialize(Get);
        communications = new Lazy<IDeviceCommunication[]>(deviceCommunicationFactory.FindAllDeviceCommunications, true);
    }

    public IEnumerable<IChannelCacheEntry> Channels => channels.Value.Values;

    public async Task CloseClientAsync(ClientHandle client)
    {
        // The values are copied into an array first, so entries added or removed during the closes
        // do not affect this pass.
        var tasks = channels.Value.Values.ToArray().Where(e => e.TryGetView(client, out _))
            .Select(e => e.CloseClientAsync(client, "Client lost"))
            .ToList();
        if (!tasks.Any()) return;
        await Task.WhenAll(tasks).ConfigureAwait(false);
    }

    public void Configure(ILd2ServerSettings config)
    {
        ILogExpression row = log.Create().Level(LogLevel.MetaInformation).StartSpan();
        // Every communication's Configure is called for each driver config. The names of those
        // returning true are logged, and ToList runs this before Write.
        config.Drivers
            .Select(x => (cfg: x, res: communications.Value
                .Where(c => c.Configure(x))
                .Select(c=>$"{c}")
                .ToArray()))
            .ToList()
            .ForEach(i => row.Text(TextData.LogChannelCacheConfigApplied, i.cfg, string.Join(", ", i.res)));
        row.Write();
    }

    public void Dispose()
    {
        // The IsValueCreated checks keep Dispose from starting detection or discovery that never
        // happened.
        if (channels.IsValueCreated)
        {
            channels.Value.Values.ToList().ForEach(e => e.Dispose());
            channels.Value.Clear();
        }

        if (!communications.IsValueCreated) return;
        communications.Value.ToList()
            .ForEach(c => c.Dispose());
    }

    public IChannelCacheEntry Get(ChannelHandle handle, ClientHandle client)
    {
        if (client.IsEmpty) throw new EmptyApplicationHandleException();
        // Both errors are thrown before any view is created, and an empty client is checked first.
        if (!channels.Value.TryGetValue(handle, out IChannelCacheEntry entry))
            throw new InvalidHandleException(typeof(ChannelHandle), handle);

        // Unlike Get(handle), this overload registers the client's view on the entry.
        // CloseClientAsync later finds that view through TryGetView.
        entry.CreateView(client);
        return entry;
    }

    public IChannelCacheEntry Get(ChannelHandle handle)
    {
        return !channels.Value.TryGetValue(handle, out IChannelCacheEntry entry) 
            ? throw new InvalidHandleException(typeof(ChannelHandle), handle) 
            : entry;
    }

    public Task<DriverCommandResult> RunCommand(DriverCommand command)
    {
        // Unknown and any value not defined in the enum fail. Every other defined command
        // succeeds, but only Log does any work.
        if (command is DriverCommand.Unknown || !Enum.IsDefined(typeof(DriverCommand), command))
            return Task.FromResult(DriverCommandResult.Failed);

        switch (command)
        {
            case DriverCommand.Log:
                log.Create().Level(log.MinLevel).Text(TextData.LogChannelCacheDetailsLogRequested)
                    .FlushAllDetailsWhen(true)
                    .Write();
                break;
        }

        return Task.FromResult(DriverCommandResult.Succeeded);
    }

    public override string ToString()
    {
        return TextData.ToStringChannelCache;
    }

    private ConcurrentDictionary<ChannelHandle, IChannelCacheEntry> DetectChannels()
    {
        var channels = new ConcurrentDictionary<ChannelHandle, IChannelCacheEntry>();
        ILogExpression log = this.log.Create().Level(LogLevel.MetaInformation).Text(ToString)
            .Text(TextData.LogChannelCacheStartDetectChannels)
            .StartSpan();
        foreach (IDeviceCommunication? communication in communications.Value)
            _ = channels.TryAdd(communication.Info.Handle, channelCacheEntryFactory.Create(this, communication));

        log.Text(TextData.LogChannelCacheEndDetectChannels, channels.Count)
            .Write();

        return channels;
    }
}
