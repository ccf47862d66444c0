/*
 * Int-backed connection handle whose Value alone decides equality, hash and text, so it can key
 * dictionaries with no custom comparer.
 */
namespace Lanrovel.Communication.Ld2.Service.Contracts.Handles;

/// <summary>
/// Number that names one object of the service; 0 stands for none.
/// </summary>
public readonly struct ConnectionHandle : IEquatable<ConnectionHandle>
{
    public ConnectionHandle(int value)
    {
        Value = value;
    }

    public int Value { get; }

    /// <summary>
    /// Both new ConnectionHandle(0) and default(ConnectionHandle) are empty.
    /// </summary>
    public bool IsEmpty => Value == 0;

    public bool Equals(ConnectionHandle other) => Value == other.Value;

    public override bool Equals(object? obj) => obj is ConnectionHandle other && Equals(other);

    public override int GetHashCode() => Value;

    public static bool operator ==(ConnectionHandle left, ConnectionHandle right) => left.Equals(right);

    public static bool operator !=(ConnectionHandle left, ConnectionHandle right) => !left.Equals(right);

    public override string ToString() => Value.ToString();
}
