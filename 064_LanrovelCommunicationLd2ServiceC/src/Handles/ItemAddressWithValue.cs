/*
 * Immutable pairing of an item's address with a value and that value's byte length.
 */
namespace Lanrovel.Communication.Ld2.Service.Contracts.Handles;

public class ItemAddressWithValue
{
    public ItemAddressWithValue(ItemAddress address, ItemValue value, int byteLength)
    {
        Address = address;
        Value = value;
        ByteLength = byteLength;
    }

    public ItemAddress Address { get; }

    public ItemValue Value { get; }

    public int ByteLength { get; }
}
