/*
 * Declares a channel's link to devices: configuration, connecting and disconnecting, scanning,
 * file access, and item reads and writes. Most calls take an IConnectionAddress, which comes from
 * ParseConnectionAddress or ScanForAddresses. A caller therefore gets an address before it
 * connects, reads, writes or opens file access.
 */
using Lanrovel.Communication.Ld2.Service.Contracts.Config;
using Lanrovel.Communication.Ld2.Service.Contracts.Devices.FileAccess;
using Lanrovel.Communication.Ld2.Service.Contracts.Handles;
using Lanrovel.Communication.Ld2.Shared.Contracts;

namespace Lanrovel.Communication.Ld2.Service.Contracts.Devices;

public interface IDeviceCommunication: IDisposable
{
    event EventHandler<DeviceConnectionChangedEventArgs>? ConnectionChanged;

    int AverageReadDurationMs { get; }

    ChannelInfo Info { get; }

    bool Configure(IDriverCommonConfiguration config);

    Task ConfigureAsync(IReadOnlyDictionary<string, object> data);
    
    Task<bool> ConnectAsync(IConnectionAddress address);

    void Disconnect(IConnectionAddress address);

    IDeviceFileAccess GetFileAccess(IConnectionAddress address);

    IConnectionAddress ParseConnectionAddress(string address);

    /// <summary>
    /// In the single read, the caller gives the data type and byte length. The batch overload below
    /// carries the type inside each address instead.
    /// </summary>
    Task<ItemValue> ReadAsync(IConnectionAddress connectionAddress, ItemDataType dataType, ItemAddress adr, int byteLength);

    Task<ItemValue[]> ReadAsync(IConnectionAddress connectionAddress, ItemAddressWithDataType[] adr);

    Task<ISettings[]> ScanExtendedAsync();

    Task<IConnectionAddress[]> ScanForAddresses(string? scanPath = null);

    Task<ErrorCode> WriteAsync(IConnectionAddress connectionAddress, ItemAddress adr, ItemValue value, int byteLength);

    Task<ErrorCode> WriteAsync(IConnectionAddress connectionAddress, ItemAddressWithValue[] items);
}
