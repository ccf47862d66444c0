namespace Lanrovel.Communication.Ld2.Service.Contracts.Handles;

/// <summary>
/// Address of one item on the device: major (index) and minor (subindex) number.
/// </summary>
public class ItemAddress : IEquatable<ItemAddress>
{
    public ItemAddress(int major, int minor)
    {
        Major = major;
        Minor = minor;
    }

    public int Major { get; }

    public int Minor { get; }

    public bool Equals(ItemAddress? other) => other is not null && Major == other.Major && Minor == other.Minor;

    public override bool Equals(object? obj) => Equals(obj as ItemAddress);

    public override int GetHashCode() => (Major * 397) ^ Minor;

    public override string ToString() => $"{Major}.{Minor}";
}
