/*
 * Wraps a uint device result code with value equality, a hash and hex text, and names the success
 * code None.
 */
namespace Lanrovel.Communication.Ld2.Service.Contracts.Handles;

/// <summary>
/// Result code of a device access; 0 means success, any other value is an error.
/// </summary>
public readonly struct ErrorCode : IEquatable<ErrorCode>
{
    public static readonly ErrorCode None = new(0);

    public ErrorCode(uint value)
    {
        Value = value;
    }

    public uint Value { get; }

    public bool IsError => Value != 0;

    public bool Equals(ErrorCode other) => Value == other.Value;

    public override bool Equals(object? obj) => obj is ErrorCode other && Equals(other);

    /// <summary>
    /// The cast keeps all 32 bits, so codes at or above 0x80000000 give negative hashes, while
    /// equal codes still hash the same.
    /// </summary>
    public override int GetHashCode() => (int)Value;

    public static bool operator ==(ErrorCode left, ErrorCode right) => left.Equals(right);

    public static bool operator !=(ErrorCode left, ErrorCode right) => !left.Equals(right);

    /// <summary>
    /// Always eight uppercase hex digits after 0x; for example, 255 prints as 0x000000FF and None
    /// as 0x00000000.
    /// </summary>
    public override string ToString() => "0x" + Value.ToString("X8");
}
