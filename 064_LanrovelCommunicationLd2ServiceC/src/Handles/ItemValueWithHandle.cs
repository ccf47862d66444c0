namespace Lanrovel.Communication.Ld2.Service.Contracts.Handles;

/// <summary>
/// A changed value as a client sees it, named by the client's item handle.
/// </summary>
public class ItemValueWithHandle
{
    public ItemValueWithHandle(object? value, ItemHandle handle, ItemDataType dataType, ErrorCode error)
    {
        Value = value;
        Handle = handle;
        DataType = dataType;
        Error = error;
    }

    public object? Value { get; }

    public ItemHandle Handle { get; }

    public ItemDataType DataType { get; }

    public ErrorCode Error { get; }
}
