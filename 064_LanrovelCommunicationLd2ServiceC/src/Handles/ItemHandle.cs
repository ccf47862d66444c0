/*
 * Int-backed item handle whose equality, hash code and text all come from Value. It offers no
 * IsEmpty test.
 */
namespace Lanrovel.Communication.Ld2.Service.Contracts.Handles;

/// <summary>
/// Number that names one object of the service; 0 stands for none.
/// </summary>
public readonly struct ItemHandle : IEquatable<ItemHandle>
{
    public ItemHandle(int value)
    {
        Value = value;
    }

    public int Value { get; }

    public bool Equals(ItemHandle other) => Value == other.Value;

    public override bool Equals(object? obj) => obj is ItemHandle other && Equals(other);

    public override int GetHashCode() => Value;

    public static bool operator ==(ItemHandle left, ItemHandle right) => left.Equals(right);

    public static bool operator !=(ItemHandle left, ItemHandle right) => !left.Equals(right);

    public override string ToString() => Value.ToString();
}
