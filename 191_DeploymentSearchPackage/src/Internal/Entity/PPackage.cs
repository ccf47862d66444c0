/*
 * Root search entity, implementing IRootEntity, for one package version in a named repository. It
 * holds identifiers, a SemanticVersion and further version values, and owns localized texts,
 * plug-ins, tags and references; PTag and PReference point back through their own Packages
 * collections, so those links are many-to-many.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using Deployment.Repository.Versioning;
using Deployment.Search.Internal;

namespace Deployment.Search.Package.Internal.Entity
{
    [ExcludeFromCodeCoverage]
    public class PPackage
        : IRootEntity
    {
        public int Id { get; set; }
        public string RepositoryName { get; set; }
        /// <summary>
        /// PackageId is a nullable Guid, so a package can lack it, while PackageId2 is a separate
        /// string identifier.
        /// </summary>
        public Guid? PackageId { get; set; }
        public string PackageId2 { get; set; }
        public string PackageId2Lower { get; set; }
        public SemanticVersion Version { get; set; }
        public string ETag { get; set; }
        public string ETagLower { get; set; }
        public SemanticVersion RequiredInstallerVersion { get; set; }
        public SemanticVersion LanguageModelVersion { get; set; }

        //
        // Navigation properties
        //

        public ICollection<PName> Name { get; set; }
        public ICollection<PVendor> Vendor { get; set; }
        public ICollection<PCopyright> Copyright { get; set; }
        public ICollection<PDescription> Description { get; set; }
        public ICollection<PPlugIn> PlugIns { get; set; }
        public ICollection<PTag> Tags { get; set; }
        public ICollection<PReference> References { get; set; }

    }
}
