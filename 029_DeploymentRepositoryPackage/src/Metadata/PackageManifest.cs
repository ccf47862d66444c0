using Deployment.Repository.Metadata;
using Deployment.Repository.Versioning;
using System.Collections.Generic;

namespace Deployment.Repository.Package.Metadata
{
    public class PackageManifest
    {
        public PackageKey Key { get; set; } = null!;

        public SemanticVersion Version { get; set; } = null!;

        public SemanticVersion RequiredInstallerVersion { get; set; } = null!;

        public LocalizedStringTable Name { get; set; } = null!;

        public LocalizedStringTable Vendor { get; set; } = null!;

        public LocalizedStringTable Copyright { get; set; } = null!;

        public LocalizedStringTable Description { get; set; } = null!;

        public string Build { get; set; } = null!;

        public ICollection<PackageReference> References { get; set; } = null!;

        /// <summary>
        /// The localized path properties and IconPath are internal, so they can be used only inside
        /// this assembly.
        /// </summary>
        internal LocalizedStringTable HtmlPath { get; set; } = null!;
        internal LocalizedStringTable LicenseAgreementPath { get; set; } = null!;
        internal LocalizedStringTable ReadMePath { get; set; } = null!;
        internal string IconPath { get; set; } = null!;

        public ICollection<PackageComponent> Components { get; set; } = null!;
    }
}
