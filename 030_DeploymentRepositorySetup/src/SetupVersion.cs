using Deployment.Repository.Setup.Internal;
using System;

namespace Deployment.Repository.Setup
{
    /// <summary>
    /// A version for a setup in repository (patch and hotfix)
    /// </summary>
    public sealed class SetupVersion : IEquatable<SetupVersion>, IComparable<SetupVersion>
    {
        /// <summary>
        /// The major version number. In patches, this usually indicates
        /// the whole version number.
        /// </summary>
        public int Patch { get; set; }

        /// <summary>
        /// The minor version number. In patches, this usually indicates
        /// the number of installed patches for the targeted version.
        /// </summary>
        public int Hotfix { get; set; }

        /// <summary>
        /// The build number of the setup if applicable.
        /// </summary>
        public int Build { get; set; }
        
        /// <summary>
        /// An OEM-specific single-line description of the setup.
        /// </summary>
        public string? Annotation { get; set; }

        /// <summary>
        /// Zero or negative parts are left out of the text.
        /// </summary>
        private string PatchString => Patch > 0 ? $"Patch {Patch}" : string.Empty;
        private string HotfixString => Hotfix > 0 ? $"Hotfix {Hotfix}" : string.Empty;
        private string BuildString => Build > 0 ? $"Build {Build}" : string.Empty;
        private string AnnotationString => string.IsNullOrEmpty(Annotation) ? string.Empty : "(" + Annotation + ")";

        /// <inheritdoc/>
        public override string ToString() => string.Join(" ", PatchString, HotfixString, BuildString, AnnotationString);

        /// <inheritdoc/>
        public bool Equals(SetupVersion? other) => CompareTo(other) == 0;

        /// <inheritdoc/>
        public override bool Equals(object? obj) => Equals(obj as SetupVersion);

        /// <inheritdoc/>
        public override int GetHashCode() => Patch.GetHashCode() ^ Hotfix.GetHashCode();

        /// <inheritdoc/>
        public int CompareTo(SetupVersion? other) => SetupVersionComparer.Instance.Compare(this, other);

        /// <summary>
        /// Compares two setup versions.
        /// </summary>
        /// <param name="left">The left hand side.</param>
        /// <param name="right">The right hand side.</param>
        /// <returns><c>true</c> if the left hand side is smaller than the right hand side; otherwise, <c>false</c>.</returns>
        public static bool operator <(SetupVersion left, SetupVersion right) => SetupVersionComparer.Instance.Compare(left, right) < 0;

        /// <summary>
        /// Compares two setup versions.
        /// </summary>
        /// <param name="left">The left hand side.</param>
        /// <param name="right">The right hand side.</param>
        /// <returns><c>true</c> if the left hand side is smaller or equal to the right hand side; otherwise, <c>false</c>.</returns>
        public static bool operator <=(SetupVersion left, SetupVersion right) => SetupVersionComparer.Instance.Compare(left, right) <= 0;

        /// <summary>
        /// Compares two setup versions.
        /// </summary>
        /// <param name="left">The left hand side.</param>
        /// <param name="right">The right hand side.</param>
        /// <returns><c>true</c> if the left hand side is greater than the right hand side; otherwise, <c>false</c>.</returns>
        public static bool operator >(SetupVersion left, SetupVersion right) => SetupVersionComparer.Instance.Compare(left, right) > 0;

        /// <summary>
        /// Compares two setup versions.
        /// </summary>
        /// <param name="left">The left hand side.</param>
        /// <param name="right">The right hand side.</param>
        /// <returns><c>true</c> if the left hand side is greater than or equal to the right hand side; otherwise, <c>false</c>.</returns>
        public static bool operator >=(SetupVersion left, SetupVersion right) => SetupVersionComparer.Instance.Compare(left, right) >= 0;

        /// <summary>
        /// Compares two setup versions.
        /// </summary>
        /// <param name="left">The left hand side.</param>
        /// <param name="right">The right hand side.</param>
        /// <returns><c>true</c> if the left hand side is equivalent to the right hand side; otherwise, <c>false</c>.</returns>
        public static bool operator ==(SetupVersion left, SetupVersion right) => SetupVersionComparer.Instance.Compare(left, right) == 0;

        /// <summary>
        /// Compares two setup versions.
        /// </summary>
        /// <param name="left">The left hand side.</param>
        /// <param name="right">The right hand side.</param>
        /// <returns><c>true</c> if the left hand side is not equivalent to the right hand side; otherwise, <c>false</c>.</returns>
        public static bool operator !=(SetupVersion left, SetupVersion right) => SetupVersionComparer.Instance.Compare(left, right) != 0;
    }
}
