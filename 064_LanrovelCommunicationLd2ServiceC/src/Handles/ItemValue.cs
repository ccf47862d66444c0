namespace Lanrovel.Communication.Ld2.Service.Contracts.Handles;

/// <summary>
/// A value read from or written to the device, with its type and result code.
/// </summary>
public class ItemValue
{
    public ItemValue(object? value, ItemDataType dataType, ErrorCode error)
    {
        Value = value;
        DataType = dataType;
        Error = error;
    }

    public object? Value { get; }

    public ItemDataType DataType { get; }

    public ErrorCode Error { get; }

    public override string ToString() => $"{Value} ({DataType}, {Error})";
}
