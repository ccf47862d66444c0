namespace Deployment.Repository.Versioning
{
    /// <summary>Provides a value object representing a semantic version complying with http://semver.org/spec/v2.0.0.html </summary>
    public sealed class SemanticVersion : System.IEquatable<SemanticVersion>, System.IComparable<SemanticVersion>
    {
        /// <summary>Initializes the instance.</summary>
        /// <param name="v">The string representation of a version object.</param>
        public SemanticVersion(string v)
        {
            if (v == null) throw new System.ArgumentNullException(nameof(v));
            // Parsing goes through NuGetVersion, which also accepts a fourth, revision component,
            // so input is not limited to strict three-part versions.
            if (!NuGet.Versioning.NuGetVersion.TryParse(v, out var nuGetVersion)) throw new System.ArgumentException("Invalid version format.", nameof(v));
            NuGetVersion = nuGetVersion;
        }

        /// <summary>Initializes the instance.</summary>
        /// <param name="nuGetVersion">A <see cref="NuGet.Versioning.NuGetVersion"/> object.</param>
        private SemanticVersion(NuGet.Versioning.NuGetVersion nuGetVersion)
        {
            NuGetVersion = nuGetVersion;
        }

        /// <summary>Tries to parse string representation of a <see cref="SemanticVersion"/> object.</summary>
        public static bool TryParse(string v, out SemanticVersion result)
        {
            // Null input simply fails here, unlike the public constructor, which throws.
            if (NuGet.Versioning.NuGetVersion.TryParse(v, out var nuGetVersion))
            {
                result = new SemanticVersion(nuGetVersion);
                return true;
            }
            result = null;
            return false;
        }

        /// <summary>Gets the underlying version object representation.</summary>
        internal NuGet.Versioning.NuGetVersion NuGetVersion { get; }

        /// <summary>Compares this instance with the specified instance.</summary>
        public int CompareTo(SemanticVersion other) => SemanticVersionComparer.Instance.Compare(this, other);

        /// <summary>Determines whether this instance has the same value as the specified instance.</summary>
        public bool Equals(SemanticVersion other) => CompareTo(other) == 0;

        /// <summary>Determines whether this instance has the same value as the specified object.</summary>
        public override bool Equals(object obj) => Equals(obj as SemanticVersion);

        /// <summary>Gets the hash code of this instance.</summary>
        public override int GetHashCode() => NuGetVersion.GetHashCode();

        /// <summary>Performs a string representation of the <see cref="SemanticVersion"/> instance.</summary>
        public override string ToString() => ToString(includeMetadata: true);

        /// <summary>Performs a string representation of the <see cref="SemanticVersion"/> instance.</summary>
        /// <param name="includeMetadata">If <see langword="false"/>, string representation does not contain metadata.</param>
        public string ToString(bool includeMetadata) => includeMetadata ? NuGetVersion.OriginalVersion : NuGetVersion.ToNormalizedString();

        /// <summary>Gets the major version of the object.</summary>
        public int Major => NuGetVersion.Major;

        /// <summary>Gets the minor version of the object.</summary>
        public int Minor => NuGetVersion.Minor;

        /// <summary>Gets the patch version of the object.</summary>
        public int Patch => NuGetVersion.Patch;

        /// <summary>Gets the revision number of the object.</summary>
        public int Revision => NuGetVersion.Revision;

        /// <summary>Gets the release label.</summary>
        public string Release => NuGetVersion.Release;

        /// <summary>Gets the build metadata.</summary>
        public string Metadata => NuGetVersion.Metadata;

        /// <summary>Compares whether one instance is less than another.</summary>
        public static bool operator <(SemanticVersion left, SemanticVersion right) => SemanticVersionComparer.Instance.Compare(left, right) < 0;

        /// <summary>Compares whether one instance is less than or equal to another.</summary>
        public static bool operator <=(SemanticVersion left, SemanticVersion right) => SemanticVersionComparer.Instance.Compare(left, right) <= 0;

        /// <summary>Compares whether one instance is greater than another.</summary>
        public static bool operator >(SemanticVersion left, SemanticVersion right) => SemanticVersionComparer.Instance.Compare(left, right) > 0;

        /// <summary>Compares whether one instance is greater than or equal to another.</summary>
        public static bool operator >=(SemanticVersion left, SemanticVersion right) => SemanticVersionComparer.Instance.Compare(left, right) >= 0;

        /// <summary>Returns a value indicating whether two instances are equal.</summary>
        public static bool operator ==(SemanticVersion left, SemanticVersion right) => SemanticVersionComparer.Instance.Compare(left, right) == 0;

        /// <summary>Returns a value indicating whether two instances are not equal.</summary>
        public static bool operator !=(SemanticVersion left, SemanticVersion right) => SemanticVersionComparer.Instance.Compare(left, right) != 0;
    }
}
