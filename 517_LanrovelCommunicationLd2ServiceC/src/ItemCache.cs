/*
 * Caches item definitions and items for one device connection. Items are grouped for scheduled
 * polling, values are read from and written to the device, and value changes are forwarded to
 * clients through the event hub. Definitions are created per client, connection and address, and
 * items are created on top of them. New items join a scheduler group and get an initial read. The
 * scheduler raises poll requests that trigger reads of stale definitions. Reads and writes are
 * batched per connection address. Items removed from the repository are also removed from the
 * scheduler through an event.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Lanrovel.Common.Tools.Contracts.Performance;
using Lanrovel.Common.Tools.Contracts.Timing;
using Lanrovel.Communication.Ld2.Service.Contracts;
using Lanrovel.Communication.Ld2.Service.Contracts.Cache;
using Lanrovel.Communication.Ld2.Service.Contracts.Devices;
using Lanrovel.Communication.Ld2.Service.Contracts.EventHub;
using Lanrovel.Communication.Ld2.Service.Contracts.Handles;
using Lanrovel.Communication.Ld2.Service.Core.Cache.Legacy.Repositories.ItemGroupStorage;
using Lanrovel.Communication.Ld2.Service.Core.Cache.Legacy.Repositories.ItemStorage;
using Lanrovel.Logging.Contracts;

namespace Lanrovel.Communication.Ld2.Service.Core.Cache.Legacy
{
    /// <summary>
    /// Dispose detaches the handlers wired in the constructor and disposes the scheduler it owns;
    /// the repository is only unsubscribed from.
    /// </summary>
    public class ItemCache : IItemCache, IDisposable
    {
        private readonly IClock clock;
        private readonly IDeviceCommunication deviceCommunication;
        private readonly ICacheEventHub eventHub;
        private readonly ItemRepository itemCacheRepository;
        private readonly ItemGroupScheduler itemGroupScheduler;
        private readonly ILog log;
        private readonly IMetrics metrics;
        /// <summary>
        /// Pause handed to the scheduler when a poll-initiated read faults, so polling stops for
        /// ten seconds instead of retrying a failing device at once.
        /// </summary>
        private readonly TimeSpan emergencyPollingBreakTime = TimeSpan.FromSeconds(10);

        #region ctor/dtor

        public ItemCache(IDeviceCommunication deviceCommunication, IHandleFactory handleFactory, ILog log, IMetrics metrics, ICacheEventHub eventHub, IClock clock)
        {
            this.deviceCommunication = deviceCommunication;
            this.log = log;
            this.metrics = metrics;
            this.eventHub = eventHub;
            this.clock = clock;
            // The repository and scheduler are created here and owned by this instance. The two
            // subscriptions that follow link repository removals to the scheduler and scheduler
            // polls to device reads.
            this.itemCacheRepository = new ItemRepository(handleFactory, metrics);
            this.itemCacheRepository.ItemsRemoved += OnRepositoryItemsRemoved;
            this.itemGroupScheduler = new ItemGroupScheduler(handleFactory, clock);
            this.itemGroupScheduler.PollRequest += OnPollRequest;
            // The wrapper shares the same scheduler, so groups created through ItemGroups are the
            // ones CreateItemsAsync finds with TryGet.
            this.ItemGroups = new ItemGroupWrapper(itemGroupScheduler, log, deviceCommunication.Info.Handle);
        }

        public void Dispose()
        {
            // Handlers are removed before the scheduler is disposed, so no further poll request
            // reaches this cache during or after disposal.
            this.itemCacheRepository.ItemsRemoved -= OnRepositoryItemsRemoved;
            this.itemGroupScheduler.PollRequest -= OnPollRequest;
            this.itemGroupScheduler.Dispose();
            this.log.Create(nameof(Dispose)).Level(LogLevel.Information).Text(() => ToString()).Text(TextData.LogItemCacheDispose).Write();
        }

        #endregion ctor/dtor

        #region IItemCache members

        public IItemGroupWrapper ItemGroups { get; }

        public bool IsAnyClientConnected => this.itemCacheRepository.IsAnyClientPresent;

        /// <summary>
        /// This is an iterator, so nothing is created until the result is enumerated, and the
        /// closing log write runs only if enumeration finishes. A definition that already exists
        /// for the same client, connection handle and address is reused, and the factory runs only
        /// on a miss. New entries get OnValueChanged as their change callback.
        /// </summary>
        public IEnumerable<IItemCacheDefinitionEntry> CreateDefinitions(IConnectionCacheEntry connection, ClientHandle clientHandle, ItemDefinitionConfiguration[] configs)
        {
            var logger = this.log.Create(nameof(CreateDefinitions)).Level(LogLevel.Debug).Text(() => ToString()).Text(() => string.Format(TextData.LogItemCacheClientAndConnection, clientHandle, connection)).Text(() => string.Format(TextData.LogItemCacheCreateDefintions, configs.Length)).StartSpan();

            foreach (var cfg in configs)
            {
                var node = this.itemCacheRepository.GetOrAddDefinition(clientHandle, connection.Handle, cfg.Address, k => new ItemCacheDefinitionEntry(cfg, k, this.deviceCommunication, connection, this.metrics, OnValueChanged, this.clock));
                yield return node.Entry;
            }

            logger.Write();
        }

        /// <summary>
        /// Definition handles that are unknown are dropped, so the result can be shorter than the
        /// input; for example, three handles with one unknown yield two results. The items are
        /// still created when the group handle is not found.
        /// </summary>
        public async Task<ItemCacheCreateItemsResult[]> CreateItemsAsync(ItemDefinitionHandle[] handlesOfDefinition, ItemGroupHandle groupHandle, ClientHandle clientHandle)
        {
            var logger = this.log.Create(nameof(CreateItemsAsync)).DeferredLevel(LogLevel.Debug).Text(() => ToString()).Text(() => string.Format(TextData.LogItemCacheClient, clientHandle)).Text(() => string.Format(TextData.LogItemCacheCreateItems, handlesOfDefinition.Length, groupHandle)).StartSpan();
            var entries = handlesOfDefinition.Select(h => CreateItem(clientHandle, h)).Where(r => r != null).ToArray();
            logger.Text(() => string.Join(", ", entries.Select(r => r.Entry.Info.Address.ToAddressString())));

            // handle group
            if (this.itemGroupScheduler.TryGet(groupHandle, out var g))
            {
                // Counts only the Add calls that return true, and logs that count against the
                // number of created items.
                var added = entries.Sum(r => g.Add(r.Handle) ? 1 : 0);
                logger.Text(TextData.LogItemCacheAssignItemsToGroup, added, entries.Length, g);
            }
            else if (!groupHandle.IsEmpty())
            {
                // An empty group handle means no group was requested, so only a non-empty handle
                // that cannot be resolved raises the log level to Warning.
                logger.Level(LogLevel.Warning).Text(TextData.LogItemCacheGroupNotFound, groupHandle, entries.Length);
            }

            // emit poll with value of all newly created items
            await ReadItems(entries.Select(r => r.Entry), ItemReadOptions.IncludeOffline).ConfigureAwait(false);
            // If the initial read throws, the exception propagates and this log write is skipped.
            logger.Write();
            return entries;
        }

        /// <summary>
        /// Throws instead of returning null when the handle is unknown; callers that may pass stale
        /// handles should use a lookup that skips them.
        /// </summary>
        public IItemCacheDefinitionEntry GetDefinition(ItemDefinitionHandle handle)
        {
            if (this.itemCacheRepository.TryGetDefinition(handle, out var node))
            {
                return node.Entry;
            }

            throw new InvalidOperationException(string.Format(TextData.ErrorMissingItemDefinition, handle));
        }

        /// <summary>
        /// Resolves the item first and then returns the entry of the definition it was created
        /// from; several items may share one definition.
        /// </summary>
        public IItemCacheDefinitionEntry GetDefinition(ItemHandle itemHandle)
        {
            if (this.itemCacheRepository.TryGetItem(itemHandle, out var node))
            {
                return node.Definition.Entry;
            }

            throw new InvalidOperationException(string.Format(TextData.ErrorMissingItemDefinition, itemHandle));
        }

        /// <summary>
        /// Lazy: unknown item handles are skipped silently, and each result pairs the definition
        /// entry with the item handle that was asked for.
        /// </summary>
        public IEnumerable<ItemCacheCreateItemsResult> GetDefinitions(IEnumerable<ItemHandle> itemHandles)
        {
            foreach (var h in itemHandles)
            {
                if (this.itemCacheRepository.TryGetItem(h, out var n))
                {
                    yield return new ItemCacheCreateItemsResult(n.Definition.Entry, h);
                }
            }
        }

        /// <summary>
        /// Unknown definition handles are dropped. The read includes entries whose connection is
        /// offline, and the returned entries carry the values set during the read.
        /// </summary>
        public async Task<IItemCacheDefinitionEntry[]> ReadAllItemsAsync(IEnumerable<ItemDefinitionHandle> handles)
        {
            var entries = handles.Select(h => this.itemCacheRepository.TryGetDefinition(h, out var x) ? x.Entry : null).Where(e => e != null).ToArray();
            await ReadItems(entries, ItemReadOptions.IncludeOffline).ConfigureAwait(false);
            return entries;
        }

        public void RemoveByConnection(ConnectionHandle handle, ClientHandle clientHandle)
        {
            this.log.Create(nameof(RemoveByConnection)).Level(LogLevel.Debug).Text(() => ToString()).Text(() => string.Format(TextData.LogItemCacheClientAndConnection, clientHandle, handle)).Text(TextData.LogItemCacheRemoveAllItems).Write();
            // Removals raise ItemsRemoved on the repository, which OnRepositoryItemsRemoved passes
            // on to the scheduler.
            this.itemCacheRepository.RemoveByConnection(clientHandle, handle);
        }

        public void RemoveDefinitions(IEnumerable<ItemDefinitionHandle> handles, ClientHandle clientHandle)
        {
            // Materialized once so the logged count and the removal work on the same sequence,
            // even if the caller's enumerable is lazy.
            var definitionHandles = handles.ToList();
            this.log.Create(nameof(RemoveDefinitions)).Level(LogLevel.Debug).Text(() => ToString()).Text(() => string.Format(TextData.LogItemCacheClient, clientHandle)).Text(() => string.Format(TextData.LogItemCacheRemovingDefinitions, definitionHandles.Count)).Write();
            this.itemCacheRepository.RemoveDefinitions(clientHandle, definitionHandles);
        }

        public ItemHandle[] RemoveItems(ItemHandle[] handles)
        {
            this.log.Create(nameof(RemoveItems)).Level(LogLevel.Debug).Text(() => ToString()).Text(() => string.Format(TextData.LogItemCacheRemovingItems, handles.Length)).Write();
            // Returns only the handles the repository reports as removed, which can be fewer than
            // requested.
            var removedHandles = this.itemCacheRepository.RemoveItems(handles);
            return removedHandles.ToArray();
        }

        public void RemoveItemsOfClient(ClientHandle client)
        {
            this.log.Create(nameof(RemoveItemsOfClient)).Level(LogLevel.Debug).Text(() => ToString()).Text(() => string.Format(TextData.LogItemCacheClient, client)).Text(TextData.LogItemCacheRemoveAllItems).Write();
            this.itemCacheRepository.RemoveByClient(client);
            // Besides items, the scheduler state of this client is cleared directly here.
            this.itemGroupScheduler.RemoveByClient(client);
        }

        public override string ToString() =>
           string.Format(TextData.ToStringItemCache, this.deviceCommunication.Info.Handle);

        public async Task WriteValuesAsync(IEnumerable<ItemValueWithHandle> values)
        {
            // Each item handle is mapped to its definition handle. Unknown items yield the default
            // handle, which the IsEmpty filter then drops. Writes always target definitions, not
            // items.
            var data = values.Select(h => new { handle = this.itemCacheRepository.TryGetItem(h.Handle, out var n) ? n.Definition.Handle : default, value = h })
                .Where(i => !i.handle.IsEmpty()).Select(i => new ItemDefinitionAndValue(i.handle, (ItemValue)i.value));
            await WriteItems(data).ConfigureAwait(false);
        }

        public async Task WriteValuesAsync(IEnumerable<ItemDefinitionAndValue> values)
        {
            await WriteItems(values).ConfigureAwait(false);
        }

        #endregion IItemCache members

        #region private members

        /// <summary>
        /// Returns null for an unknown definition after logging a warning; CreateItemsAsync filters
        /// these nulls out.
        /// </summary>
        private ItemCacheCreateItemsResult CreateItem(ClientHandle clientHandle, ItemDefinitionHandle h)
        {
            if (!this.itemCacheRepository.TryGetDefinition(h, out var definition))
            {
                this.log.Create(nameof(CreateItem)).Level(LogLevel.Warning).Text(() => ToString()).Text(() => string.Format(TextData.LogItemCacheClient, clientHandle)).Text(() => string.Format(TextData.LogItemCacheWarningItemNotCreated, h)).Write();
                return null;
            }

            var node = this.itemCacheRepository.AddItem(clientHandle, h);
            return new ItemCacheCreateItemsResult(definition.Entry, node.Handle);
        }

        /// <summary>
        /// Runs on the scheduler's poll event. Distinct makes a definition shared by several items
        /// read only once. A definition is read only when its value age exceeds its average read
        /// time. For example, with now 105, stamp 100 and 10 ms per tick, the age is 50 ms; if
        /// reads average 80 ms, it is skipped.
        /// </summary>
        private void OnPollRequest(object sender, PollRequestEventArguments e)
        {
            var now = this.clock.Generation;
            var definitions = e.Items
                              .Select(h => this.itemCacheRepository.TryGetItem(h, out var n) ? n.Definition : null)
                              .Where(n => n != null)
                              .Select(n => n.Entry)
                              .Distinct()
                              .Where(x => (now - x.ValueStamp) * this.clock.IntervalMs > x.AverageReadDuration)
                              .ToArray();

            // Skips the read when every polled definition is unknown or still fresh.
            if (!definitions.Any()) return;

            // The read is not awaited, so the event handler returns at once. The continuation runs
            // only on a fault: it starts the emergency break, logs a warning and raises the
            // flattened exception on the event hub.
            ReadItems(definitions, ItemReadOptions.InitiatedByPoll).ContinueWith(t =>
                                                                                 {
                                                                                     this.itemGroupScheduler.DoEmergencyBreak(this.emergencyPollingBreakTime);
                                                                                     this.log.Create(nameof(OnPollRequest)).Level(LogLevel.Warning).Text(() => ToString()).Text(TextData.LogItemCacheEmergencyBreak, this.emergencyPollingBreakTime).Write();
                                                                                     this.eventHub.RaiseError(t.Exception?.Flatten());
                                                                                 }, TaskContinuationOptions.OnlyOnFaulted);
        }

        private void OnRepositoryItemsRemoved(object sender, ItemsRemovedEventArgs e)
        {
            // Keeps scheduler groups consistent with the repository, so removed items are no
            // longer polled.
            this.itemGroupScheduler.RemoveItems(e.Handles);
        }

        /// <summary>
        /// Fans one definition change out to every item of that definition, queuing one event per
        /// item with the handle of its owning client.
        /// </summary>
        private async Task OnValueChanged(ItemValueChangedData e)
        {
            var tasks = this.itemCacheRepository.GetItemsOfDefinition(e.Definition).Select(item => this.eventHub.EnqueueDataChangedEvent(item.Client.Handle, item.Handle, e));
            await Task.WhenAll(tasks).ConfigureAwait(false);
        }

        /// <summary>
        /// Entries on disconnected connections are dropped unless IncludeOffline is set.
        /// InitiatedByPoll becomes forceEvent for SetChangedValueAsync. Entries are grouped by
        /// connection address: a group of one uses the single read, and larger groups use the batch
        /// read. For example, A and B on X and C on Y give ReadMany(X, [A, B]) and ReadSingle(Y,
        /// C). All reads run concurrently, and the returned task faults if any read fails.
        /// </summary>
        private async Task ReadItems(IEnumerable<IItemCacheDefinitionEntry> entries, ItemReadOptions options)
        {
            var includeOffline = options.HasFlag(ItemReadOptions.IncludeOffline);
            var forceEvent = options.HasFlag(ItemReadOptions.InitiatedByPoll);
            var groupedByConnection = entries
                                      .Where(e => includeOffline || e.Connection.IsConnectedToDevice)
                                      .GroupBy(e => e.Connection.Address)
                                      .Select(g => new { definitionList = g.ToArray(), connectionAddress = g.Key })
                                      .ToList();

            var srt = groupedByConnection.Where(i => i.definitionList.Length == 1).Select(i => ReadSingle(forceEvent, i.connectionAddress, i.definitionList[0]));
            var brt = groupedByConnection.Where(i => i.definitionList.Length > 1).Select(i => ReadMany(forceEvent, i.connectionAddress, i.definitionList));
            var tasks = srt.Concat(brt).ToArray();
            if (tasks.Any()) await Task.WhenAll(tasks).ConfigureAwait(false);
        }

        /// <summary>
        /// Values are matched to definitions by position, so this relies on ReadAsync returning one
        /// value per address in the same order.
        /// </summary>
        private async Task ReadMany(bool forceEvent, IConnectionAddress adr, IEnumerable<IItemCacheDefinitionEntry> e)
        {
            var definitions = e.ToArray();
            var addresses = definitions
                            .Select(d => new ItemAddressWithDataType(d.Info.Address, d.Info.DataType, d.Info.ByteLength))
                            .ToArray();
            var values = await this.deviceCommunication.ReadAsync(adr, addresses);
            var tasks = values.Select((v, i) => definitions[i].SetChangedValueAsync(v, forceEvent));
            await Task.WhenAll(tasks).ConfigureAwait(false);
        }

        /// <summary>
        /// Reads one address with its data type and byte length, then hands the value to the entry,
        /// which decides whether it changed.
        /// </summary>
        private async Task ReadSingle(bool forceEvent, IConnectionAddress adr, IItemCacheDefinitionEntry e)
        {
            var v = await this.deviceCommunication.ReadAsync(adr, e.Info.DataType, e.Info.Address, e.Info.ByteLength).ConfigureAwait(false);
            await e.SetChangedValueAsync(v, forceEvent).ConfigureAwait(false);
        }

        /// <summary>
        /// Values for unknown definition handles are dropped. The rest are grouped by connection
        /// address and split into single and batch writes, as in ReadItems, and all writes run
        /// concurrently.
        /// </summary>
        private async Task WriteItems(IEnumerable<ItemDefinitionAndValue> values)
        {
            var groupedByConnection = values.Select(x => new { definition = this.itemCacheRepository.TryGetDefinition(x.Handle, out var d) ? d : null, valueDefPair = x })
                                            .Where(i => i.definition != null)
                                            .GroupBy(i => i.definition.Entry.Connection.Address)
                                            .Select(g => new { list = g.ToArray(), connectionAddress = g.Key })
                                            .ToList();

            var srt = groupedByConnection.Where(i => i.list.Length == 1).Select(i => WriteSingle(i.connectionAddress, i.list[0].definition.Entry, i.list[0].valueDefPair.Value));
            var brt = groupedByConnection.Where(i => i.list.Length > 1).Select(i => WriteMany(i.connectionAddress, i.list.Select(d => new WriteManyContainer
                                                                                                                                     {
                                                                                                                                         Definition = d.definition.Entry,
                                                                                                                                         ItemAndValue = new ItemAddressWithValue(d.definition.Entry.Info.Address, d.valueDefPair.Value, d.definition.Entry.Info.ByteLength)
                                                                                                                                     })
                                                                                                                      .ToArray()));
            var tasks = srt.Concat(brt).ToArray();
            if (tasks.Any()) await Task.WhenAll(tasks).ConfigureAwait(false);
        }

        /// <summary>
        /// On success, each definition's cached value is set to the value just written, without a
        /// forced event. On error, an exception carrying the result value's text is thrown, which
        /// faults the WhenAll in WriteItems and the caller's task.
        /// </summary>
        private async Task WriteMany(IConnectionAddress adr, WriteManyContainer[] e)
        {
            var result = await this.deviceCommunication.WriteAsync(adr, e.Select(c => c.ItemAndValue).ToArray()).ConfigureAwait(false);
            if (result.IsError == false)
            {
                var tasks = e.Select(c => c.Definition.SetChangedValueAsync(c.ItemAndValue.Value, false));
                await Task.WhenAll(tasks).ConfigureAwait(false);
            }
            else
            {
                throw new Exception(result.Value.ToString());
            }
        }

        /// <summary>
        /// On error, the cached value is left unchanged and no exception is thrown, unlike
        /// WriteMany.
        /// </summary>
        private async Task WriteSingle(IConnectionAddress adr, IItemCacheDefinitionEntry e, ItemValue v)
        {
            var result = await this.deviceCommunication.WriteAsync(adr, e.Info.Address, v, e.Info.ByteLength).ConfigureAwait(false);
            if (result.IsError == false) await e.SetChangedValueAsync(v, false).ConfigureAwait(false);
        }

        /// <summary>
        /// Pairs each definition entry with the address and value sent in the batch, so that after
        /// a successful write each entry can receive its own value.
        /// </summary>
        private class WriteManyContainer
        {
            public IItemCacheDefinitionEntry Definition { get; set; }

            public ItemAddressWithValue ItemAndValue { get; set; }
        }

        #endregion private members;
    }
}
