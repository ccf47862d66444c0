/*
 * Entity for a dependency on a package by PackageId, with MinimumVersion and MaximumVersion bounds
 * and an Optional flag; Packages lists the packages holding it.
 */
using System.Collections.Generic;
using Deployment.Repository.Versioning;

namespace Deployment.Search.Package.Internal.Entity
{
    public class PReference
    {
        public int Id { get; set; }

        public string PackageId { get; set; }

        public SemanticVersion MinimumVersion { get; set; }

        public SemanticVersion MaximumVersion { get; set; }

        public bool Optional { get; set; }

        //
        // Navigation properties
        //

        public ICollection<PPackage> Packages { get; set; }
    }
}
