namespace Lanrovel.Communication.Ld2.Service.Contracts.Handles;

/// <summary>
/// What a client asks for when it defines an item: where it is and how it is read.
/// </summary>
public class ItemDefinitionConfiguration
{
    public ItemAddress Address { get; set; }

    public ItemDataType DataType { get; set; }

    public int ByteLength { get; set; }
}
