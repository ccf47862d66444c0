/*
 * Lets Entity Framework Core store a CultureInfo as its culture name and rebuild it on read, so
 * "de-DE" round-trips unchanged; null maps to null in both directions.
 */
using System.Globalization;
using Microsoft.EntityFrameworkCore.Storage.ValueConversion;

namespace Deployment.Search.Package.Internal.Converter
{
    internal class CultureInfoValueConverter
        : ValueConverter<CultureInfo, string>
    {
        public CultureInfoValueConverter(
            ConverterMappingHints mappingHints = null)
            : base(
                v => ToString(v),
                s => FromString(s),
                mappingHints)
        {
        }

        /// <summary>
        /// Shared instance with no mapping hints, usable wherever one converter serves all
        /// properties.
        /// </summary>
        public static readonly CultureInfoValueConverter Instance =
            new CultureInfoValueConverter();


        static string ToString(CultureInfo v)
        {
            return v == null ? null : v.ToString();
        }

        static CultureInfo FromString(string s)
        {
            // new CultureInfo throws CultureNotFoundException for a stored name the runtime does
            // not know.
            return s == null ? null : new CultureInfo(s);
        }
    }
}
