/*
 * Keeps the per-channel cache for one device communication: it builds the item and connection
 * caches from that device and keeps one view per client handle in a dictionary guarded by a
 * reader-writer lock. A client must first get a view through CreateView. OpenClientAsync and
 * CloseClientAsync then look that view up under the read lock, change its state outside the lock,
 * open or close every connection for that client, and report the new state through the cache event
 * hub. GetView throws on unknown handles, while TryGetView reports them with false. Configuration
 * and scanning pass straight through to the device communication.
 */
#region
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Lanrovel.Communication.Ld2.Service.Contracts;
using Lanrovel.Communication.Ld2.Service.Contracts.Cache;
using Lanrovel.Communication.Ld2.Service.Contracts.Devices;
using Lanrovel.Communication.Ld2.Service.Contracts.EventHub;
using Lanrovel.Communication.Ld2.Service.Contracts.Handles;
using Lanrovel.Communication.Ld2.Shared.Contracts;
using Lanrovel.Logging.Contracts;
using static Lanrovel.Communication.Ld2.Service.Contracts.Handles.ChannelStateChangeEventType;
#endregion

namespace Lanrovel.Communication.Ld2.Service.Core.Cache.Legacy
{
    public class ChannelCacheEntry : IChannelCacheEntry
    {
        private readonly ICacheEventHub cacheEventRaiser;
        private readonly IDeviceCommunication deviceCommunication;
        private readonly ILog log;
        /// <summary>
        /// Guards only the views dictionary; view state, the item cache and the connection cache
        /// are changed outside it.
        /// </summary>
        private readonly ReaderWriterLockSlim rwLock;
        /// <summary>
        /// One view per client handle. Views are added by CreateView and never removed here, so a
        /// closed view stays and can be opened again.
        /// </summary>
        private readonly Dictionary<ClientHandle, ChannelCacheView> views;
        public ChannelCacheEntry(IChannelCache parent, IDeviceCommunication deviceCommunication, IConnectionCacheFactory connectionCacheFactory, IItemCacheFactory itemCacheFactory, ILog log,
          ICacheEventHub cacheEventRaiser)
        {
            rwLock = new ReaderWriterLockSlim();
            this.deviceCommunication = deviceCommunication;
            views = new Dictionary<ClientHandle, ChannelCacheView>();
            Handle = deviceCommunication.Info.Handle;
            ParentCache = parent;
            Info = deviceCommunication.Info;
            this.log = log;
            this.cacheEventRaiser = cacheEventRaiser;
            // The item cache is created first because the connection cache factory receives it.
            ItemCache = itemCacheFactory.Create(deviceCommunication);
            ConnectionCache = connectionCacheFactory.Create(this, deviceCommunication, ItemCache);
            log.Create().Level(LogLevel.Information).Text(ToString).Text(TextData.LogChannelCacheEntryInstanceCreated).Write();
        }

        public IConnectionCache ConnectionCache { get; }

        public ChannelHandle Handle { get; }

        public ChannelInfo Info { get; }

        public IItemCache ItemCache { get; }
        public IChannelCache ParentCache { get; }

        public IEnumerable<IChannelCacheView> Views
        {
            // Because this is an iterator, the read lock is taken at the first MoveNext and held
            // until enumeration ends or the enumerator is disposed. Calling CreateView from inside
            // such a loop would need the write lock while the read lock is held, which
            // ReaderWriterLockSlim in its default no-recursion mode rejects with an exception.
            get
            {
                rwLock.EnterReadLock();
                try
                {
                    foreach (var value in views.Values)
                    {
                        yield return value;
                    }
                }
                finally
                {
                    rwLock.ExitReadLock();
                }
            }
        }

        public async Task CloseClientAsync(ClientHandle clientHandle, string reason)
        {
            if (clientHandle.IsEmpty)
                throw new EmptyApplicationHandleException();
            log.Create().Level(LogLevel.Information).Text(ToString).Text(TextData.LogChannelCacheEntryCloseClient, clientHandle, Handle, reason).Write();
            rwLock.EnterReadLock();
            ChannelCacheView view;
            try
            {
                if (!views.TryGetValue(clientHandle, out view))
                {
                    throw new InvalidHandleException(typeof(ClientHandle), clientHandle);
                }
            }
            finally
            {
                rwLock.ExitReadLock();
            }

            // Closing is idempotent: an already closed view leaves items and connections untouched
            // and raises no event.
            if (view.State == ChannelStateType.Closed)
                return;
            // The state is set before the cleanup steps, and the event is raised only after the
            // client's items are removed and every connection has closed the client.
            view.State = ChannelStateType.Closed;
            ItemCache.RemoveItemsOfClient(clientHandle);
            // ToList copies the connection sequence first, so the loop works on a snapshot.
            ConnectionCache.Connections.ToList().ForEach(e => e.Close(clientHandle));
            await RaiseChannelViewChangedEventAsync(view).ConfigureAwait(false);
        }

