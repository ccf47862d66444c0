using System.Collections.Generic;

namespace Lanrovel.Engineering.PackageDictionaries.Dictionary
{
    /// <summary>
    /// Hashalgorithms for calculating checksums
    /// </summary>
    public enum PackageHashAlgorithm
    {
        /// <summary>
        /// Default algorithm
        /// </summary>
        Default,
        /// <summary>
        /// SHA512 algorithm
        /// </summary>
        SHA512
    }
}
