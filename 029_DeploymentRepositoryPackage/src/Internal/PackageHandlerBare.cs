using Deployment.Repository.Versioning;
using System;
using System.Collections.Generic;

namespace Deployment.Repository.Package.Internal
{
    /// <summary>
    /// Parses, validates and orders package keys and versions for the repository segment
    /// "package". A key carries a GUID ("id"), a global name ("id2") or both; a version is a
    /// semantic version ("version").
    /// </summary>
    internal class PackageHandlerBare : IArtifactHandler<PackageKey, SemanticVersion>
    {
        public IComparer<PackageKey> KeyComparer => PackageKeyComparer.Instance;

        public IComparer<SemanticVersion> VersionComparer => SemanticVersionComparer.Instance;

        public string UrlPart => @"package";

        /// <summary>
        /// Text that reads as a GUID is the key's id; any other text is its global name.
        /// </summary>
        public PackageKey GetKeyFromConfigurationString(string s)
        {
            if (string.IsNullOrEmpty(s))
                throw new ArgumentException(@"Invalid configuration string.", nameof(s));

            return Guid.TryParse(s, out var id) ? new PackageKey { Id = id } : new PackageKey { Id2 = s };
        }

        public PackageKey GetKeyFromDictionary(IDictionary<string, string> dictionary)
        {
            if (dictionary == null)
                throw new ArgumentNullException(nameof(dictionary));

            dictionary.TryGetValue(@"id", out var id);
            dictionary.TryGetValue(@"id2", out var id2);

            ValidatePackageKeyParts(id, id2, out var idValue, nameof(dictionary));

            return new PackageKey { Id = idValue, Id2 = id2 };
        }

        public SemanticVersion GetVersionFromConfigurationString(string s)
        {
            if (s == null)
                throw new ArgumentNullException(nameof(s));

            if (!SemanticVersion.TryParse(s, out var version))
                throw new ArgumentException(@"Invalid version.", nameof(s));

            return version;
        }

        public SemanticVersion GetVersionFromDictionary(IDictionary<string, string> dictionary)
        {
            if (dictionary == null)
                throw new ArgumentNullException(nameof(dictionary));

            dictionary.TryGetValue(@"version", out var version);
            if (version == null || !SemanticVersion.TryParse(version, out var result))
                throw new ArgumentException(@"Invalid version.", nameof(dictionary));

            return result;
        }

        public void PutKeyIntoDictionary(PackageKey key, IDictionary<string, string> dictionary)
        {
            if (key == null)
                throw new ArgumentNullException(nameof(key));
            if (dictionary == null)
                throw new ArgumentNullException(nameof(dictionary));

            ValidatePackageKeyParts(key.Id?.ToString(), key.Id2, out _, nameof(key));

            if (key.Id.HasValue)
                dictionary[@"id"] = key.Id.Value.ToString();
            if (key.Id2 != null)
                dictionary[@"id2"] = key.Id2;
        }

        public void PutVersionIntoDictionary(SemanticVersion version, IDictionary<string, string> dictionary)
        {
            if (version == null)
                throw new ArgumentNullException(nameof(version));
            if (dictionary == null)
                throw new ArgumentNullException(nameof(dictionary));

            dictionary[@"version"] = version.ToString();
        }

        /// <summary>
        /// A key needs its id or its global name; an id that is given must be a GUID other than
        /// the empty one.
        /// </summary>
        internal static void ValidatePackageKeyParts(string? id, string? id2, out Guid? idValue, string paramName = "key")
        {
            idValue = null;
            if (string.IsNullOrEmpty(id) && string.IsNullOrEmpty(id2))
                throw new ArgumentException(@"Invalid package key: neither id nor id2.", paramName);

            if (!string.IsNullOrEmpty(id))
            {
                if (!Guid.TryParse(id, out var guid) || guid == Guid.Empty)
                    throw new ArgumentException(@"Invalid package id.", paramName);
                idValue = guid;
            }
        }
    }

    /// <summary>
    /// Equal keys (see <see cref="PackageKey.Equals(PackageKey)"/>) compare as 0; others order by
    /// global name, then by id. Null sorts first.
    /// </summary>
    internal class PackageKeyComparer : IComparer<PackageKey>
    {
        public static readonly PackageKeyComparer Instance = new PackageKeyComparer();

        private PackageKeyComparer()
        {
        }

        public int Compare(PackageKey x, PackageKey y)
        {
            if (x == null)
                return (y == null) ? 0 : -1;
            if (y == null)
                return 1;
            if (x.Equals(y))
                return 0;

            var result = string.CompareOrdinal(x.Id2, y.Id2);
            if (result != 0)
                return result;

            return Nullable.Compare(x.Id, y.Id);
        }
    }
}
