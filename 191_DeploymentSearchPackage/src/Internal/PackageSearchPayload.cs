using ELREVIA.APPlugInAnalyzer;
using Deployment.Repository.Package.Metadata;
using Deployment.Repository.Versioning;

namespace Deployment.Search.Package.Internal
{
    /// <summary>
    /// When searching for packages, this is the "pay-load": what the crawler read from one package.
    /// See also <see cref="PackageSearchDbContext"/>.
    /// </summary>
    public class PackageSearchPayload
    {
        internal string? ETag { get; set; }

        internal PackageManifest PackageManifest { get; set; } = null!;

        /// <summary>
        /// Null when the package's plug-ins could not be analysed.
        /// </summary>
        internal PlugInBundle? PlugInBundle { get; set; }

        internal ICollection<string>? Tags { get; set; }

        internal SemanticVersion? LanguageModelVersion { get; set; }
    }
}