        public async Task Configure(IReadOnlyDictionary<string, object> data)
        {
            await deviceCommunication.ConfigureAsync(data).ConfigureAwait(false);
        }
        public void CreateView(ClientHandle handle)
        {
            if (handle.IsEmpty)
                throw new EmptyApplicationHandleException();

            rwLock.EnterWriteLock();
            try
            {
                // A duplicate handle is ignored silently: the existing view is kept and nothing is
                // logged.
                if (views.ContainsKey(handle))
                    return;
                views.Add(handle, new ChannelCacheView(this, handle, log));
                log.Create().Level(LogLevel.Information).Text(ToString).Text(TextData.LogChannelCacheEntryCreateView, handle).Write();
            }
            finally
            {
                rwLock.ExitWriteLock();
            }
        }

        public void Dispose()
        {
            ItemCache.Dispose();
            ConnectionCache.Dispose();
        }

        public IChannelCacheView GetView(ClientHandle handle)
        {
            if (handle.IsEmpty)
                throw new EmptyApplicationHandleException();

            rwLock.EnterReadLock();
            try
            {
                if (!views.TryGetValue(handle, out var channelCacheView))
                {
                    throw new InvalidHandleException(typeof(ClientHandle), handle);
                }

                return channelCacheView;
            }
            finally
            {
                rwLock.ExitReadLock();
            }
        }

        public async Task<IChannelCacheView> OpenClientAsync(ClientHandle clientHandle)
        {
            if (clientHandle.IsEmpty)
                throw new EmptyApplicationHandleException();
            log.Create().Level(LogLevel.Information).Text(ToString).Text(TextData.LogChannelCacheEntryStartOpen).Write();
            rwLock.EnterReadLock();
            ChannelCacheView view;
            try
            {
                if (!views.TryGetValue(clientHandle, out view))
                {
                    throw new InvalidHandleException(typeof(ClientHandle), clientHandle);
                }
            }
            finally
            {
                rwLock.ExitReadLock();
            }

            // A view that is already Open returns at once with no connection calls and no event,
            // so repeated opens only write the start and end log lines.
            if (view.State != ChannelStateType.Open)
            {
                var previousState = view.State;
                // The state is switched to Open before the connections are opened, so other
                // callers see Open while opening is still in progress.
                view.State = ChannelStateType.Open;
                // Select is lazy; Task.WhenAll enumerates it, starting every OpenAsync call on the
                // snapshot before awaiting any of them.
                var innerTask = ConnectionCache.Connections.ToList().Select(e => e.OpenAsync(clientHandle));
                // If any connection fails to open, the exception propagates and no event is
                // raised, and the view returns to its previous state.
                try
                {
                    await Task.WhenAll(innerTask).ConfigureAwait(false);
                }
                catch
                {
                    view.State = previousState;
                    throw;
                }
                await RaiseChannelViewChangedEventAsync(view).ConfigureAwait(false);
            }
            log.Create().Level(LogLevel.Information).Text(ToString).Text(TextData.LogChannelCacheEntryEndOpen).Write();

            return view;
        }

        public async Task<ISettings[]> ScanAsync()
        {
            return await deviceCommunication.ScanExtendedAsync().ConfigureAwait(false);
        }

        public override string ToString() => string.Format(TextData.ToStringChannelCacheEntry, Info.DisplayName, Info.Id);

        public bool TryGetView(ClientHandle handle, out IChannelCacheView view)
        {
            // Unlike GetView, an empty handle is not an error here: it yields false and a null
            // view.
            if (handle.IsEmpty)
            {
                view = null;
                return false;
            }

            rwLock.EnterReadLock();
            try
            {
                var b = views.TryGetValue(handle, out var dataSourceView);
                view = dataSourceView;

                return b;
            }
            finally
            {
                rwLock.ExitReadLock();
            }
        }


        /// <summary>
        /// Called after a successful open or close; the arguments carry this channel's handle and
        /// the view's client handle so listeners can tell which client changed.
        /// </summary>
        private async Task RaiseChannelViewChangedEventAsync(IChannelCacheView view)
        {
            // The event always carries the StateChanged type together with the view's current state.
            await cacheEventRaiser.RaiseChannelChangedAsync(new ChannelStateChangeEventArguments(Handle, new ChannelState(view.State, StateChanged), view.ClientHandle));
        }
    }
}
