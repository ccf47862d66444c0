/*
 * Declares the contracts of a layered cache: a channel cache holds channel entries, and each
 * channel entry has a connection cache, an item cache and one view per client. Connection entries
 * keep a register of clients and can hand out exclusive file access. The item cache turns
 * configurations into definitions per connection and client, creates items from those definitions
 * and groups them through IItemGroupWrapper. Factories build each layer from the device
 * communication; the connection cache factory takes the parent channel entry and an existing item
 * cache, so the item cache has to be built first.
 */
using Lanrovel.Communication.Ld2.Service.Contracts.Devices;
using Lanrovel.Communication.Ld2.Service.Contracts.Devices.FileAccess;
using Lanrovel.Communication.Ld2.Service.Contracts.Handles;
using Lanrovel.Communication.Ld2.Shared.Contracts;

namespace Lanrovel.Communication.Ld2.Service.Contracts.Cache;

public interface IHandleFactory
{
    int GetNext();

    void Release(int val);
}

public interface IChannelCache
{
    IEnumerable<IChannelCacheEntry> Channels { get; }

    /// <summary>
    /// Closes one client across the whole channel cache; the per-entry variant on
    /// IChannelCacheEntry also takes a reason text.
    /// </summary>
    Task CloseClientAsync(ClientHandle client);

    IChannelCacheEntry Get(ChannelHandle handle, ClientHandle client);

    IChannelCacheEntry Get(ChannelHandle handle);

    Task<DriverCommandResult> RunCommand(DriverCommand command);
}

public interface IChannelCacheEntry : IDisposable
{
    IConnectionCache ConnectionCache { get; }

    ChannelHandle Handle { get; }

    ChannelInfo Info { get; }

    IItemCache ItemCache { get; }

    IChannelCache ParentCache { get; }

    IEnumerable<IChannelCacheView> Views { get; }

    Task CloseClientAsync(ClientHandle clientHandle, string reason);

    Task Configure(IReadOnlyDictionary<string, object> data);

    void CreateView(ClientHandle handle);

    IChannelCacheView GetView(ClientHandle handle);

    /// <summary>
    /// Opening a client yields its view of the channel entry; CreateView, GetView and TryGetView
    /// also address views by client handle.
    /// </summary>
    Task<IChannelCacheView> OpenClientAsync(ClientHandle clientHandle);

    Task<ISettings[]> ScanAsync();

    /// <summary>
    /// Follows the Try pattern: a false return means no view was found for the handle, and view is
    /// then not to be used.
    /// </summary>
    bool TryGetView(ClientHandle handle, out IChannelCacheView view);
}

public interface IChannelCacheView
{
    ClientHandle ClientHandle { get; }

    /// <summary>
    /// Held per view, and each view belongs to one client handle, so clients switch data-changed
    /// events independently.
    /// </summary>
    bool DataChangedEventsEnabled { get; set; }

    IChannelCacheEntry Parent { get; }

    ChannelStateType State { get; }
}

public interface IChannelCacheEntryFactory
{
    IChannelCacheEntry Create(IChannelCache parent, IDeviceCommunication deviceCommunication);
}

public interface IConnectionInfo
{
    IConnectionAddress Address { get; }

    ConnectionHandle Handle { get; }

    bool IsConnectedToDevice { get; }

    bool IsFileAccessSupported { get; }
}

public interface IConnectionCache : IDisposable
{
    IEnumerable<IConnectionCacheEntry> Connections { get; }

    /// <summary>
    /// path is optional and defaults to null; the result is connection info, not cache entries.
    /// </summary>
    Task<IConnectionInfo[]> AutoFillAsync(ClientHandle client, string? path = null);

    IConnectionCacheEntry CreateConnection(string addressRaw, ClientHandle client);

    IConnectionCacheEntry Get(ConnectionHandle handle);

    void Remove(ConnectionHandle handle, ClientHandle client);
}

public interface IConnectionCacheEntry : IConnectionInfo, IDisposable
{
    IChannelCacheEntry Channel { get; }

    void Close(ClientHandle handle);

    IFileAccess GetFileAccess();

    Task<bool> OpenAsync(ClientHandle handle);

    void RegisterClient(ClientHandle handle);

    void SetConnectionChanged(DeviceConnectionChangedEventArgs e);

    /// <summary>
    /// The out flag reports whether the entry is still in use once this client is unregistered.
    /// </summary>
    void UnRegisterClient(ClientHandle handle, out bool isStillInUse);
}

