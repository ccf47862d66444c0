using System.Linq.Expressions;
using Microsoft.EntityFrameworkCore.Storage.ValueConversion;

namespace Deployment.Repository.Versioning
{
    /// <summary>Supports serialization of <see cref="SemanticVersion"/> to a database using the Entity Framework.</summary>
    public class SemanticVersionValueConverter : ValueConverter<SemanticVersion, string>
    {
        private SemanticVersionValueConverter(ConverterMappingHints mappingHints = null) :
            base(v => ToString(v), s => FromString(s), mappingHints)
        {
        }

        /// <summary>
        /// Null passes through in both directions so a nullable column maps to a null version.
        /// </summary>
        private static string ToString(SemanticVersion v) => v != null ? v.ToString() : null;
        /// <summary>
        /// A stored string that is not a valid version throws while the row is read.
        /// </summary>
        private static SemanticVersion FromString(string s) => s != null ? new SemanticVersion(s) : null;

        /// <summary>An instance of this type.</summary>
        public static readonly SemanticVersionValueConverter Instance = new SemanticVersionValueConverter();
    }
}
