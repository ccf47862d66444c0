/*
 * Keeps one cache entry per distinct connection address on a single channel and tracks which
 * clients use each entry. Entries come from a device scan (AutoFillAsync) or from a parsed raw
 * address (CreateConnection). Both paths go through CheckCreate, which reuses an entry with an
 * equal address or else allocates a new handle. A reader-writer lock guards the dictionary:
 * lookups and enumeration take the read lock, while creation and removal take the write lock.
 * Connection-change events from the device module are filtered by channel and forwarded to the
 * matching entry, and Dispose detaches that handler.
 */
namespace Lanrovel.Communication.Ld2.Service.Core.Cache.Legacy
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading;
    using System.Threading.Tasks;
    using Lanrovel.Communication.Ld2.Service.Contracts;
    using Lanrovel.Communication.Ld2.Service.Contracts.Cache;
    using Lanrovel.Communication.Ld2.Service.Contracts.Devices;
    using Lanrovel.Communication.Ld2.Service.Contracts.EventHub;
    using Lanrovel.Communication.Ld2.Service.Contracts.Handles;
    using Lanrovel.Logging.Contracts;

    /// <summary>
    /// Cache,in dem alle Connections auf einem aktiven Channel (mirror <see cref="IChannelCacheEntry"/>) gecached werden.
    /// </summary>
    public class ConnectionCache : IConnectionCache, IDisposable
    {
        #region Constant and Static Fields

        /// <summary>
        /// Not used here directly; it is handed to every entry that CheckCreate creates.
        /// </summary>
        private readonly ICacheEventHub cacheEventRaiser;

        private readonly IDeviceCommunication deviceCommunication;

        /// <summary>
        /// Handle values are drawn from it in CheckCreate and given back in Remove once the entry
        /// is dropped.
        /// </summary>
        private readonly IHandleFactory handleFactory;

        // item zugehörigkeit
        private readonly IItemCache itemCache;

        private readonly ILog log;

        /// <summary>
        /// Channel that owns this cache; its handle filters incoming events and is shown in
        /// ToString.
        /// </summary>
        private readonly IChannelCacheEntry parent;

        /// <summary>
        /// Keyed by handle, yet values also have unique addresses, because CheckCreate searches by
        /// address before it adds.
        /// </summary>
        private readonly Dictionary<ConnectionHandle, IConnectionCacheEntry> connections = new Dictionary<ConnectionHandle, IConnectionCacheEntry>();

        /// <summary>
        /// Thread Safe Locking für die <see cref="connections"/>.
        /// </summary>
        private readonly ReaderWriterLockSlim readerWriterLock = new ReaderWriterLockSlim();

        #endregion

        #region Constructors and Destructors

        /// <summary>
        /// Initializes a new instance of the <see cref="ConnectionCache"/> class.
        /// </summary>
        /// <param name="parent">
        /// Beinhaltet den busstyp/channelTyp.
        /// </param>
        /// <param name="deviceCommunication">
        /// Eine Modul zur Kommunikation mit Geräten, für die der Bus/Channel-spezifische Adapter ein eigenes Implementierung
        /// mitliefert.
        /// </param>
        /// <param name="handleFactory">
        /// The handle Factory.
        /// </param>
        /// <param name="log">
        /// The log to use.
        /// </param>
        /// <param name="itemCache">
        /// Der übergeordnete itemCache.
        /// </param>
        /// <param name="cacheEventRaiser">
        /// Zur Weitergabe von geänderten <see cref="IConnectionStateCacheEntry"/>.
        /// </param>
        public ConnectionCache(
            IChannelCacheEntry parent,
            IDeviceCommunication deviceCommunication,
            IHandleFactory handleFactory,
            ILog log,
            IItemCache itemCache,
            ICacheEventHub cacheEventRaiser)
        {
            this.deviceCommunication = deviceCommunication;
            this.log = log;
            this.itemCache = itemCache;
            this.cacheEventRaiser = cacheEventRaiser;
            this.parent = parent;

            this.handleFactory = handleFactory;

            // Subscribed here and only unsubscribed in Dispose, so an undisposed cache keeps
            // receiving events.
            this.deviceCommunication.ConnectionChanged += this.DeviceCommunication_ConnectionChanged;
        }

        #endregion

        #region Public Properties

        /// <inheritdoc />
        public IEnumerable<IConnectionCacheEntry> Connections
        {
            get
            {
                // Because this is an iterator, the read lock is taken when enumeration starts and
                // is held until it ends or the enumerator is disposed. With the default
                // no-recursion policy, calling a write-locking method from inside the loop on the
                // same thread throws.
                this.readerWriterLock.EnterReadLock();

                try
                {
                    foreach (var connection in this.connections.Values)
                    {
                        yield return connection;
                    }
                }
                finally
                {
                    this.readerWriterLock.ExitReadLock();
                }
            }
        }

        #endregion

        #region Public Methods and Operators

        /// <inheritdoc />
        public async Task<IConnectionInfo[]> AutoFillAsync(ClientHandle client, string? path = null)
        {
            // An empty client is rejected before any scan is started.
            if (client.IsEmpty)
            {
                throw new EmptyApplicationHandleException();
            }

            this.log.Create(nameof(this.AutoFillAsync)).Level(LogLevel.INFO).Text(this.ToString).Text(TextData.LogConnectionCacheStartAutoFill).Write();
            // The scan is awaited before the write lock is taken, so slow device I/O does not
            // block readers; the lock covers only registration of the results.
            IEnumerable<IConnectionAddress> scanForAddresses = await this.deviceCommunication.ScanForAddresses(path).ConfigureAwait(false);
            this.readerWriterLock.EnterWriteLock();

            try
            {
                // ToArray forces the lazy Select to run while the write lock is held. If the scan
                // yields the same address twice, the second call registers the client again on the
                // same entry, and that entry appears twice.
                IConnectionCacheEntry[] cacheEntries = scanForAddresses.Select(a => this.CheckCreate(a, client)).ToArray();
                // Entries that do not implement IConnectionInfo are dropped from the result,
                // although they stay cached.
                return cacheEntries.OfType<IConnectionInfo>().ToArray();
            }
            finally
            {
                // Runs in finally, so the end message is logged even when CheckCreate throws.
                this.log.Create(nameof(this.AutoFillAsync)).Level(LogLevel.INFO).Text(this.ToString).Text(TextData.LogConnectionCacheEndAutoFill).Write();
                this.readerWriterLock.ExitWriteLock();
            }
        }

        /// <inheritdoc />
        public IConnectionCacheEntry CreateConnection(string addressRaw, ClientHandle client)
        {
            this.readerWriterLock.EnterWriteLock();

            try
            {
                // Parsing runs under the write lock; a parse exception propagates after finally
                // releases the lock.
                IConnectionAddress address = this.deviceCommunication.ParseConnectionAddress(addressRaw);
                return this.CheckCreate(address, client);
            }
            finally
            {
                this.readerWriterLock.ExitWriteLock();
            }
        }

        /// <inheritdoc />
        public void Dispose()
        {
            this.deviceCommunication.ConnectionChanged -= this.DeviceCommunication_ConnectionChanged;
        }

        /// <inheritdoc />
        public IConnectionCacheEntry Get(ConnectionHandle handle)
        {
            this.readerWriterLock.EnterReadLock();

            try
            {
                // An unknown handle throws rather than yielding null, unlike Remove, which ignores
                // it.
                if (!this.connections.TryGetValue(handle, out IConnectionCacheEntry connection))
                {
                    throw new InvalidOperationException(string.Format(TextData.ErrorInvalidItemConnectionHandle, handle));
                }

                return connection;
            }
            finally
            {
                this.readerWriterLock.ExitReadLock();
            }
        }

        /// <inheritdoc />
        public void Remove(ConnectionHandle handle, ClientHandle client)
        {
            if (client.IsEmpty)
            {
                throw new EmptyApplicationHandleException();
            }

            this.readerWriterLock.EnterWriteLock();

            try
            {
                // An unknown handle is silently ignored, so removing the same handle twice does
                // nothing the second time.
                if (!this.connections.TryGetValue(handle, out IConnectionCacheEntry connectionCacheEntry))
                {
                    return;
                }

                this.log.Create(nameof(this.Remove)).Level(LogLevel.INFO).Text(this.ToString).Text(TextData.LogConnectionCacheRemoveConnection, handle, client).Write();

                bool keepConnection;
                // The entry reports whether other clients still use it; only then is it kept.
                connectionCacheEntry.UnRegisterClient(client, out keepConnection);
                // This client's items on the connection are removed even when the connection
                // itself is kept.
                this.itemCache.RemoveByConnection(handle, client);

                if (keepConnection)
                {
                    return;
                }

                // The entry is disposed and removed from the dictionary first, and only then is
                // the handle value released, so it cannot be reissued while still a key.
                this.connections[handle].Dispose();
                this.connections.Remove(handle);
                this.handleFactory.Release(handle.Value);
            }
            finally
            {
                this.readerWriterLock.ExitWriteLock();
            }
        }

        /// <inheritdoc />
        public override string ToString() => string.Format(TextData.ToStringConnectionCache, this.parent.Info.Handle);

        /// <summary>
        /// Expects the caller to hold the write lock, because it reads and changes the dictionary;
        /// both callers take it.
        /// </summary>
        private IConnectionCacheEntry CheckCreate(IConnectionAddress address, ClientHandle client)
        {
            // For CreateConnection this is the only client check, and it runs after the address
            // has already been parsed.
            if (client.IsEmpty)
            {
                throw new EmptyApplicationHandleException();
            }

            this.log
                .Create(nameof(this.CheckCreate))
                .Level(LogLevel.INFO)
                .Text(this.ToString)
                .Text(TextData.LogConnectionCacheStartCreateConnection, address, client)
                .Write();

            // Linear scan by address equality. For example, if two raw strings parse to equal
            // addresses, the second call returns the first entry and its handle instead of
            // creating a new one.
            IConnectionCacheEntry? exisiting = this.connections.Values.FirstOrDefault(e => e.Address.Equals(address));
            if (exisiting is not null)
            {
                this.log
                    .Create(nameof(this.CheckCreate))
                    .Level(LogLevel.INFO)
                    .Text(this.ToString)
                    .Text(TextData.LogConnectionCacheConnectionExists, address)
                    .Write();

                exisiting.RegisterClient(client);
                return exisiting;
            }

            // A handle value is consumed only when no entry with an equal address exists.
            var handle = new ConnectionHandle(this.handleFactory.GetNext());
            var created = new ConnectionCacheEntry(handle, address, this.deviceCommunication, this.log, this.parent, this.cacheEventRaiser);

            this.log
                .Create(nameof(this.CheckCreate))
                .Level(LogLevel.INFO)
                .Text(this.ToString)
                .Text(TextData.LogConnectionCacheConnectionCreated, address, handle)
                .Write();

            // The client is registered before the entry becomes visible in the dictionary.
            created.RegisterClient(client);

            this.connections.Add(handle, created);
            return created;
        }

        /// <summary>
        /// Runs on whatever thread the device module raises the event on, so it takes the lock
        /// itself.
        /// </summary>
        private void DeviceCommunication_ConnectionChanged(object sender, DeviceConnectionChangedEventArgs e)
        {
            // Events whose channel differs from the parent channel's handle are ignored.
            if (!e.Channel.Equals(this.parent.Handle))
            {
                return;
            }

            this.readerWriterLock.EnterReadLock();
            IConnectionCacheEntry connection;
            try
            {
                // SingleOrDefault would throw on two equal addresses; CheckCreate's reuse of
                // existing entries prevents that.
                connection = this.connections.Values.SingleOrDefault(c => c.Address.Equals(e.Address));
            }
            finally
            {
                this.readerWriterLock.ExitReadLock();
            }
            if (connection is null)
            {
                return;
            }

            // Called after the read lock is released, so the entry handles the change without the
            // cache lock held. A concurrent Remove may already have disposed it.
            connection.SetConnectionChanged(e);
        }

        #endregion
    }
}