public interface IConnectionCacheFactory
{
    IConnectionCache Create(IChannelCacheEntry parent, IDeviceCommunication deviceCommunication, IItemCache itemCache);
}

/// <summary>
/// Device file access that one client at a time may hold.
/// </summary>
public interface IFileAccess : IDisposable
{
    ClientHandle CurrentOwner { get; }

    TimeSpan ReservationTime { get; set; }

    /// <summary>
    /// A client asks for the device file access here; CurrentOwner names the client that holds it.
    /// </summary>
    Task<IDeviceFileAccess> RequestByClient(ClientHandle client);
}

public interface IItemCache : IDisposable
{
    IItemGroupWrapper ItemGroups { get; }

    bool IsAnyClientConnected { get; }

    IEnumerable<IItemCacheDefinitionEntry> CreateDefinitions(IConnectionCacheEntry connection, ClientHandle clientHandle, ItemDefinitionConfiguration[] configs);

    /// <summary>
    /// Each result pairs a created item handle with the definition entry it reads through; the
    /// items are created in the group given by groupHandle.
    /// </summary>
    Task<ItemCacheCreateItemsResult[]> CreateItemsAsync(ItemDefinitionHandle[] handlesOfDefinition, ItemGroupHandle groupHandle, ClientHandle clientHandle);

    IItemCacheDefinitionEntry GetDefinition(ItemDefinitionHandle handle);

    /// <summary>
    /// Looks up a definition from an item handle, the counterpart of the ItemDefinitionHandle
    /// overload.
    /// </summary>
    IItemCacheDefinitionEntry GetDefinition(ItemHandle itemHandle);

    IEnumerable<ItemCacheCreateItemsResult> GetDefinitions(IEnumerable<ItemHandle> itemHandles);

    Task<IItemCacheDefinitionEntry[]> ReadAllItemsAsync(IEnumerable<ItemDefinitionHandle> handles);

    void RemoveByConnection(ConnectionHandle handle, ClientHandle clientHandle);

    void RemoveDefinitions(IEnumerable<ItemDefinitionHandle> handles, ClientHandle clientHandle);

    ItemHandle[] RemoveItems(ItemHandle[] handles);

    void RemoveItemsOfClient(ClientHandle client);

    Task WriteValuesAsync(IEnumerable<ItemValueWithHandle> values);

    Task WriteValuesAsync(IEnumerable<ItemDefinitionAndValue> values);
}

public interface IItemCacheFactory
{
    IItemCache Create(IDeviceCommunication deviceCommunication);
}

public interface IItemCacheDefinitionEntry
{
    int AverageReadDuration { get; }

    IConnectionCacheEntry Connection { get; }

    ErrorCode Error { get; }

    ItemDefinitionHandle Handle { get; }

    bool HasValue { get; }

    ItemDefinitionInfo Info { get; }

    object Value { get; }

    long ValueStamp { get; }

    Task<ItemValue> ReadValueAsync();

    Task SetChangedValueAsync(ItemValue nv, bool forceEvent = false);

    Task WriteValueAsync(ItemDataType dataType, object val);
}

public interface IItemGroupWrapper
{
    void Assign(ItemGroupHandle handle, ItemHandle[] handles);

    void Close(ItemGroupHandle handle);

    int CountItems(ItemGroupHandle handle);

    /// <summary>
    /// A group is created for one client with a start time, an interval and whether it starts
    /// enabled; Rebase later takes a new DateTime and SetTime a new TimeSpan.
    /// </summary>
    ItemGroupHandle Create(ClientHandle client, DateTime start, TimeSpan interval, bool enabled);

    void Enable(ItemGroupHandle handle, bool isEnabled);

    void Rebase(ItemGroupHandle handle, DateTime time);

    void SetTime(ItemGroupHandle handle, TimeSpan time);

    void UnAssign(ItemGroupHandle handle, ItemHandle[] handles);
}

/// <summary>
/// An item created for a client, with the definition entry it reads through.
/// </summary>
public class ItemCacheCreateItemsResult
{
    /// <summary>
    /// Stores both arguments as given, without null checks.
    /// </summary>
    public ItemCacheCreateItemsResult(IItemCacheDefinitionEntry entry, ItemHandle handle)
    {
        Entry = entry;
        Handle = handle;
    }

    public IItemCacheDefinitionEntry Entry { get; }

    public ItemHandle Handle { get; }
}
