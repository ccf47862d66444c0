/*
 * Entity for a tag text shared across packages; the unique index on String keeps one row per text,
 * so a duplicate insert is rejected.
 */
using System.Diagnostics.CodeAnalysis;
using System.Collections.Generic;
using Microsoft.EntityFrameworkCore;

namespace Deployment.Search.Package.Internal.Entity
{
    [ExcludeFromCodeCoverage]
    [Index(nameof(String), IsUnique = true)]
    public class PTag
    {
        public int Id { get; set; }
        public string String { get; set; }

        //
        // Navigation properties:
        //

        public ICollection<PPackage> Packages { get; set; }
    }
}
