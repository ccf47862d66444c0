/*
 * Creates, fills, reads and saves hash value lists kept in files, and tells whether a file is one;
 * most calls work on a list that CreateHashValueList returned.
 */
namespace Lanrovel.Engineering.PackageManagement.Contracts.Services
{
    using System.IO;
    using Lanrovel.Engineering.PackageDictionaries.Dictionary;
    using Lanrovel.Engineering.PackageManagement.Contracts.Model;

    [Service]
    public interface IHashValues
    {
        /// <summary>
        /// ignoreCase is given with the file, so how names compare is fixed when the list is
        /// created.
        /// </summary>
        IHashValueList CreateHashValueList(FileInfo hashListFile, bool ignoreCase);

        void AddHashToList(IHashValueList hashValueList, string serverAddress, HashValue hashValue);

        void SaveHashValueList(IHashValueList hashValueList);

        bool IsHashList(FileInfo hashListFile);

        void ReadHashValueList(IHashValueList hashValueList);
    }
}
