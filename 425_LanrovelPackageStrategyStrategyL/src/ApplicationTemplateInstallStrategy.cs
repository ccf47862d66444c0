/*
 * Installs application template packages, which must have Content set to ApplicationTemplate or
 * UserApplicationTemplate. Each goes into a folder below root/Content chosen by
 * GetInstallDirectory, which InstallModule and GetModuleFile both use, and RemoveModule goes
 * through GetModuleFile, so all three agree on a module's location. Packages with a
 * DeviceApplication property use the base class for installation state and online identification.
 * All others are identified by package name plus the optional ApplicationVersion property.
 * GetInstallationState reports a package as installed when an installed package of the same
 * Content has equal identification. RemoveModule deletes the module file, then deletes its folder
 * once that folder holds no files, unless it is the Content folder itself.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using Lanrovel.Engineering;
using Lanrovel.Engineering.Lpk;
using Lanrovel.Engineering.Lpk.Manifest;
using Lanrovel.Engineering.PackageDictionaries.DictionaryView;
using Lanrovel.Engineering.PackageManagement;
using Lanrovel.Engineering.PackageManagement.Contracts.Model;
using Lanrovel.Engineering.PackageManagement.Contracts.Services;
using Lanrovel.Engineering.PackageManagement.Contracts.Services.Strategies;
using Lanrovel.SystemManagement.Utilities;

namespace Lanrovel.PackageStrategy.StrategyLibrary
{
    /// <summary>Implementation of IInstallPackageStrategy for application template packages</summary>
    [CLSCompliant(false)]
    public class ApplicationTemplateInstallStrategy : DefaultInstallStrategy
    {
        /// <summary>
        /// Used only to log a failed folder deletion in RemoveModule.
        /// </summary>
        private readonly ITracing tracing;

        /// <summary>
        /// These two Content values are the only ones InstallModule accepts.
        /// </summary>
        private const string ApplicationTemplateContent = "ApplicationTemplate";
        private const string UserApplicationTemplateContent = "UserApplicationTemplate";
        /// <summary>
        /// When present in a manifest, this property selects an Id-named folder (outside the Tool
        /// case) and hands state and identification to the base class.
        /// </summary>
        private const string DeviceApplicationProperty = "DeviceApplication";

        public ApplicationTemplateInstallStrategy()
        {
            tracing = SystemManager.GetTracing(this);
        }

        public override string Name
        {
            get { return "ApplicationTemplateStrategy"; }
        }

        /// <summary>
        /// Appends " V" and ApplicationVersion when that property exists; for example, name Demo
        /// with version 2.1 gives "Demo V2.1".
        /// </summary>
        public override string GetDisplayName(PackageManifest packageManifest)
        {
            if (packageManifest == null) return string.Empty;

            var displayNameBuilder = new StringBuilder(packageManifest.PackageName.Text);
            if (packageManifest.Properties.Contains("ApplicationVersion"))
            {
                displayNameBuilder.AppendFormat(" V{0}", packageManifest.Properties["ApplicationVersion"]);
            }
            return displayNameBuilder.ToString();
        }

        /// <summary>Installs a package module</summary>
        /// <param name="package">Package to install</param>
        /// <exception cref="ArgumentNullException"><paramref name="package"/> is null</exception>
        public override FileInfo InstallModule(Lanrovel.Engineering.Lpk.LPK package, PackageModule packageModule, DirectoryInfo moduleRepositoryRootFolder)
        {
            if (package == null) throw new ArgumentNullException("package");
            if (packageModule == null) throw new System.ArgumentNullException("packageModule");
            if (moduleRepositoryRootFolder == null) throw new System.ArgumentNullException("moduleRepositoryRootFolder");

            // Rejects other Content values with an ArgumentException before anything is extracted.
            if ((package.PackageManifest.Content != ApplicationTemplateContent) && (package.PackageManifest.Content != UserApplicationTemplateContent))
            {
                throw new System.ArgumentException("Package is not a application template package.");
            }

            // GetInstallDirectory returns null only when the Content folder cannot be built, in
            // which case nothing is extracted.
            var installDirectory = GetInstallDirectory(package.PackageManifest, moduleRepositoryRootFolder);
            if (installDirectory != null)
            {
                return PackageManager.ExtractModule(package, packageModule, installDirectory);
            }
            return null;
        }

        /// <summary>Removes a package module</summary>
        /// <param name="packageManifest">manifest of package to remove</param>
        /// <exception cref="ArgumentNullException"><paramref name="packageManifest"/> is null</exception>
        public override void RemoveModule(PackageManifest packageManifest, PackageModule packageModule, DirectoryInfo moduleRepositoryRootFolder)
        {
            if (packageManifest == null) throw new ArgumentNullException("packageManifest");
            if (packageModule == null) throw new ArgumentNullException("packageModule");
            if (moduleRepositoryRootFolder == null) throw new System.ArgumentNullException("moduleRepositoryRootFolder");

            // This folder is checked for null and kept from deletion below; the file location
            // comes from GetModuleFile.
            var packageFilesFolder = moduleRepositoryRootFolder.Combine(packageManifest.Content);
            if (packageFilesFolder == null) return;
            // The file path comes from the same directory rules used at install time. Its parent
            // folder is remembered so it can be removed once empty.
            var packageFile = GetModuleFile(packageManifest, packageModule, moduleRepositoryRootFolder);
            if (packageFile == null) return;
            var packageFolder = packageFile.Directory;
            if (packageFile.Exists)
            {
                packageFile.Delete();
            }

            // The folder is deleted only if it exists, has no files directly inside it, and is not
            // the Content folder. The Content comparison ignores case and trailing separators, so
            // root\X\ and root\x count as the same.
            if ((packageFolder != null) && packageFolder.Exists && (packageFolder.GetFiles().Length == 0)
                && !string.Equals(packageFolder.FullName.TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar),
                                  packageFilesFolder.FullName.TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar),
                                  StringComparison.OrdinalIgnoreCase))
            {
                try
                {
                    packageFolder.Delete(true);
                }
                catch (Exception exception)
                {
                    // A failed deletion is traced and swallowed, so removing the module file still
                    // counts as done.
                    tracing.Exception("Can not delete application template modules folder", exception);
                }
            }
        }

        /// <summary>Returns the file of a package module</summary>
        /// <param name="packageManifest">package manifest to get the file from</param>
        /// <exception cref="ArgumentNullException"><paramref name="packageManifest"/> is null</exception>
        public override FileInfo GetModuleFile(PackageManifest packageManifest, PackageModule packageModule, DirectoryInfo moduleRepositoryRootFolder)
        {
            if (packageManifest == null) throw new ArgumentNullException("packageManifest");
            if (packageModule == null) throw new ArgumentNullException("packageModule");
            if (moduleRepositoryRootFolder == null) throw new System.ArgumentNullException("moduleRepositoryRootFolder");

            // Resolves the path without checking that the file exists. In the InstallGuid case,
            // GetInstallDirectory may create the Id folder as a side effect.
            var installDirectory = GetInstallDirectory(packageManifest, moduleRepositoryRootFolder);
            if (installDirectory == null) return null;

            return installDirectory.AddFileName(packageModule.Name);
        }

        /// <summary>Returns an InstallationState object</summary>
        /// <param name="package">package to get the state for</param>
        /// <exception cref="ArgumentNullException"><paramref name="package"/> is null</exception>
        public override Lanrovel.Engineering.PackageManagement.Contracts.Services.InstallationState GetInstallationState(LPK package)
        {
            if (package == null) throw new ArgumentNullException("package");

            // For device applications the base class returns a plain not-installed state.
            if (package.PackageManifest.Properties.Contains(DeviceApplicationProperty))
            {
                return base.GetInstallationState(package);
            }

            var identifier = GetApplicationIdentification(package.PackageManifest);
            var installedPackages = ModuleRepository.GetInstalledPackagesDictionary(true);
            foreach (var compatedPackage in installedPackages.PackageManifests)
            {
                // Only installed packages with the same Content are compared.
                if (!package.PackageManifest.Content.Equals(compatedPackage.Content)) continue;

                var appIdentification = GetApplicationIdentification(compatedPackage);
                // Equality follows the new package's identification. For example, Demo with no
                // version matches an installed Demo 2.0, while Demo 1.0 does not match Demo 2.0.
                if (!identifier.Equals(appIdentification)) continue;

                // package alread installed
                var message = string.Format(CultureInfo.InvariantCulture,
                                            Lanrovel.PackageStrategy.StrategyLibrary.Properties.Resources.ApplicationTemplateAlreadyInstalled,
                                            identifier.Name, identifier.Version);
                // The first installed package with matching identification is reported as equal
                // and blocks installation.
                return new Lanrovel.Engineering.PackageManagement.Contracts.Services.InstallationState
                {
                    IsInstallable = false,
                    IsInstalled = true,
                    PackageCompareType = PackageCompareType.Equal,
                    Message = message,
                    InstalledPackage = compatedPackage,
                };
            }

            return new Lanrovel.Engineering.PackageManagement.Contracts.Services.InstallationState { IsInstalled = false };
        }

        public override IOnlineIdentificationAttributes GetOnlineIdentificationAttributes(LPK package)
        {
            if (package == null) throw new ArgumentNullException("package");

            if (package.PackageManifest.Properties.Contains(DeviceApplicationProperty))
            {
                // The base class returns null for device applications.
                return base.GetOnlineIdentificationAttributes(package);
            }

            return GetApplicationIdentification(package.PackageManifest);
        }

        /// <summary>
        /// Version stays null when ApplicationVersion is absent. A null package name makes the
        /// attribute constructor throw.
        /// </summary>
        private static ApplicationOnlineIdentificationAttributes GetApplicationIdentification(PackageManifest packageManifest)
        {
            string appVersion = null;

            if (packageManifest.Properties.Contains("ApplicationVersion"))
            {
                appVersion = packageManifest.Properties["ApplicationVersion"];
            }

            return new ApplicationOnlineIdentificationAttributes(packageManifest.PackageName.Text, appVersion);
        }

        /// <summary>
        /// Chooses among three layouts. With the special Tool value, files go to Content/IdString
        /// if InstallGuid is "true" and otherwise straight into Content. Without it, files go to
        /// Content/IdString for device applications, or to Content/sanitized package name.
        /// </summary>
        protected static DirectoryInfo GetInstallDirectory(PackageManifest packageManifest, DirectoryInfo moduleRepositoryRootFolder)
        {
            var installationDirectory = moduleRepositoryRootFolder.Combine(packageManifest.Content);
            if (installationDirectory == null) return null;

            DirectoryInfo installDirectory;
            if (packageManifest.Properties.Contains("Tool")
                && (packageManifest.Properties["Tool"] == "EasyUiDesigner"))
            {
                // InstallGuid is compared case-insensitively, so "TRUE" also selects the Id
                // subfolder, which is created here if missing.
                if(packageManifest.Properties.Contains("InstallGuid")
                && packageManifest.Properties["InstallGuid"].Equals("true", StringComparison.OrdinalIgnoreCase))
                {
                    installDirectory = installationDirectory.Combine(packageManifest.IdString);
                    if (!installDirectory.Exists)
                    {
                        installDirectory.Create();
                    }
                }
                else
                {
                    // Files then sit directly in the Content folder, which is why RemoveModule
                    // refuses to delete that folder.
                    installDirectory = installationDirectory; 
                }
                
            }
            else
            {
                // A package named "My App" gets the folder Content/My_App. Unlike the Id case
                // above, this folder is not created here.
                installDirectory = installationDirectory.Combine(
                    packageManifest.Properties.Contains(DeviceApplicationProperty) ?
                        packageManifest.IdString :
                        CreateValidFileName(packageManifest.PackageName.Text));
            }
            return installDirectory;
        }

        /// <summary>
        /// Identifies a template by name and optional version. A null Version on the receiving
        /// instance means only names are compared, so a.Equals(b) can differ from b.Equals(a).
        /// </summary>
        private class ApplicationOnlineIdentificationAttributes : IOnlineIdentificationAttributes
        {
            public ApplicationOnlineIdentificationAttributes(string name, string version)
            {
                Name = name ?? throw new ArgumentNullException(nameof(name));
                Version = version;
            }

            public string Name { get; }
            public string Version { get; }

            public override bool Equals(object obj)
            {
                var other = obj as ApplicationOnlineIdentificationAttributes;
                if (other == null)
                {
                    return false;
                }

                if (Version != null)
                {
                    return Name.Equals(other.Name) && Version.Equals(other.Version);
                }

                return Name.Equals(other.Name);
            }

            public override int GetHashCode()
            {
                if (Version != null)
                {
                    // Combines both hashes when a version is present, otherwise uses the name hash
                    // alone, matching the two Equals paths.
                    return Name.GetHashCode() + Version.GetHashCode();
                }

                return Name.GetHashCode();
            }

            /// <summary>
            /// Joins name and version with a comma and two spaces; a null version leaves the text
            /// after the comma empty.
            /// </summary>
            public string GetAttributeText => $"{Name},  {Version}";
        }
    }
}
