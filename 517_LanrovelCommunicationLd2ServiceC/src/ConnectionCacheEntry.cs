/*
 * Counts how many clients are using one device connection. Each registered client handle is
 * tracked as open or closed in a shared dictionary. The transport is connected when the first
 * client opens and disconnected when the last open client closes. A client should be registered
 * before OpenAsync and Close, and unregistering reports whether any clients remain. Connection
 * events from the device overwrite every client's state. SetIsOpen keeps an atomic connected flag
 * and raises a cache connection-changed event only when that flag actually flips. The file access
 * is created on first request and disposed with the entry.
 */
namespace Lanrovel.Communication.Ld2.Service.Core.Cache.Legacy;

using Contracts.Cache;
using Contracts.Devices.FileAccess;
using Contracts.EventHub;
using Ld2.Service.Contracts;
using Ld2.Service.Contracts.Devices;
using Ld2.Service.Contracts.Handles;
using Logging.Contracts;

public class ConnectionCacheEntry : IConnectionCacheEntry
{
    #region Fields

    private readonly ICacheEventHub cacheEventRaiser;
    private readonly IDeviceCommunication deviceCommunication;
    private readonly Lazy<IFileAccess> fileAccess;
    private readonly ILog log;
    /// <summary>
    /// Holds each client's state, and is also the lock object for every read and write of this map,
    /// including those in LogUsages.
    /// </summary>
    private readonly Dictionary<ClientHandle, UsageState> usages = new();

    /// <summary>
    /// Set to 1 while the transport is connected and 0 otherwise. SetIsOpen swaps it with
    /// Interlocked.Exchange, so concurrent callers see each transition exactly once.
    /// </summary>
    private int connectedToDevice;

    #endregion

    #region Constructors

    public ConnectionCacheEntry(ConnectionHandle handle, IConnectionAddress  address, IDeviceCommunication deviceCommunication, ILog log, IChannelCacheEntry channel, ICacheEventHub cacheEventRaiser)
    {
        this.Handle = handle;
        this.Address = address;
        this.deviceCommunication = deviceCommunication;
        this.log = log;
        this.Channel = channel;
        this.cacheEventRaiser = cacheEventRaiser;

        // The file access is fetched from the device only when GetFileAccess is first called.
        // Dispose checks IsValueCreated so it never creates the access just to dispose it.
        this.fileAccess = new Lazy<IFileAccess>(() => new FileAccess(deviceCommunication.GetFileAccess(address)));
    }

    #endregion

    #region Enums

    private enum UsageState
    {
        IsOpen = 0,
        IsClosed = 1
    }

    #endregion

    #region Properties

    public IConnectionAddress Address { get; }

    public IChannelCacheEntry Channel { get; }

    public ConnectionHandle Handle { get; }

    public bool IsConnectedToDevice
    {
        // True while the atomic flag holds 1.
        get => this.connectedToDevice > 0;
    }

    public bool IsFileAccessSupported
    {
        get { return true; }
    }

    #endregion

    #region Public Methods and Operators

    /// <summary>
    /// Marks the client closed, and disconnects only when this client was open and every registered
    /// client is now closed. Example: A is open and B is closed; Close(A) leaves both closed, so
    /// the address is disconnected. Closing an unknown or already closed handle changes nothing and
    /// never disconnects.
    /// </summary>
    public void Close(ClientHandle handle)
    {
        bool isClosed = false;

        lock (this.usages)
        {
            if (this.usages.TryGetValue(handle, out UsageState state) && state == UsageState.IsOpen)
            {
                this.usages[handle] = UsageState.IsClosed;
                isClosed = this.usages.Values.All(x => x == UsageState.IsClosed);
            }
        }

        ILogExpression row = this
                             .log
                             .Create()
                             .Level(LogLevel.Trace)
                             .Text(this.ToString)
                             .Text(TextData.LogConnectionCacheEntryClose, handle, isClosed)
            ;

        this.LogUsages(row);
        row.Write();

        if (!isClosed)
        {
            return;
        }

        // At this point all clients are NOT interested anymore -> close
        this.deviceCommunication.Disconnect(this.Address);
        // Clears the connected flag after disconnecting; the event is raised only if the flag was
        // set.
        this.SetIsOpen(false, false);
    }

    public void Dispose()
    {
        if (this.fileAccess.IsValueCreated)
        {
            this.fileAccess.Value.Dispose();
        }
    }

    public IFileAccess GetFileAccess() => this.fileAccess.Value;

