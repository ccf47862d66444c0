namespace Lanrovel.Implementations.Packages.Model
{
    using System.Collections.Generic;

    using Engineering;
    using Engineering.Lpk;
    using Engineering.PackageDictionaries.Dictionary;
    using Engineering.PackageManagement.Contracts.Model;
    using Engineering.PackageManagement.Contracts.Services;

    /// <summary>
    /// Base class for file supplements
    /// </summary>
    internal abstract class FileSupplementBase : IImportFileSupplement
    {
        protected FileSupplementBase(string packageFileName, string packageFullName)
        {
            PackageFileName = packageFileName;
            PackageFullName = packageFullName;
        }

        public string PackageFileName { get; }

        public string PackageFullName { get; }

        public LPK Package { get; set; }

        public InstallationState InstallationState { get; set; }

        public string Text { get; set; }

        /// <summary>
        /// The installation state decides when set; without it, a file counts as installable once a
        /// package was loaded.
        /// </summary>
        public bool IsInstallable => InstallationState != null ? InstallationState.IsInstallable : Package != null;

        private readonly List<string> warnings = new List<string>();

        /// <summary>
        /// Warnings only accumulate; nothing here removes them.
        /// </summary>
        public void AddWarning(string text)
        {
            warnings.Add(text);
        }

        /// <summary>
        /// The live list is exposed; a caller that casts it back to a list can change it.
        /// </summary>
        public IEnumerable<string> Warnings => this.warnings;

        public bool HasWarnings => this.warnings.Count > 0;

        /// <summary>
        /// Gets the hash value of the package file.
        /// </summary>
        /// <returns></returns>
        public abstract HashValue GetPackageFileHashValue();

        /// <summary>
        /// Gets or sets the online identification attributes.
        /// </summary>
        /// <value>
        /// The online identification attributes.
        /// </value>
        public IOnlineIdentificationAttributes OnlineIdentificationAttributes { get; set; }

        /// <summary>
        /// Specifies if an install file is ambiguous and can be updted to another object type
        /// </summary>
        public bool IsAmbiguous { get; set; }
    }
}
