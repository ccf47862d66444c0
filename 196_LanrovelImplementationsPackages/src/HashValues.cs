/*
 * Wraps the hash value list model as a component: it builds a case-sensitive or case-insensitive
 * list tied to a file, then passes add, read and save calls through to that list. Any list passed
 * back in must be a HashValueList, such as one this component created, because every call casts to
 * that type.
 */
using System.IO;
using Lanrovel.Engineering;
using Lanrovel.Engineering.PackageDictionaries.Dictionary;
using Lanrovel.Engineering.PackageManagement.Contracts.Model;
using Lanrovel.Engineering.PackageManagement.Contracts.Services;
using Lanrovel.Implementations.Packages.Model;

namespace Lanrovel.Implementations.Packages
{
    [Component]
    class HashValues : IHashValues
    {
        public IHashValueList CreateHashValueList(FileInfo hashListFile, bool ignoreCase)
        {
            HashValueList hashValueList = ignoreCase ? new HashValueListCaseInvariant() : new HashValueList();
            hashValueList.SetHashListFile(hashListFile);
            return hashValueList;
        }

        /// <summary>
        /// The cast throws InvalidCastException for any IHashValueList that does not derive from
        /// HashValueList.
        /// </summary>
        public void AddHashToList(IHashValueList hashValueList, string serverAddress, HashValue hashValue)
        {
            ((HashValueList)hashValueList).Add(serverAddress, hashValue);
        }

        public void SaveHashValueList(IHashValueList hashValueList)
        {
            ((HashValueList)hashValueList).Write();
        }

        public bool IsHashList(FileInfo hashListFile)
        {
            return HashValueList.IsHashList(hashListFile);
        }

        public void ReadHashValueList(IHashValueList hashValueList)
        {
            ((HashValueList)hashValueList).Read();
        }
    }
}
