/*
 * Service contract for a folder-based package repository. It creates, loads or rebuilds a package
 * dictionary from a folder, adds packages to a dictionary, finds the file of a given package, and
 * writes the dictionary back to a directory. Properties expose the fixed file names for the
 * dictionary, its hash, its view and the package group information.
 */
using System.Collections.Generic;
using System.IO;
using DrameTro;
using DrameTro.Dictionary;
using DrameTro.Manifest;
using DrameTro.PackageGroups;
using Lanrovel.Engineering;

namespace Lanrovel.Services.Packages {
    [Service]
    public interface IPackageRepository {
        bool DictionaryExists(DirectoryInfo folder);
        PackageDictionary CreateDictionary();
        PackageDictionary CreateDictionary(DirectoryInfo folder);
        /// <summary>
        /// Reads from an explicit dictionary file, with the content folder passed separately as a
        /// string.
        /// </summary>
        PackageDictionary ReadDictionary(FileInfo dictionaryFile, string contentFolder);
        PackageDictionary LoadDictionary(DirectoryInfo folder);
        PackageDictionary UpdateDictionaryFromFolder(DirectoryInfo folder);
        /// <summary>
        /// Updates from a given list of package files instead of scanning a folder.
        /// </summary>
        PackageDictionary UpdateDictionary(FileInfo dictionaryFile, IEnumerable<FileInfo> packageFiles);
        void AddPackage(PackageDictionary repositoryDictionary, FileInfo packageFile);
        void AddPackage(PackageDictionary repositoryDictionary, LPK package, string fileName);
        FileInfo GetPackageFile(PackageDictionary repositoryDictionary, PackageManifest identification);
        void WriteDictionary(PackageDictionary repositoryDictionary, DirectoryInfo dictionaryDirectory);
        string DictionaryFileName { get; }
        string DictionaryHashFileName { get; }
        string DictionaryViewFileName { get; }
        string PackageGroupInformationFileName { get; }

        /// <summary>
        /// Merge the content of dictionary1 and dictionary2 whilst avoiding duplicates
        /// </summary>
        /// <param name="dictionary1"></param>
        /// <param name="dictionary2"></param>
        void MergeDictionaries(PackageDictionary dictionary1, PackageDictionary dictionary2);

        /// <summary>
        /// Returns a new (empty) PackageGroupInformation object
        /// </summary>
        /// <returns></returns>
        PackageGroupInformation CreatePackageGroupInformation();
    }
}
