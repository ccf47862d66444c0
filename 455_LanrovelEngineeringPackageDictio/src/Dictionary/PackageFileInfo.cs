using System.Collections.Generic;

namespace Lanrovel.Engineering.PackageDictionaries.Dictionary
{
    /// <summary>
    /// Holds one hash per algorithm; the default entry is also exposed as Hash.
    /// </summary>
    public class PackageFileInfo
    {
        private readonly Dictionary<PackageHashAlgorithm, HashValue> hashValues =
            new Dictionary<PackageHashAlgorithm, HashValue>();

        /// <summary>
        /// Gets or sets the name.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Gets or sets the path.
        /// </summary>
        public string Path { get; set; }

        /// <summary>
        /// Gets or sets the size.
        /// </summary>
        public long Size { get; set; }

        /// <summary>
        /// Gets or sets the hash.
        /// </summary>
        public HashValue Hash
        {
            get { return hashValues.ContainsKey(PackageHashAlgorithm.Default) ? hashValues[PackageHashAlgorithm.Default] : null; }
            // Setting null removes the default entry, so HashValues does not return it.
            set
            {
                if (value == null)
                {
                    hashValues.Remove(PackageHashAlgorithm.Default);
                }
                else
                {
                    hashValues[PackageHashAlgorithm.Default] = value;
                }
            }
        }

        /// <summary>
        /// Enumerates hash values.
        /// </summary>
        public IEnumerable<HashValue> HashValues
        {
            get { return hashValues.Values; }
        }

        /// <summary>
        /// Gets or sets the content folder.
        /// </summary>
        public string ContentFolder { get; set; }

        /// <summary>
        /// Adds a hash value.
        /// </summary>
        /// <param name="hashValue">The hash value.</param>
        public void AddHashValue(HashValue hashValue)
        {
            // A later hash with the same algorithm replaces the earlier one.
            hashValues[hashValue.Algorithm] = hashValue;
        }

        /// <summary>
        /// Returns the specified hash value.
        /// </summary>
        /// <param name="algorithm">The algorithm.</param>
        /// <returns>The hash value.</returns>
        public HashValue GetHashValue(PackageHashAlgorithm algorithm)
        {
            return hashValues.ContainsKey(algorithm) ? hashValues[algorithm] : null;
        }

        /// <summary>
        /// Returns the best known hash value.
        /// </summary>
        /// <returns>The hash value.</returns>
        public HashValue GetBestHashValue()
        {
            var list = new List<PackageHashAlgorithm>();
            var enumValues = System.Enum.GetValues(typeof(PackageHashAlgorithm));
            foreach (var enumValue in enumValues)
            {
                list.Add((PackageHashAlgorithm)enumValue);
            }

            // Sorted by the enum's underlying value and then reversed, so the highest value is
            // tried first.
            list.Sort();
            list.Reverse();
            foreach (var algorithm in list)
            {
                HashValue hash = GetHashValue(algorithm);
                if (hash != null)
                {
                    return hash;
                }
            }

            // Reached only when no algorithm has a value, so this is null at that point.
            return Hash;
        }
    }
}
