/*
 * Orders SemanticVersion values with NuGet's comparer in version, release and metadata mode. When
 * that comparer reports equality but the metadata strings are not identical, string.Compare on the
 * metadata decides, so two versions count as equal only when their metadata text is exactly the
 * same.
 */
using NuGetVC = NuGet.Versioning.VersionComparer;

namespace Deployment.Repository.Versioning
{
    /// <summary>Compares semantic versions.</summary>
    public class SemanticVersionComparer : System.Collections.Generic.IComparer<SemanticVersion>
    {
        /// <summary>An instance of this type.</summary>
        public static readonly SemanticVersionComparer Instance = new SemanticVersionComparer();

        private static readonly NuGetVC s_nuGetVersionComparer = new NuGetVC(NuGet.Versioning.VersionComparison.VersionReleaseMetadata);

        private SemanticVersionComparer() { }

        /// <summary>Implements <see cref="System.Collections.Generic.IComparer{T}.Compare"/>.</summary>
        public int Compare(SemanticVersion x, SemanticVersion y)
        {
            var result = s_nuGetVersionComparer.Compare(x?.NuGetVersion, y?.NuGetVersion);
            // The != test is an ordinal string inequality, so even metadata that NuGet treats as
            // the same still reaches the string.Compare tie-break.
            if (result == 0 && x?.Metadata != y?.Metadata)
            {
                result = string.Compare(x?.Metadata, y?.Metadata);
            }
            return result;
        }
    }
}
