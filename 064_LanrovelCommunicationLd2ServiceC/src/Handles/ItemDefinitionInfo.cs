/*
 * Immutable description of an item definition: its address, data type, assigned handle and byte
 * length.
 */
namespace Lanrovel.Communication.Ld2.Service.Contracts.Handles;

public class ItemDefinitionInfo
{
    public ItemDefinitionInfo(ItemAddress address, ItemDataType dataType, ItemDefinitionHandle handle, int byteLength)
    {
        Address = address;
        DataType = dataType;
        Handle = handle;
        ByteLength = byteLength;
    }

    public ItemAddress Address { get; }

    public ItemDataType DataType { get; }

    public ItemDefinitionHandle Handle { get; }

    public int ByteLength { get; }
}
