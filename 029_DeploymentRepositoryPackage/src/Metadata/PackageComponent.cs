/*
 * Data holder for one component of a package: an integer Id, a localized name and description, the
 * compiler version it requires, the items it contains and the dependencies it declares.
 */
using System;
using System.Collections.Generic;
using Deployment.Repository.Metadata;

namespace Deployment.Repository.Package.Metadata
{
    public class PackageComponent
    {
        public int Id { get; set; }
        public LocalizedStringTable Name { get; set; }
        public LocalizedStringTable Description { get; set; }
        public Version RequiredCompilerVersion { get; set; }
        public ICollection<PackageItem> Items { get; set; }
        public ICollection<PackageDependency> Dependencies { get; set; }
    }
}
