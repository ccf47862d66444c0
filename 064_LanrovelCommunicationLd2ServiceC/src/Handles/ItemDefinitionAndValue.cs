/*
 * Immutable pairing of an item definition handle with a value for it.
 */
namespace Lanrovel.Communication.Ld2.Service.Contracts.Handles;

public class ItemDefinitionAndValue
{
    public ItemDefinitionAndValue(ItemDefinitionHandle handle, ItemValue value)
    {
        Handle = handle;
        Value = value;
    }

    public ItemDefinitionHandle Handle { get; }

    public ItemValue Value { get; }
}
