namespace Lanrovel.Communication.Ld2.Service.Contracts.Handles;

/// <summary>
/// A new value of an item definition, as it is queued for the clients.
/// </summary>
public class ItemValueChangedData
{
    public ItemValueChangedData(ChannelHandle channel, ItemDefinitionHandle definition, ItemDataType dataType, object? value, ErrorCode error)
    {
        Channel = channel;
        Definition = definition;
        DataType = dataType;
        Value = value;
        Error = error;
    }

    public ChannelHandle Channel { get; }

    public ItemDefinitionHandle Definition { get; }

    public ItemDataType DataType { get; }

    public object? Value { get; }

    public ErrorCode Error { get; }
}
