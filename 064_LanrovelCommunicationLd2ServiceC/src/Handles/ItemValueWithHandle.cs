namespace Lanrovel.Communication.Ld2.Service.Contracts.Handles;

/// <summary>
/// A changed value as a client sees it, named by the client's item handle.
/// </summary>
public class ItemValueWithHandle : ItemValue
{
    public ItemValueWithHandle(object? value, ItemHandle handle, ItemDataType dataType, ErrorCode error)
        : base(value, dataType, error)
    {
        Handle = handle;
    }

    public ItemHandle Handle { get; }
}
