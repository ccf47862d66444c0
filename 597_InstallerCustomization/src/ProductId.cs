/*
 * Combines a product key and a product version into one id. Each key and version property is
 * forwarded to the wrapped objects, and every comparison and equality check is routed through the
 * shared comparer instances for keys, versions and ids.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using PELTELOR.ELREVIA.Installer;

namespace InstallerCustomization;

internal class ProductId : IProductId
{
    private IProductVersion ProductVersion { get; }

    private IProductKey ProductKey { get; }

    public Version Version => this.ProductVersion.Version;

    public string VersionAnnotation => this.ProductVersion.VersionAnnotation;

    public string VersionString => this.ProductVersion.VersionString;

    public ProductId(IProductKey key, IProductVersion productVersion)
    {
        this.ProductKey = key;
        this.ProductVersion = productVersion;
    }

    public override string ToString() => this.KeyString + " " + this.VersionString;

    /// <summary>
    /// Formats the name, the first three generation parts and the bitness. For example, generation
    /// 4.2.1 at 64 bit gives "&lt;name&gt; 4.2.1 (64 bit)" followed by the version string.
    /// </summary>
    public string ProductIdString()
    {
        return $"{ProductName} {this.Generation.Major}.{this.Generation.Minor}.{this.Generation.Build} ({Bit} bit) {VersionString}";
    }

    /// <summary>
    /// The id is passed as a key, a version and a full id to the comparers. Each overload picks the
    /// comparer that matches the type of the other value.
    /// </summary>
    public int CompareTo([AllowNull] IProductKey other) => ProductKeyComparer.Instance.Compare(this, other);

    public int CompareTo([AllowNull] IProductId other) => ProductIdComparer.Instance.Compare(this, other);

    public int CompareTo(IProductVersion other) => ProductVersionComparer.Instance.Compare(this, other);

    public bool Equals([AllowNull] IProductKey other) => ProductKeyComparer.Instance.Equals(this, other);

    public bool Equals(IProductVersion other) => ProductVersionComparer.Instance.Equals(this, other);

    public bool Equals([AllowNull] IProductId other) => ProductIdComparer.Instance.Equals(this, other);

    public string ProductType => this.ProductKey.ProductType;
    public string CustomizationKey => this.ProductKey.CustomizationKey;
    public int Bit => this.ProductKey.Bit;
    public Version Generation => this.ProductKey.Generation;
    public string KeyString => this.ProductKey.KeyString;
    public string ProductName => this.ProductKey.ProductName;
    public bool IsModular => this.ProductKey.IsModular;
}
