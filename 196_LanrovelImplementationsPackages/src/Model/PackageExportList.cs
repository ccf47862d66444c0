using System;
using System.Collections.Generic;
using System.IO;
using Lanrovel.Engineering.Lpk.Manifest;
using Lanrovel.Engineering.PackageDictionaries.DictionaryView;
using Lanrovel.Engineering.PackageManagement.Contracts.Model;

namespace Lanrovel.Implementations.Packages.Model
{
    /// <summary>
    /// This class represent a collection of packages which can be exported.
    /// </summary>
    internal class PackageExportList : IPackageExportList
    {
        #region Inner Classes

        /// <summary>
        /// Export state for one package. New entries start with Overwrite set to true.
        /// </summary>
        private class ExportInfo
        {
            public ExportInfo(FileInfo file)
            {
                File = file;
                Overwrite = true;
            }

            public FileInfo File { get; set; }
            public bool Overwrite { get; set; }
        }

        #endregion Inner Classes

        #region Fields

        /// <summary>
        /// Keyed by manifest equality, so adding the same package twice yields one entry. A null
        /// manifest makes the dictionary throw ArgumentNullException.
        /// </summary>
        private readonly Dictionary<PackageManifest, ExportInfo> packages = new Dictionary<PackageManifest, ExportInfo>();

        #endregion Fields

        #region IPackageExportList Members

        /// <summary>
        /// Add a complete package to the package export list.
        /// </summary>
        /// <param name="package"></param>
        /// <param name="file"></param>
        public void Add(PackageManifest package, FileInfo file)
        {
            // Adding a package that is already listed only replaces its file and keeps any
            // Overwrite value set earlier.
            if (packages.ContainsKey(package))
            {
                packages[package].File = file;
                return;
            }

            packages.Add(package, new ExportInfo(file));
        }

        /// <summary>
        /// Get file to export a package.
        /// </summary>
        /// <param name="package"></param>
        /// <returns></returns>
        public FileInfo GetPackageFileInfo(PackageManifest package)
        {
            // Returns null for a package that was never added, instead of throwing.
            return packages.ContainsKey(package) ? packages[package].File : null;
        }

        /// <summary>
        /// Set the overwrite flag.
        /// </summary>
        /// <param name="package"></param>
        /// <param name="value"></param>
        public void SetOverwrite(PackageManifest package, bool value)
        {
            // Unlike GetPackageFileInfo, the overwrite accessors require the package to have been
            // added first.
            if (!packages.ContainsKey(package))
            {
                throw new ArgumentException("List does not contains package", nameof(package));
            }

            packages[package].Overwrite = value;
        }

        /// <summary>
        /// Gets the overwrite flag.
        /// </summary>
        /// <param name="package"></param>
        /// <returns></returns>
        public bool GetOverwrite(PackageManifest package)
        {
            if (!packages.ContainsKey(package))
            {
                throw new ArgumentException("List does not contains package", nameof(package));
            }
            return packages[package].Overwrite;
        }

        /// <summary>
        /// Gets the number of packages within the export list.
        /// </summary>
        public int Count => packages.Count;

        /// <summary>
        /// Get packages included in the export list.
        /// </summary>
        public IEnumerable<PackageManifest> Packages => packages.Keys;

        /// <summary>
        /// The export format.
        /// </summary>
        public ExportFormat ExportFormat { get; set; }

        /// <summary>
        /// Export file if exporting to a archive. Must me null if conversion is running.
        /// </summary>
        public FileInfo ExportFile { get; set; }

        /// <summary>
        /// Dictionary view of exported packages.
        /// </summary>
        public PackageDictionaryView PackageDictionaryView { get; set; }

        /// <summary>
        /// If exporting to file, the temporary folder structure is located here;
        /// </summary>
        public DirectoryInfo TemporaryExportDictionary { get; set; }

        #endregion IPackageExportList Members
    }
}
