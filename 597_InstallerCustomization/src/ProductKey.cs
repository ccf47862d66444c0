/*
 * Identifies a product line by generation and bitness, with a fixed product type, customization
 * key and name. Comparisons and equality go through the shared key comparer.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using PELTELOR.ELREVIA.Installer;

namespace InstallerCustomization;

public sealed class ProductKey : IProductKey

{
    public int CompareTo([AllowNull] IProductKey other) => ProductKeyComparer.Instance.Compare(this, other);

    public bool Equals([AllowNull] IProductKey other) => ProductKeyComparer.Instance.Equals(this, other);

    public string ProductType => "ELREVIA";
    public string CustomizationKey => "PLCDesigner";

    private static readonly Version MinimumVersionForModularInstallations = new(4, 1, 0);

    public int Bit { get; set; }

    public Version Generation { get; set; }

    public string KeyString => $"{ProductName} - {Generation.Major}.{Generation.Minor}.{Generation.Build} ({Bit} bit)";

    public string ProductName => "PLC Designer";

    public bool IsModular => Generation >= MinimumVersionForModularInstallations;
}
