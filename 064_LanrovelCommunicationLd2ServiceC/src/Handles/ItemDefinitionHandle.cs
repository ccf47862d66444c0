/*
 * Int-backed item definition handle with equality, hash and text taken from Value. Unlike
 * ChannelHandle or FileHandle, it offers no IsEmpty test, so callers compare Value themselves.
 */
namespace Lanrovel.Communication.Ld2.Service.Contracts.Handles;

/// <summary>
/// Number that names one object of the service; 0 stands for none.
/// </summary>
public readonly struct ItemDefinitionHandle : IEquatable<ItemDefinitionHandle>
{
    public ItemDefinitionHandle(int value)
    {
        Value = value;
    }

    public int Value { get; }

    public bool Equals(ItemDefinitionHandle other) => Value == other.Value;

    public override bool Equals(object? obj) => obj is ItemDefinitionHandle other && Equals(other);

    public override int GetHashCode() => Value;

    public static bool operator ==(ItemDefinitionHandle left, ItemDefinitionHandle right) => left.Equals(right);

    public static bool operator !=(ItemDefinitionHandle left, ItemDefinitionHandle right) => !left.Equals(right);

    public override string ToString() => Value.ToString();
}
