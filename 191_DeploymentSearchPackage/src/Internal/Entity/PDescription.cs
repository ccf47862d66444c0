/*
 * Entity implementing ILocalizedString for a package's description in one language; the Required
 * attribute on Package makes each description row belong to a PPackage.
 */
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.ComponentModel.DataAnnotations;

namespace Deployment.Search.Package.Internal.Entity
{
    [ExcludeFromCodeCoverage]
    public class PDescription
        : ILocalizedString
    {
        public int Id { get; set; }
        public CultureInfo Language { get; set; }
        public string String { get; set; }
        public string StringLower { get; set; }

        //
        // Navigation properties:
        //

        [Required]
        public PPackage Package { get; set; }
    }
}
