using Lanrovel.Engineering;
using Lanrovel.Engineering.Lpk;
using Lanrovel.Engineering.Lpk.Manifest;
using Lanrovel.Engineering.PackageManagement.Contracts.Model;
using Lanrovel.Engineering.PackageManagement.Contracts.Services;
using Lanrovel.Implementations.Packages.Model;
using Lanrovel.PackageStrategy.ImportStrategyLibrary.Properties;

using System;
using System.IO;

namespace Lanrovel.PackageStrategy.ImportStrategyLibrary
{
    /// <summary>
    /// Strategy that imports an package restrictions file
    /// </summary>
    public class PackagesAttributesImportStrategy : DefaultImportStrategy
    {
        #region Fields

        /// <summary>
        /// The restrictions service
        /// </summary>
        private IPackagesRestrictions packagesRestrictions;

        /// <summary>
        /// The offline packages service
        /// </summary>
        private IOfflinePackages offlinePackages;

        /// <summary>
        /// The safety devices service
        /// </summary>
        private ISafetyDevices safetyDevices;

        #endregion

        #region Overrides

        /// <summary>
        /// Indicates whether the package restrictions import is supported
        /// </summary>
        /// <param name="import">The import's system info</param>
        /// <returns>True if the import system info is a package restrictions file, false otherwise</returns>
        public override bool IsSupported(FileInfo import)
        {
            if (import == null)
            {
                throw new ArgumentNullException("import");
            }

            FileInfo moduleInfo;
            // This check always passes, because null was already rejected above.
            if (import != null)
            {
                moduleInfo = import;
                if (!moduleInfo.Exists)
                {
                    return false;
                }
            }
            else
            {
                return false;
            }

            // Only the restrictions service is checked for null; the offline packages and safety
            // devices services are used without a check, and all three depend on SystemManager
            // being initialized.
            if (PackagesRestrictions == null)
            {
                return false;
            }

            // The file types are tried in order, and the first match decides; Import uses the same
            // order to pick the version reader.
            return (PackagesRestrictions.IsPackagesRestrictionsFile(moduleInfo) ||
                OfflinePackages.IsOfflinePackagesFile(moduleInfo) ||
                (SafetyDevices.IsValidFile(moduleInfo)));
        }

        /// <summary>
        /// The display name of this import 
        /// </summary>
        public override string DisplayName
        {
            get
            {
                return Resources.PackageAttributesImportText;
            }
        }

        /// <summary>
        /// The import file selection text
        /// </summary>
        public override string ImportFileSelectText
        {
            get
            {
                return Resources.PackageAttributesSelectText;
            }
        }

        /// <summary>
        /// Imports the given system info file to the given package
        /// </summary>
        /// <param name="package">The package to import to</param>
        /// <param name="importInfo">The file to import</param>
        /// <param name="forceImport">Indicates whether the package shall be imported forced even if it is available with a newer revision</param>
        /// <returns>The result of the import</returns>
        public override IImportResult Import(LPK package, FileInfo importInfo, bool forceImport)
        {
            if (package == null)
            {
                throw new ArgumentNullException("package");
            }
            if (importInfo == null)
            {
                throw new ArgumentNullException("importInfo");
            }

            if (PackagesRestrictions == null)
            {
                return new ImportResultObject(importInfo, package, ImportResult.Failure, Resources.PackageRestrictionNotInitialized);
            }

            // find out version of module
            Version moduleVersion = null;
            if (PackagesRestrictions.IsPackagesRestrictionsFile(importInfo))
            {
                // takes some time
                moduleVersion = PackagesRestrictions.GetPackagesRestrictionsFileVersion(importInfo);
            }
            else if (OfflinePackages.IsOfflinePackagesFile(importInfo))
            {
                moduleVersion = OfflinePackages.GetOfflinePackagesFileVersion(importInfo);
            }
            else if (SafetyDevices.IsValidFile(importInfo))
            {
                moduleVersion = SafetyDevices.GetFileVersion(importInfo);
            }

            // A file that matches none of the three types also gives a null version and is
            // reported as not valid.
            if (moduleVersion == null)
            {
                return new ImportResultObject(importInfo, package, ImportResult.Failure, Resources.PackageRestrictionsFileNotValid);
            }

            Engineering.Lpk.Manifest.PackageModule module = package.GetModule(importInfo.Name);
            // An equal version counts as not newer, as in the other strategies; forceImport
            // overrides it.
            if (module != null && module.Version >= moduleVersion && !forceImport)
            {
                // Not newer, do not add it to the package
                return new ImportResultObject(importInfo, package, ImportResult.NotRequired);
            }

            // An existing id is kept so that re-imports update the same package; a fresh Guid is
            // set only once.
            if (package.PackageManifest.Id == Guid.Empty)
            {
                package.PackageManifest.Id = Guid.NewGuid();
            }
            package.PackageManifest.Content = "PackagesAttributes";
            package.PackageManifest.InstallStrategyName = "PackagesAttributesStrategy";
            package.PackageManifest.PackageName.Text = "Restrictions";

            // Existing modules are not cleared here, so modules already in the package stay beside
            // the new one.
            SystemManager.GetService<IPackageManager>().AddModule(package, importInfo, moduleVersion);

            return new ImportResultObject(importInfo, package, ImportResult.Success);
        }

        #endregion

        #region Service Helper

        /// <summary>
        /// Gets the package restrictions service
        /// </summary>
        private IPackagesRestrictions PackagesRestrictions
        {
            get
            {
                // The service is fetched lazily and cached once found; before SystemManager is
                // initialized, this returns null and tries again on the next access.
                if (packagesRestrictions == null && SystemManager.IsInitialized)
                {
                    packagesRestrictions = SystemManager.GetService<IPackagesRestrictions>();
                }

                return packagesRestrictions;
            }
        }

        /// <summary>
        /// Gets the offline packages service
        /// </summary>
        private IOfflinePackages OfflinePackages
        {
            get
            {
                if (offlinePackages == null && SystemManager.IsInitialized)
                {
                    offlinePackages = SystemManager.GetService<IOfflinePackages>();
                }

                return offlinePackages;
            }
        }

        /// <summary>
        /// Gets the SafetyDevices service
        /// </summary>
        private ISafetyDevices SafetyDevices
        {
            get
            {
                if (safetyDevices == null && SystemManager.IsInitialized)
                {
                    safetyDevices = SystemManager.GetService<ISafetyDevices>();
                }

                return safetyDevices;
            }
        }

        #endregion
    }
}