    /// <summary>
    /// Connects only when the requesting handle is registered and closed, and every other client is
    /// closed too. Otherwise the handle is marked open and true is returned at once; an
    /// unregistered handle is added as open this way without connecting. Example: A is open and B
    /// is closed, so OpenAsync(B) sets B open with no connect.
    /// </summary>
    public async Task<bool> OpenAsync(ClientHandle handle)
    {
        bool isOpenAttemptNecessary;
        lock (this.usages)
        {
            isOpenAttemptNecessary = this.usages.TryGetValue(handle, out UsageState state) && state == UsageState.IsClosed &&
                                     this.usages.Values.All(x => x == UsageState.IsClosed);
            if (!isOpenAttemptNecessary)
            {
                this.usages[handle] = UsageState.IsOpen;
            }
        }

        ILogExpression row = this
                             .log
                             .Create()
                             .Level(LogLevel.Trace)
                             .Text(this.ToString)
                             .Text(TextData.LogConnectionCacheEntryOpen, handle, isOpenAttemptNecessary)
            ;

        this.LogUsages(row);
        row.Write();

        if (!isOpenAttemptNecessary)
        {
            return true;
        }

        try
        {
            // Try to open transport layer (TCP, E2E, Serial, ...)
            bool isOpened = await this.deviceCommunication.ConnectAsync(this.Address).ConfigureAwait(false);
            // Records the connect result even on failure, so a failed attempt leaves the flag
            // cleared and the handle closed, and a later OpenAsync tries again.
            this.SetIsOpen(isOpened, false);

            if (!isOpened)
            {
                return false;
            }

            // The handle is marked open only after a successful connect, so the map never shows it
            // open after a failed attempt.
            lock (this.usages)
            {
                this.usages[handle] = UsageState.IsOpen;
            }

            return true;
        }
        catch
        {
            // On an exception the flag is cleared and the exception is rethrown unchanged.
            this.SetIsOpen(false, false);
            throw;
        }
    }

    /// <summary>
    /// Adds the handle as closed; registering the same handle twice keeps its existing state.
    /// </summary>
    public void RegisterClient(ClientHandle handle)
    {
        ILogExpression row = this
                             .log
                             .Create()
                             .Level(LogLevel.Trace)
                             .Text(this.ToString)
                             .Text(TextData.LogConnectionCacheEntryAddClient, handle)
            ;

        lock (this.usages)
        {
            if (!this.usages.ContainsKey(handle)) this.usages.Add(handle, UsageState.IsClosed);
        }

        this.LogUsages(row);
        row.Write();
    }

    /// <summary>
    /// Applies a connection change reported by the device to every registered client, then updates
    /// the flag. The exchanged-device value is passed on to the raised event.
    /// </summary>
    public void SetConnectionChanged(DeviceConnectionChangedEventArgs e)
    {
        ILogExpression row = this
                             .log
                             .Create()
                             .Level(LogLevel.Info)
                             .Text(this.ToString)
                             .Text(TextData.LogConnectionCacheConnectionChangedEvent, e.Address, e.Channel, e.IsOpen)
                             .StartSpan();
        try
        {
            lock (this.usages)
            {
                UsageState state = e.IsOpen ? UsageState.IsOpen : UsageState.IsClosed;
                // Iterates a snapshot of the keys so the values can be reassigned inside the loop.
                foreach (ClientHandle h in this.usages.Keys.ToArray())
                {
                    // just change the connection state IF the client is already registered
                    this.usages[h] = state;
                }
            }

            this.LogUsages(row);

            this.SetIsOpen(e.IsOpen, e.IsExchangedDevice);
        }
        finally
        {
            row.Write();
        }
    }

    public override string ToString() => string.Format(TextData.ToStringConnectionCacheEntry, this.Address, this.Handle, this.IsConnectedToDevice);

    /// <summary>
    /// Removes the client whatever its state. isStillInUse is true when any client remains
    /// registered, whether open or closed.
    /// </summary>
    public void UnRegisterClient(ClientHandle handle, out bool isStillInUse)
    {
        ILogExpression row = this
                             .log
                             .Create()
                             .Level(LogLevel.Trace)
                             .Text(this.ToString);

        lock (this.usages)
        {
            bool removed = this.usages.Remove(handle);
            isStillInUse = this.usages.Any();
            row.Text(TextData.LogConnectionCacheEntryRemoveClient, handle, removed, isStillInUse);
        }

        this.LogUsages(row);
        row.Write();
    }

    #endregion

    #region Methods

    /// <summary>
    /// Adds the client count and one field per client to the log row. It takes the map lock itself,
    /// so callers invoke it outside their own locked sections.
    /// </summary>
    private void LogUsages(ILogExpression row)
    {
        lock (this.usages)
        {
            row.Set("ClientCount", this.usages.Count);
            foreach (KeyValuePair<ClientHandle, UsageState> state in this.usages)
            {
                row.Set($"State_{this.Address}_{state.Key}", state.Value);
            }
        }
    }

    /// <summary>
    /// Stores the new flag atomically and compares it with the old value. RaiseConnectionChanged is
    /// called with the channel and connection handles only when the value differs, so repeated
    /// calls with the same state produce a single event.
    /// </summary>
    private void SetIsOpen(bool isOpen, bool isExchanged)
    {
        ILogExpression row = this.log.Create().Level(LogLevel.Trace).Text(this.ToString).StartSpan();
        int newState = isOpen ? 1 : 0;
        int oldState = Interlocked.Exchange(ref this.connectedToDevice, newState);
        bool isChanged = oldState != newState;
        if (isChanged)
        {
            this.cacheEventRaiser.RaiseConnectionChanged(this.Channel.Handle, this.Handle, isOpen, isExchanged);
        }

        row.Text(TextData.LogConnectionCacheRaiseConnectionChanged, isOpen, isExchanged, isChanged).Write();
    }

    #endregion
}
