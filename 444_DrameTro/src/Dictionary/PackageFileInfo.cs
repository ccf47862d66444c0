using System;
using System.Collections.Generic;

namespace DrameTro.Dictionary
{
    /// <summary>
    ///     File info of a package dictionary zip file.
    /// </summary>
    public class PackageFileInfo
    {
        /// <summary>
        /// At most one hash is kept per algorithm; adding another hash with the same algorithm
        /// replaces the old one.
        /// </summary>
        private readonly Dictionary<PackageHashAlgorithm, HashValue> hashValues =
            new Dictionary<PackageHashAlgorithm, HashValue>();

        /// <summary>
        ///     Gets or sets the name of the package file.
        /// </summary>
        /// <value>The name of the package file.</value>
        public string Name { get; set; }

        /// <summary>
        ///     Gets or sets the path to a package file inside a ZIP file.
        /// </summary>
        /// <value>The package path.</value>
        public string Path { get; set; }

        /// <summary>
        ///     Gets or sets the size of the package file.
        /// </summary>
        /// <value>The size of the package file.</value>
        public long Size { get; set; }

        /// <summary>
        /// Gets or sets the default hash value (SHA256) of the file in hex format
        /// </summary>
        /// <value>
        /// The sha256 hash value.
        /// </value>
        public HashValue Hash
        {
            get
            {
                if (!hashValues.ContainsKey(PackageHashAlgorithm.Default))
                {
                    return null;
                }

                return hashValues[PackageHashAlgorithm.Default];
            }

            set
            {
                // Setting null removes the default entry, so HashValues does not return it.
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
        /// Gets the list of hash values for this package file info.
        /// </summary>
        /// <value>
        /// The hash values.
        /// </value>
        public IEnumerable<HashValue> HashValues => hashValues.Values;

        /// <summary>
        /// The content folder of the package within the the certificate. Special folder "." refers to a install file.
        /// </summary>
        /// <value>
        /// The content folder.
        /// </value>
        public string ContentFolder { get; set; }

        /// <summary>
        /// Adds the hash value.
        /// </summary>
        /// <param name="hashValue">The hash value.</param>
        public void AddHashValue(HashValue hashValue)
        {
            // The key comes from the hash itself, so this also replaces any hash set through Hash
            // when the algorithm is Default.
            hashValues[hashValue.Algorithm] = hashValue;
        }

        /// <summary>
        /// Gets the hash value by algorithm.
        /// </summary>
        /// <param name="algorithm">The algorithm.</param>
        /// <returns>The hash value corresponding to the algorithm or null.</returns>
        public HashValue GetHashValue(PackageHashAlgorithm algorithm)
        {
            if (!hashValues.ContainsKey(algorithm))
            {
                return null;
            }

            return hashValues[algorithm];
        }

        /// <summary>
        /// Try to gets the best hash value which is object to this file info.
        /// </summary>
        /// <returns>The found hash value.</returns>
        public HashValue GetBestHashValue()
        {
            // Tries algorithms from the highest enum value down and returns the first one present.
            // This relies on the enum values being ordered from weakest to strongest.
            Array algorithmValues = Enum.GetValues(typeof(PackageHashAlgorithm));
            List<PackageHashAlgorithm> algorithms = new List<PackageHashAlgorithm>();
            // Casting each value to int assumes the enum's underlying type is int; any other type
            // would throw here.
            foreach (int algorithmValue in algorithmValues)
            {
                algorithms.Add((PackageHashAlgorithm)algorithmValue);
            }

            algorithms.Sort();
            algorithms.Reverse();

            foreach (PackageHashAlgorithm algorithm in algorithms)
            {
                HashValue hashValue = GetHashValue(algorithm);
                if (hashValue != null)
                {
                    return hashValue;
                }
            }

            // Reached only when no algorithm is stored; Hash is then null as well.
            return this.Hash;
        }
    }
}
