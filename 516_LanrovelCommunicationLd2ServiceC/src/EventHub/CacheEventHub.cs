/*
 * Pushes cache events to clients through IPushMessages: item value changes, channel state changes
 * and connection changes. Channels are found through the callback handed to Initialize. Before it
 * is set, value and connection events are dropped, while channel changes are still pushed. When a
 * channel or connection push fails, the error is logged and that client is closed on its channel.
 * The hub also owns a KpiWriter for periodic metric reports and counts errors passed to RaiseError
 * in a per-minute-window frequency metric.
 */
using Lanrovel.Communication.Ld2.Service.Contracts.Cache;
using Lanrovel.Communication.Ld2.Service.Contracts.EventHub;
using Lanrovel.Communication.Ld2.Service.Contracts.Handles;
using Lanrovel.Communication.Ld2.Service.Core.Resources;
using Lanrovel.Common.Tools.Contracts.Performance;
using Lanrovel.Communication.Ld2.Service.Driver.Common;
using Lanrovel.Logging.Contracts;
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;


namespace Lanrovel.Communication.Ld2.Service.Core.EventHub;

public class CacheEventHub : ICacheEventHub
{
    private readonly CancellationTokenSource cancel;
    private readonly Lazy<IFrequencyMetric> errorFrequency;
    private readonly KpiWriter kpiWriter;
    private readonly ILog log;
    private readonly IPushMessages server;

    /// <summary>
    /// Null until Initialize; every use goes through a null-conditional call.
    /// </summary>
    private Func<ChannelHandle, IChannelCacheEntry> resolveChannel;

    public CacheEventHub(ILog log, IMetrics metrics, IPushMessages server)
    {
        this.log = log;
        this.server = server;
        this.kpiWriter = new KpiWriter(this, log, metrics);
        this.cancel = new CancellationTokenSource();
        // Lazy, so the counter is registered with the metrics only when the first error is raised.
        this.errorFrequency = new Lazy<IFrequencyMetric>(() => metrics.FrequencyCounter(TextData.KpiErrorsPerSecond, TimeSpan.FromMinutes(1)));

        log.Create().Level(LogLevel.Debug).Text(ToString).Text(TextData.LogCacheEventRaiserCreated).Write();
    }

    public void Dispose()
    {
        this.kpiWriter.Dispose();
        // The KPI writer is disposed first so that it detaches from the clock pulse before the
        // token source goes away.
        cancel.Cancel();
        cancel.Dispose();
        log.Create().Level(LogLevel.Debug).Text(ToString).Text(TextData.LogCacheEventRaiserDisposed).Write();
    }

    public async Task EnqueueDataChangedEvent(ClientHandle client, ItemHandle item, ItemValueChangedData value)
    {
        // The entry is built and sent at once; nothing is queued here.
        var entry = new ItemValueQueueEntry(client, item, value);
        var channel = resolveChannel?.Invoke(entry.Data.Channel);
        var clientView = channel?.GetView(entry.Client);
        // Drops the event when the channel or the client's view is missing, when the view has
        // data-change events disabled, or when it is closed.
        if (clientView is not { DataChangedEventsEnabled: true } || clientView.State == ChannelStateType.Closed)
        {
            return;
        }
        var v = new ItemValueWithHandle(entry.Data.Value, entry.Item, entry.Data.DataType, entry.Data.Error);
        await this.server.NotifyDataChange(client, entry.Data.Channel, v)
                         .ConfigureAwait(false);
    }

    public void Initialize(Func<ChannelHandle, IChannelCacheEntry> resolveChannelCallback)
    {
        this.resolveChannel = resolveChannelCallback;
        log.Create().Level(LogLevel.Information).Text(ToString).Text(TextData.LogCacheEventRaiserInitialized).Write();
    }

    public async Task RaiseChannelChangedAsync(ChannelStateChangeEventArguments e)
    {
        try
        {
            await this.server.NotifyChannelChange(e.Client, e.Channel, e.State).ConfigureAwait(false);
        }
        catch (Exception ex)
        {
            log.Create().Level(LogLevel.Error).Error(ex).Write();
            var channel = resolveChannel?.Invoke(e.Channel);
            if (channel is not null)
            {
                await channel.CloseClientAsync(e.Client, ex.GetFullMessage()).ConfigureAwait(false);
            }
        }
    }

    public void RaiseConnectionChanged(ChannelHandle cnl, ConnectionHandle handle, bool isOpen,
                                       bool isExchangedDevice)
    {
        var channel = resolveChannel?.Invoke(cnl);
        if (channel == null)
        {
            return;
        }
        // Distinct sends one notification per client even if it has several views. The pushes are
        // not awaited; the continuation handles faults on its own.
        channel.Views.Select(v => v.ClientHandle)
             .Distinct().ToList().ForEach(client => this.server.NotifyConnectionChange(client, cnl, handle, isOpen, isExchangedDevice).ContinueWith(async c =>
              {
                  if (c.Exception is null)
                  {
                      return;
                  }
                  // Flatten merges nested aggregate exceptions so the log and close message carry
                  // every inner error.
                  var ex = c.Exception.Flatten();
                  log.Create().Level(LogLevel.Error).Error(ex).Write();

                  await channel.CloseClientAsync(client, ex.GetFullMessage()).ConfigureAwait(false);
              }, TaskContinuationOptions.OnlyOnFaulted));
    }

    public void RaiseError(Exception e)
    {
        // Counts the error toward the errors-per-second KPI before logging it.
        this.errorFrequency.Value.Add();
        log.Create().Level(LogLevel.Error).Text(ToString).Error(e).Write();
    }

    public override string ToString()
    {
        return TextData.ToStringCacheEventRaiser;
    }
}
