/*
 * Provides the base behaviour that install strategies override. The defaults place each module
 * directly in root/Content on install, resolve the same path for lookup and removal, report every
 * package as not installed, and give no online identification. PackageManager and ModuleRepository
 * are filled through Dependency attributes. Each getter asks SystemManager to inject services
 * whenever its field is still null, so a strategy created without a container resolves them on
 * first use. Other members supply neutral defaults for view-node updates and ambiguity blocking,
 * plus helpers for wiping a Content folder, sanitizing file names and deleting empty folders.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Lanrovel.Engineering;
using Lanrovel.Engineering.Lpk;
using Lanrovel.Engineering.Lpk.Manifest;
using Lanrovel.Engineering.PackageDictionaries.DictionaryView;
using Lanrovel.Engineering.PackageManagement.Contracts.Services;
using Lanrovel.Engineering.PackageManagement.Contracts.Services.Strategies;
using Microsoft.Practices.Unity;
using Lanrovel.SystemManagement.Utilities;
using SystemInvalidOperationException = System.InvalidOperationException;
using System.Collections.Generic;
using Lanrovel.Engineering.PackageManagement.Contracts.Model;
using System.Security.Principal;
using System.Security;

namespace Lanrovel.PackageStrategy.StrategyLibrary
{
    /// <summary>Default implementation for IInstallPackageStrategy</summary>
    [CLSCompliant(false)]
    public abstract class DefaultInstallStrategy : IInstallPackageStrategy
    {
        /// <summary>
        /// These fields back the lazily injected properties and stay null until injection or a
        /// setter assigns them.
        /// </summary>
        private IModuleRepository moduleRepository;
        private readonly ITracing tracing;
        private IPackageManager packageManager;

        /// <summary>Gets or sets the PackageManager</summary>
        [Dependency]
        public IPackageManager PackageManager
        {
            get
            {
                // Injection is requested on every access while the field is null, so the getter
                // can still return null if injection supplies nothing.
                if (packageManager == null)
                {
                    SystemManager.InjectServices(this);
                }
                return packageManager;
            }
            set { packageManager = value; }
        }

        /// <summary>Gets or sets the ModuleRepository</summary>
        [Dependency]
        public IModuleRepository ModuleRepository
        {
            get
            {
                if (moduleRepository == null)
                {
                    SystemManager.InjectServices(this);
                }
                return moduleRepository;
            }
            set { moduleRepository = value; }
        }

        /// <summary>Creates a new instance of <see cref="DefaultInstallStrategy"/></summary>
        protected DefaultInstallStrategy()
        {
            // The tracing instance is used by CleanModulesFolder and RemoveEmptyDirectory to log
            // swallowed exceptions.
            tracing = SystemManager.GetTracing(this);
        }

        /// <summary>Gets the name of the <see cref="IInstallPackageStrategy"/></summary>
        [Browsable(false)]
        public abstract string Name { get; }

        /// <summary>
        /// Gets the display name for specified package manifest
        /// </summary>
        public virtual string GetDisplayName(PackageManifest packageManifest)
        {
            if (packageManifest == null) return string.Empty;
            // Prefers the name localized for the current language and falls back to the plain text
            // when that is empty. The result is the name followed by the version in parentheses,
            // such as "Pump (1.2)".
            var localizedName = packageManifest.PackageName.GetLocalizedText(CultureSettings.Language);
            if (string.IsNullOrEmpty(localizedName)) localizedName = packageManifest.PackageName.Text;
            return string.Format(CultureInfo.InvariantCulture, "{0} ({1})", localizedName, packageManifest.Version);
        }

        /// <summary>Installs the module of the passed <paramref name="package"/>.</summary>
        /// <param name="package">The package that holds the module.</param>
        /// <param name="packageModule">The package module to install.</param>
        /// <returns>The file that has been installed.</returns>
        public virtual System.IO.FileInfo InstallModule(Lanrovel.Engineering.Lpk.LPK package, PackageModule packageModule, DirectoryInfo moduleRepositoryRootFolder)
        {
            if (package == null) throw new System.ArgumentNullException("package");
            if (packageModule == null) throw new System.ArgumentNullException("packageModule");
            if (moduleRepositoryRootFolder == null) throw new System.ArgumentNullException("moduleRepositoryRootFolder");

            // Without an override, every module of a package shares the single root/Content
            // folder.
            var packageFilesFolder = moduleRepositoryRootFolder.Combine(package.PackageManifest.Content);

            if (packageFilesFolder == null) return null;
            return PackageManager.ExtractModule(package, packageModule, packageFilesFolder);
        }

        /// <summary>Removes a package module</summary>
        /// <param name="packageManifest">manifest of package to remove</param>
        /// <exception cref="ArgumentNullException"><paramref name="packageManifest"/> is null</exception>
        public virtual void RemoveModule(PackageManifest packageManifest, PackageModule packageModule, DirectoryInfo moduleRepositoryRootFolder)
        {
            if (packageManifest == null) throw new ArgumentNullException("packageManifest");
            if (packageModule == null) throw new ArgumentNullException("packageModule");
            if (moduleRepositoryRootFolder == null) throw new System.ArgumentNullException("moduleRepositoryRootFolder");

            var packageFilesFolder = moduleRepositoryRootFolder.Combine(packageManifest.Content);
            var moduleFile = new FileInfo(Path.Combine(packageFilesFolder.FullName, packageModule.Name));
            if (moduleFile.Exists)
            {
                // Clears attributes such as read-only first, since FileInfo.Delete fails on
                // read-only files.
                moduleFile.Attributes = FileAttributes.Normal;
                moduleFile.Delete();
            }
        }

        /// <summary>Returns the file of a package module</summary>
        /// <param name="packageManifest">package manifest to get the file from</param>
        /// <exception cref="ArgumentNullException"><paramref name="packageManifest"/> is null</exception>
        public virtual FileInfo GetModuleFile(PackageManifest packageManifest, PackageModule packageModule, DirectoryInfo moduleRepositoryRootFolder)
        {
            if (packageManifest == null) throw new ArgumentNullException("packageManifest");
            if (packageModule == null) throw new ArgumentNullException("packageModule");
            if (moduleRepositoryRootFolder == null) throw new System.ArgumentNullException("moduleRepositoryRootFolder");

            var repositoryFolder = moduleRepositoryRootFolder.Combine(packageManifest.Content);

            // Returns the path whether or not the file exists.
            return new FileInfo(Path.Combine(repositoryFolder.FullName, packageModule.Name));
        }

        /// <summary>Returns an InstallationState object</summary>
        /// <param name="package">package to get the state for</param>
        /// <exception cref="ArgumentNullException"><paramref name="package"/> is null</exception>
        public virtual InstallationState GetInstallationState(LPK package)
        {
            // Reports every package as not installed, so no duplicate check blocks installation.
            return new InstallationState { IsInstalled = false };
        }

        public virtual IOnlineIdentificationAttributes GetOnlineIdentificationAttributes(LPK package)
        {
            // Null means the strategy offers no online identification.
            return null;
        } 

        #region IInstallPackageStrategy Members

        /// <summary>
        /// Subclasses set this when they swallow an exception, as the parameter description
        /// strategy does in GetInstallationState.
        /// </summary>
        public string ErrorMessage { get; protected set; }

        /// <summary>
        /// Updates the view nodes (in a dictionary) for the package
        /// </summary>
        /// <param name="packageManifest">The manifest</param>
        public virtual void UpdateViewNodes(PackageManifest packageManifest, Lanrovel.Engineering.IReadOnlyCollection<ViewNode> viewNodes)
        {
            /* Overwite this method in a derrived class if you need to modify the view nodes (added by modules) 
             * after installation or uninstallation. */
        }

        public virtual Tuple<IList<IImportFileSupplement>, IList<IImportFileSupplement>> BlockAmbiguitiesBeforeInstallationChecks(IList<IImportFileSupplement> candidates)
        {
            // The first list returns every candidate unchanged and the second is empty, so nothing
            // is blocked by default.
            return new Tuple<IList<IImportFileSupplement>, IList<IImportFileSupplement>>(candidates, new List<IImportFileSupplement>());
        }

        public virtual bool SupportsBlockingAmbiguitiesBeforeInstallationCheck(PackageManifest packageManifest)
        {
            return false;
        }

        #endregion

        /// <summary>
        /// Clears attributes on every file in the tree so read-only files do not stop the recursive
        /// delete. Any exception is traced and swallowed, which can leave the folder partly
        /// deleted.
        /// </summary>
        public virtual void CleanModulesFolder(string content, DirectoryInfo moduleRepositoryRootFolder)
        {
            try
            {
                var dir = moduleRepositoryRootFolder.Combine(content);
                if (dir.Exists)
                {
                    var files = dir.GetFiles("*.*", SearchOption.AllDirectories);
                    foreach (var fileInfo in files)
                    {
                        fileInfo.Attributes = FileAttributes.Normal;
                    }

                    dir.Delete(true);
                }
            }
            catch (Exception ex)
            {
                tracing.Exception(ex);
            }
        }

        /// <summary>Removes all invalid chars from a filename</summary>
        /// <param name="name">the filename to validate</param>
        protected static string CreateValidFileName(string name)
        {
            // Every character outside ASCII letters, digits, '.', '_' and '-' becomes '_'; for
            // example, "Mix Tank/2" turns into "Mix_Tank_2".
            Regex regEx = new Regex("[^0-9a-zA-Z._-]");
            return regEx.Replace(name, "_");
        }

        protected void RemoveEmptyDirectory(DirectoryInfo directory)
        {
            // Deletes only when the folder holds neither files nor subfolders. A failed delete is
            // traced rather than thrown.
            if (directory != null && directory.Exists && directory.GetFiles().Length == 0 &&
                directory.GetDirectories().Length == 0)
            {
                try
                {
                    directory.Delete(true);
                }
                catch (Exception ex)
                {
                    tracing.Exception("Can not delete package installation folder", ex);
                }
            }
        }
    }
}
