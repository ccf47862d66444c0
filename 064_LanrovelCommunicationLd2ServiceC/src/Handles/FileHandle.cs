/*
 * Int-backed file handle: equality, hash code and text depend only on Value, so handles from the
 * same number match as keys.
 */
namespace Lanrovel.Communication.Ld2.Service.Contracts.Handles;

/// <summary>
/// Number that names one object of the service; 0 stands for none.
/// </summary>
public readonly struct FileHandle : IEquatable<FileHandle>
{
    public FileHandle(int value)
    {
        Value = value;
    }

    public int Value { get; }

    /// <summary>
    /// A default(FileHandle) also has Value 0 and counts as empty.
    /// </summary>
    public bool IsEmpty => Value == 0;

    public bool Equals(FileHandle other) => Value == other.Value;

    public override bool Equals(object? obj) => obj is FileHandle other && Equals(other);

    public override int GetHashCode() => Value;

    public static bool operator ==(FileHandle left, FileHandle right) => left.Equals(right);

    public static bool operator !=(FileHandle left, FileHandle right) => !left.Equals(right);

    public override string ToString() => Value.ToString();
}
