/*
 * Immutable pairing of an item's address with the data type and byte length used to access it.
 */
namespace Lanrovel.Communication.Ld2.Service.Contracts.Handles;

public class ItemAddressWithDataType
{
    public ItemAddressWithDataType(ItemAddress address, ItemDataType dataType, int byteLength)
    {
        Address = address;
        DataType = dataType;
        ByteLength = byteLength;
    }

    public ItemAddress Address { get; }

    public ItemDataType DataType { get; }

    public int ByteLength { get; }
}
