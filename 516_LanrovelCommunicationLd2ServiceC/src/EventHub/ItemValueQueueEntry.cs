/*
 * Immutable bundle of client, item and changed value. EnqueueDataChangedEvent builds it before
 * resolving the channel from the value's Channel handle.
 */
using Lanrovel.Communication.Ld2.Service.Contracts.Cache;
using Lanrovel.Communication.Ld2.Service.Contracts.Handles;


namespace Lanrovel.Communication.Ld2.Service.Core.EventHub;
internal class ItemValueQueueEntry
{
    public ItemValueQueueEntry(ClientHandle client, ItemHandle item, ItemValueChangedData data)
    {
        this.Client = client;
        this.Item = item;
        this.Data = data;
    }
    public ClientHandle Client
    {
        get;
    }
    /// <summary>
    /// Supplies the channel handle, value, data type and error used for the push.
    /// </summary>
    public ItemValueChangedData Data
    {
        get;
    }
    public ItemHandle Item
    {
        get;
    }
}
