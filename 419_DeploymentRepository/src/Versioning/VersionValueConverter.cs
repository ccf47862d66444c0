/*
 * EF Core converter that stores a Version as its string and parses it back with the Version
 * constructor; null maps to null, and the private constructor leaves Instance as the only public
 * way to get one.
 */
using System;

using Microsoft.EntityFrameworkCore.Storage.ValueConversion;

namespace Deployment.Repository.Versioning
{
    public class VersionValueConverter : ValueConverter<Version, string>
    {
        public static readonly VersionValueConverter Instance = new VersionValueConverter();

        private VersionValueConverter(ConverterMappingHints? mappingHints = null)
            : base(v => ToString(v), s => FromString(s), mappingHints)
        {

        }

        private static string? ToString(Version? v) => v?.ToString();
        private static Version? FromString(string? s) => s != null ? new Version(s) : null;
    }
}
