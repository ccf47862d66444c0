namespace Lanrovel.Engineering.PackageManagement.Contracts.Services
{
    using System.Collections.Generic;
    using System.IO;
    using Lanrovel.Engineering.Lpk;
    using Lanrovel.Engineering.Lpk.Manifest;
    using Lanrovel.Engineering.PackageDictionaries.Dictionary;
    using Lanrovel.Engineering.PackageDictionaries.PackageGroups;

    /// <summary>
    /// Service interface for the <see cref="PackageRepository"/>.
    /// </summary>
    [Service]
    public interface IPackageRepository
    {
        /// <summary>
        /// Check if the dictionary file exists in the specified <paramref name="folder"/>.
        /// </summary>
        /// <param name="folder">Folder which contains the repository</param>
        /// <returns><c>true</c> if the file exists, otherwise <c>false</c>.</returns>
        bool DictionaryExists(DirectoryInfo folder);

        /// <summary>
        /// Creates the new dictionary.
        /// </summary>
        PackageDictionary CreateDictionary();

        /// <summary>
        /// Creates the new dictionary.
        /// </summary>
        /// <param name="folder">The folder.</param>
        PackageDictionary CreateDictionary(DirectoryInfo folder);

        /// <summary>
        /// Reads a dictionary from the specified file.
        /// </summary>
        /// <param name="dictionaryFile">The dictionary file.</param>
        /// <param name="contentFolder">The content folder.</param>
        PackageDictionary ReadDictionary(FileInfo dictionaryFile, string contentFolder);

        /// <summary>
        /// Loads the dictionary from the specified folder.
        /// </summary>
        /// <param name="folder">The folder.</param>
        PackageDictionary LoadDictionary(DirectoryInfo folder);

        /// <summary>
        /// Updates the dictionary from folder.
        /// </summary>
        /// <param name="folder">The folder.</param>
        PackageDictionary UpdateDictionaryFromFolder(DirectoryInfo folder);

        /// <summary>
        /// Updates the dictionary.
        /// </summary>
        /// <param name="dictionaryFile">The dictionary file.</param>
        /// <param name="packageFiles">The package files to add.</param>
        PackageDictionary UpdateDictionary(FileInfo dictionaryFile, IEnumerable<FileInfo> packageFiles);

        /// <summary>
        /// Adds the package.
        /// </summary>
        /// <param name="repositoryDictionary">The repository dictionary.</param>
        /// <param name="packageFile">The package file.</param>
        void AddPackage(PackageDictionary repositoryDictionary, FileInfo packageFile);

        /// <summary>
        /// Adds the package.
        /// </summary>
        /// <param name="repositoryDictionary">The repository dictionary.</param>
        /// <param name="package">The package.</param>
        /// <param name="fileName">Name of the file.</param>
        void AddPackage(PackageDictionary repositoryDictionary, LPK package, string fileName);

        /// <summary>
        /// Gets the package file.
        /// </summary>
        /// <param name="repositoryDictionary">The repository dictionary.</param>
        /// <param name="identification">The identification.</param>
        FileInfo GetPackageFile(PackageDictionary repositoryDictionary, PackageManifest identification);

        /// <summary>
        /// Writes the repository dictionary to the specified <paramref name="dictionaryDirectory"/>.
        /// </summary>
        /// <param name="repositoryDictionary">The repository dictionary.</param>
        /// <param name="dictionaryDirectory">The dictionary directory.</param>
        void WriteDictionary(PackageDictionary repositoryDictionary, DirectoryInfo dictionaryDirectory);

        /// <summary>
        /// Gets the existing repository dictionary file name.
        /// </summary>
        string DictionaryFileName { get; }

        /// <summary>
        /// Gets the existing repository dictionary hash file name.
        /// </summary>
        string DictionaryHashFileName { get; }

        /// <summary>
        /// Gets the existing repository dictionary view file name.
        /// </summary>
        string DictionaryViewFileName { get; }

        /// <summary>
        /// Gets the existing repository dictionary view file name.
        /// </summary>
        string PackageGroupInformationFileName { get; }

        /// <summary>
        /// Merges the two specified dictionaries into dictionary 1.
        /// </summary>
        /// <param name="dictionary1">The dictionary to merge into.</param>
        /// <param name="dictionary2">The package to merge into dictionary 1.</param>
        void MergeDictionaries(PackageDictionary dictionary1, PackageDictionary dictionary2);

        /// <summary>
        /// Creates a new PackageGroupInformation.
        /// </summary>
        PackageGroupInformation CreatePackageGroupInformation();
    }
}
