// Stand-in for the installer host's product identity (ELREVIA.Installer): key (product, generation, bit), version, and
// their comparers.
using System;
using System.Collections.Generic;

namespace PELTELOR.ELREVIA.Installer
{
    public interface IProductKey : IComparable<IProductKey>, IEquatable<IProductKey>
    {
        string ProductType { get; }

        string CustomizationKey { get; }

        int Bit { get; }

        Version Generation { get; }

        string KeyString { get; }

        string ProductName { get; }

        bool IsModular { get; }
    }

    public interface IProductVersion : IComparable<IProductVersion>, IEquatable<IProductVersion>
    {
        Version Version { get; }

        string VersionAnnotation { get; }

        string VersionString { get; }
    }

    public interface IProductId : IProductKey, IProductVersion, IComparable<IProductId>, IEquatable<IProductId>
    {
    }

    public interface IPackageId
    {
    }

    public class ProductVersion : IProductVersion
    {
        public ProductVersion(Version version, string annotation)
        {
            Version = version;
            VersionAnnotation = annotation ?? string.Empty;
        }

        public Version Version { get; }

        public string VersionAnnotation { get; }

        public string VersionString => string.IsNullOrEmpty(VersionAnnotation) ? $"{Version}" : $"{Version} {VersionAnnotation}";

        public int CompareTo(IProductVersion other) => ProductVersionComparer.Instance.Compare(this, other);

        public bool Equals(IProductVersion other) => ProductVersionComparer.Instance.Equals(this, other);
    }

    /// <summary>Orders keys by product type, product name, generation and bit.</summary>
    public class ProductKeyComparer : IComparer<IProductKey>, IEqualityComparer<IProductKey>
    {
        public static readonly ProductKeyComparer Instance = new ProductKeyComparer();

        public int Compare(IProductKey x, IProductKey y)
        {
            if (ReferenceEquals(x, y)) return 0;
            if (x is null) return -1;
            if (y is null) return 1;
            var c = string.CompareOrdinal(x.ProductType, y.ProductType);
            if (c == 0) c = string.CompareOrdinal(x.ProductName, y.ProductName);
            if (c == 0) c = Comparer<Version>.Default.Compare(x.Generation, y.Generation);
            return c != 0 ? c : x.Bit.CompareTo(y.Bit);
        }

        public bool Equals(IProductKey x, IProductKey y) => Compare(x, y) == 0;

        public int GetHashCode(IProductKey obj) => obj?.KeyString?.GetHashCode() ?? 0;
    }

    /// <summary>Orders versions by version number, then annotation.</summary>
    public class ProductVersionComparer : IComparer<IProductVersion>, IEqualityComparer<IProductVersion>
    {
        public static readonly ProductVersionComparer Instance = new ProductVersionComparer();

        public int Compare(IProductVersion x, IProductVersion y)
        {
            if (ReferenceEquals(x, y)) return 0;
            if (x is null) return -1;
            if (y is null) return 1;
            var c = Comparer<Version>.Default.Compare(x.Version, y.Version);
            return c != 0 ? c : string.CompareOrdinal(x.VersionAnnotation, y.VersionAnnotation);
        }

        public bool Equals(IProductVersion x, IProductVersion y) => Compare(x, y) == 0;

        public int GetHashCode(IProductVersion obj) => obj?.VersionString?.GetHashCode() ?? 0;
    }

    /// <summary>Orders product ids by key, then version.</summary>
    public class ProductIdComparer : IComparer<IProductId>, IEqualityComparer<IProductId>
    {
        public static readonly ProductIdComparer Instance = new ProductIdComparer();

        public int Compare(IProductId x, IProductId y)
        {
            var c = ProductKeyComparer.Instance.Compare(x, y);
            return c != 0 ? c : ProductVersionComparer.Instance.Compare(x, y);
        }

        public bool Equals(IProductId x, IProductId y) => Compare(x, y) == 0;

        public int GetHashCode(IProductId obj) => ProductKeyComparer.Instance.GetHashCode(obj);
    }
}
