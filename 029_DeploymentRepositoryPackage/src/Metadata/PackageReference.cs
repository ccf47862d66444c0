using Deployment.Repository.Versioning;

namespace Deployment.Repository.Package.Metadata
{
    /// <summary>
    /// A package that a package refers to, with the versions it accepts; a null bound leaves that
    /// side open.
    /// </summary>
    public class PackageReference
    {
        public PackageKey Key { get; set; } = null!;

        public SemanticVersion? MinimumVersion { get; set; }

        public SemanticVersion? MaximumVersion { get; set; }

        public bool Optional { get; set; }
    }
}
