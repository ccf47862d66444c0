/*
 * Installs, locates and removes modules for application parameter description packages, storing
 * each package under a Content/Id folder below the module repository root. Lookup and removal fall
 * back to the bare Content folder when no Id folder exists. GetInstallationState first looks for
 * an installed package with the same Id and rejects the new one unless the installed version is
 * older. Otherwise it gets the new package's ApplParDescCheckSum through
 * GetOnlineIdentificationAttributes, which extracts the first module to a temporary folder and
 * reads it. That checksum is compared with the one stored in each installed LDP module of the same
 * Content, and a match reports that package as already installed and equal. Exceptions raised
 * during this check are stored in ErrorMessage instead of propagating.
 */
using System;
using System.IO;
using System.Linq;
using Lanrovel.Engineering;
using Lanrovel.Engineering.Ldp;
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
    /// <summary>Implementation of IInstallPackageStrategy for application parameter description 9400 packages</summary>
    [CLSCompliant(false)]
    public class Application9400InstallStrategy : DefaultInstallStrategy
    {
        public override string Name
        {
            get { return "Application9400Strategy"; }
        }

        /// <summary>
        /// Uses the manifest's plain package name text, with no localization or version suffix as
        /// the base class adds; a null manifest gives an empty string.
        /// </summary>
        public override string GetDisplayName(PackageManifest packageManifest)
        {
            if (packageManifest == null) return string.Empty;
            return packageManifest.PackageName.Text;
        }

        /// <summary>Installs a package module</summary>
        /// <param name="package">Package to install</param>
        /// <exception cref="ArgumentNullException"><paramref name="package"/> is null</exception>
        public override FileInfo InstallModule(Lanrovel.Engineering.Lpk.LPK package, PackageModule packageModule, DirectoryInfo moduleRepositoryRootFolder)
        {
            if (package == null) throw new System.ArgumentNullException("package");
            if (packageModule == null) throw new System.ArgumentNullException("packageModule");
            if (moduleRepositoryRootFolder == null) throw new System.ArgumentNullException("moduleRepositoryRootFolder");
            
            // The target is root/Content/Id, so each package gets its own folder. The folder is
            // created before extraction so ExtractModule always has an existing destination.
            var packageFilesFolder = moduleRepositoryRootFolder.Combine(package.PackageManifest.Content).Combine(package.PackageManifest.Id.ToString());
            if (packageFilesFolder == null) return null;
            if (!packageFilesFolder.Exists)
            {
                packageFilesFolder.Create();
            }
            
            return PackageManager.ExtractModule(package, packageModule, packageFilesFolder);
        }

        /// <summary>Removes a package module</summary>
        /// <param name="packageManifest">manifest of package to remove</param>
        /// <exception cref="ArgumentNullException"><paramref name="packageManifest"/> is null</exception>
        public override void RemoveModule(PackageManifest packageManifest, PackageModule packageModule, DirectoryInfo moduleRepositoryRootFolder)
        {
            if (packageManifest == null) throw new ArgumentNullException("packageManifest");
            if (packageModule == null) throw new ArgumentNullException("packageModule");
            if (moduleRepositoryRootFolder == null) throw new System.ArgumentNullException("moduleRepositoryRootFolder");
            // Looks first in Content/Id and falls back to the bare Content folder when that does
            // not exist. The fallback deletes only this module's file from the Content folder,
            // leaving any other package's files stored directly under it.
            var packageFilesFolder = moduleRepositoryRootFolder.Combine(packageManifest.Content).Combine(packageManifest.Id.ToString());
            if (!packageFilesFolder.Exists)
            {
                /* Old package implementations have no Id in folder structure. */
                packageFilesFolder = moduleRepositoryRootFolder.Combine(packageManifest.Content);
                var legacyModuleFile = new FileInfo(Path.Combine(packageFilesFolder.FullName, packageModule.Name));
                if (legacyModuleFile.Exists) legacyModuleFile.Delete();
                return;
            }
            // When the Id folder exists, it is deleted recursively. This removes every file of the
            // package, not only the file named by packageModule.
            if (packageFilesFolder.Exists) packageFilesFolder.Delete(true);
        }

        /// <summary>Returns the file of a package module</summary>
        /// <param name="packageManifest">package manifest to get the file from</param>
        /// <exception cref="ArgumentNullException"><paramref name="packageManifest"/> is null</exception>
        public override FileInfo GetModuleFile(PackageManifest packageManifest, PackageModule packageModule, DirectoryInfo moduleRepositoryRootFolder)
        {
            if (packageManifest == null) throw new ArgumentNullException("packageManifest");
            if (packageModule == null) throw new ArgumentNullException("packageModule");
            if (moduleRepositoryRootFolder == null) throw new System.ArgumentNullException("moduleRepositoryRootFolder");
            var packageFilesFolder = moduleRepositoryRootFolder.Combine(packageManifest.Content).Combine(packageManifest.Id.ToString());
            // Uses the same Content/Id-then-Content order as RemoveModule, so the path returned is
            // the one RemoveModule would act on. The file is not checked for existence.
            if (!packageFilesFolder.Exists)
            {
                /* Old package implementations have no Id in folder structure. */
                packageFilesFolder = moduleRepositoryRootFolder.Combine(packageManifest.Content);
            }
            return new FileInfo(Path.Combine(packageFilesFolder.FullName, packageModule.Name));
        }

        /// <summary>Returns an InstallationState object</summary>
        /// <param name="package">package to get the state for</param>
        /// <exception cref="ArgumentNullException"><paramref name="package"/> is null</exception>
        public override Lanrovel.Engineering.PackageManagement.Contracts.Services.InstallationState GetInstallationState(LPK package)
        {
            if (package == null) throw new ArgumentNullException("package");
            // This default state is returned unchanged when the package has no modules, when an
            // older version with the same Id is installed, or when no checksum identifier can be
            // built.
            var installationInfo = new Lanrovel.Engineering.PackageManagement.Contracts.Services.InstallationState();            

            try
            {
                if (!package.Modules.Any())
                {
                    return installationInfo;
                }

                var moduleRepository = SystemManager.GetService<IModuleRepository>();
                // Matches by Id only. The version comparison below decides whether the match
                // blocks installation.
                var installedPackage = GetInstalledPackage(package);
                if (installedPackage != null)                
                {
                    // package was installed in an older version, no extra checking needed
                    if (installedPackage.Version < package.PackageManifest.Version)
                    {
                        return installationInfo;
                    }

                    // The installed version is equal or newer, so installation is refused.
                    // IsInstalled stays false here even though a package with this Id is present.
                    installationInfo.IsInstallable = false;
                    installationInfo.IsInstalled = false;
                    installationInfo.Message = "Already installed";
                    return installationInfo;
                }

                // Extracts and reads the new package's first module. The cast fails to null when
                // the manifest has no modules, and the default state is then returned.
                var identifier =
                    GetOnlineIdentificationAttributes(package) as
                    Application9400IdentificationAttributes;
                if (identifier == null) return installationInfo;

                // Only installed packages whose Content string equals the new package's Content
                // are compared.
                foreach (var compatedPackage in moduleRepository.InstalledPackagesDictionary.PackageManifests)
                {
                    if (!compatedPackage.Content.Equals(package.PackageManifest.Content)) continue;

                    // Only the first module of each installed package is inspected, and only when
                    // its file extension is .LDP in any letter case.
                    var module = compatedPackage.Modules[0];
                    var installedModuleFile = moduleRepository.GetModuleFile(compatedPackage, module.Name);
                    if (!installedModuleFile.Extension.ToUpperInvariant().Equals(".LDP")) continue;

                    string headerProperty;
                    string headerProperty2;
                    
                    // Any failure while opening or reading the installed LDP skips that candidate
                    // instead of aborting the whole check.
                    try
                    {
                        var propertyLdp = new LDP();
                        propertyLdp.Open(installedModuleFile.FullName, FileAccess.Read);
                        headerProperty = propertyLdp.GetProperty("AdditionalContentInformation");
                        headerProperty2 = propertyLdp.GetProperty("ApplParDescCheckSum");
                        propertyLdp.Close();
                    }
                    catch (Exception)
                    {
                        // ignore parse errors
                        continue;
                    }

                    // A candidate counts only if its AdditionalContentInformation property is
                    // exactly "ApplicationParameterDescription9400". Its ApplParDescCheckSum must
                    // also equal the new package's checksum, compared ordinally.
                    if (string.IsNullOrEmpty(headerProperty) ||
                        !headerProperty.Equals("ApplicationParameterDescription9400")) continue;

                    // check if properties are identical
                    if (!identifier.ApplParDescCheckSum.Equals(headerProperty2)) continue;

                    // properties are identical
                    var message = string.Format(CultureSettings.Language,
                        Lanrovel.PackageStrategy.StrategyLibrary.Properties.Resources.ApplParDesc9400WithIdenticalCheckSumAlreadyExists, compatedPackage.PackageName.Text);
                    // The first installed package with an identical checksum is reported. The
                    // localized message is filled with that package's name.
                    return new Lanrovel.Engineering.PackageManagement.Contracts.Services.InstallationState
                    {
                        IsInstalled = true,
                        IsInstallable = false,
                        PackageCompareType = PackageCompareType.Equal,
                        Message = message,
                        InstalledPackage = compatedPackage
                    };
                }
            }
            catch (Exception exception)
            {
                // Failures from the service lookup, extraction or parsing end here. Only the
                // message is kept, and the method then falls through to a not-installed result.
                ErrorMessage = exception.Message;
            }

            // Also reached when no installed package of the same Content had a matching checksum.
            return new Lanrovel.Engineering.PackageManagement.Contracts.Services.InstallationState { IsInstalled = false };
        }

        /// <summary>
        /// Returns the installed package for the passed new one or null if no such package
        /// exists.
        /// </summary>
        /// <param name="package">A new one.</param>
        private PackageManifest GetInstalledPackage(LPK package)
        {
            // check if package was already installed
            var moduleRepository = SystemManager.GetService<IModuleRepository>();
            
            // Linear scan of the installed manifests that returns the first one with an equal Id,
            // or null if none matches. Versions are not considered here.
            foreach (var installed in moduleRepository.InstalledPackagesDictionary.PackageManifests)
            {
                if (installed.Id.Equals(package.PackageManifest.Id))
                {
                    return installed;
                }
            }

            return null;
        }

        public override IOnlineIdentificationAttributes GetOnlineIdentificationAttributes(LPK package)
        {
            if (package == null) throw new ArgumentNullException("package");
            string tempInstallLocation;

            try
            {
                var repository = SystemManager.GetService<IModuleRepository>();
                // Extraction goes below the repository's global installation folder. If there is
                // no repository, or the lookup throws InvalidOperationException, the user's
                // application data folder is used instead.
                tempInstallLocation = repository != null ? repository.GlobalInstallationFolder.FullName : Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);

            }
            catch (InvalidOperationException)
            {
                tempInstallLocation = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
            }

            // The scratch path is <base>/Temp/Application9400Install, and both levels are created
            // if missing before any module is extracted.
            var tempRootFolder = new DirectoryInfo(Path.Combine(tempInstallLocation, "Temp"));

            if (!tempRootFolder.Exists)
            {
                tempRootFolder.Create();
            }

            var extractLocation = new DirectoryInfo(Path.Combine(tempRootFolder.FullName, "Application9400Install"));

            if (!extractLocation.Exists)
            {
                extractLocation.Create();
            }

            if (package.PackageManifest.Modules.Count == 0)
            {
                return null;
            }

            var module = package.PackageManifest.Modules[0];
            // Only the first manifest module is extracted and read. Its ApplParDescCheckSum
            // property becomes the package's identification.
            var moduleFile = PackageManager.ExtractModule(package, module, extractLocation);
            string appPardesc9400_Property_ApplParDescCheckSum;
            var ldp = new LDP();

            ldp.Open(moduleFile.FullName, FileAccess.Read);
            appPardesc9400_Property_ApplParDescCheckSum = ldp.GetProperty("ApplParDescCheckSum");
            ldp.Close();

            // Clean up
            extractLocation.Delete(true);

            // The extraction folder has already been deleted recursively at this point, so only
            // the checksum string survives.
            return new Application9400IdentificationAttributes(appPardesc9400_Property_ApplParDescCheckSum);
        }

        /// <summary>
        /// Identification that holds just the checksum. Equals accepts either another instance or a
        /// plain string, so a stored checksum text can be compared directly, and GetHashCode
        /// follows the same checksum.
        /// </summary>
        internal class Application9400IdentificationAttributes : IOnlineIdentificationAttributes
        {
            public string ApplParDescCheckSum
            {
                get; private set;
            }

            public Application9400IdentificationAttributes(string applParDescCheckSum)
            {
                ApplParDescCheckSum = applParDescCheckSum;
            }

            public override bool Equals(object obj)
            {
                var otherAttributes = obj as Application9400IdentificationAttributes;
                if (otherAttributes != null)
                {
                    return ApplParDescCheckSum.Equals(otherAttributes.ApplParDescCheckSum);
                }

                var  otherAttributeText = obj as string;
                return otherAttributeText != null && ApplParDescCheckSum.Equals(otherAttributeText);
            }

            public override int GetHashCode()
            {
                return ApplParDescCheckSum.GetHashCode();
            }

            /// <summary>
            /// Exposes the checksum text itself as the attribute text.
            /// </summary>
            public string GetAttributeText
            {
                get { return ApplParDescCheckSum;  }
            }
        }
    }
}
