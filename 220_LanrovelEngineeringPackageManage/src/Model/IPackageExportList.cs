/*
 * Maps each package of an export to the file it is written to and to an overwrite flag. It also
 * carries the format, the export file, the dictionary view and the temporary folder the export
 * uses.
 */
namespace Lanrovel.Engineering.PackageManagement.Contracts.Model
{
    using System.Collections.Generic;
    using System.IO;
    using Lanrovel.Engineering.Lpk.Manifest;
    using Lanrovel.Engineering.PackageDictionaries.DictionaryView;

    /// <summary>
    /// The packages of an export with the file each one is written to.
    /// </summary>
    public interface IPackageExportList
    {
        void Add(PackageManifest package, FileInfo file);

        FileInfo GetPackageFileInfo(PackageManifest package);

        /// <summary>
        /// The overwrite flag is set apart from Add and looked up by the same manifest.
        /// </summary>
        void SetOverwrite(PackageManifest package, bool value);

        bool GetOverwrite(PackageManifest package);

        int Count { get; }

        IEnumerable<PackageManifest> Packages { get; }

        ExportFormat ExportFormat { get; set; }

        FileInfo ExportFile { get; set; }

        PackageDictionaryView PackageDictionaryView { get; set; }

        DirectoryInfo TemporaryExportDictionary { get; set; }
    }
}
