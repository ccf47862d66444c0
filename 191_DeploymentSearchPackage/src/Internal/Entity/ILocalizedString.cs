/*
 * Common shape of a per-language text owned by one package, with its culture, String and
 * StringLower values.
 */
using System.Globalization;

namespace Deployment.Search.Package.Internal.Entity
{
    public interface ILocalizedString
    {
        public int Id { get; set; }
        public CultureInfo Language { get; set; }
        public string String { get; set; }
        public string StringLower { get; set; }

        public PPackage Package { get; set; }
    }
}
