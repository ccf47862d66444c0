/*
 * Serves three interfaces (package restrictions, offline packages and safety devices) from one
 * object, forwarding to a PackagesRestriction, an OfflinePackages and a SafetyDevices helper,
 * mostly with tracing around each call. StartUp hooks up the refresh behaviour: it resets
 * restrictions and subscribes to the module repository's installation events and to program
 * initialization. A change in installed packages rebuilds all three helpers and raises
 * PackagesRestrictionsChanged. An installing package is vetoed when the restriction helper returns
 * a message.
 */
namespace Lanrovel.Implementations.Packages
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.IO;
    using System.Linq;
    using Attributes;
    using Engineering;
    using Engineering.Lpk.Manifest;
    using Engineering.PackageDictionaries.Dictionary;
    using Engineering.PackageManagement.Contracts.Model;
    using Engineering.PackageManagement.Contracts.Services;

    [Component]
    internal class PackagesAttributes : IPackagesRestrictions, IOfflinePackages, ISafetyDevices
    {
        private readonly PackagesRestriction packagesRestrictions;

        private readonly OfflinePackages offlinePackages;
        /// <summary>
        /// Not readonly and not created in the constructor: the field starts null and is filled on
        /// first use by any safety-device method, or replaced when program initialization or an
        /// installed-package change occurs.
        /// </summary>
        private SafetyDevices safetyDevices;

        private readonly ITracing tracing = SystemManager.GetTracing(typeof(PackagesAttributes));

        public PackagesAttributes()
        {
            this.packagesRestrictions = new PackagesRestriction(this);
            this.offlinePackages = new OfflinePackages();
        }

        /// <summary>
        /// Returns a filtered dictionary, regards all restrictions for the complete package repository.
        /// </summary>
        /// <param name="dictionary">Dictionary which fill be filtered.</param>
        /// <returns>Returns a reduced dictionary or <c>null</c> if no package restrictions exists.</returns>
        public PackageDictionary GetFilteredDictionary(PackageDictionary dictionary)
        {
            this.tracing.EnterService(dictionary);
            PackageDictionary filtered = this.packagesRestrictions.GetFilteredDictionary(dictionary);
            this.tracing.LeaveService(filtered);
            return filtered;
        }

        /// <summary>
        /// Returns the package restriction of a package.
        /// </summary>
        /// <param name="packageManifest">Package manifest.</param>
        /// <returns>Returns restriction status of a package.</returns>
        public PackageRestriction GetPackageRestriction(PackageManifest packageManifest)
        {
            this.tracing.EnterService(packageManifest);
            PackageRestriction restriction = this.packagesRestrictions.GetPackageRestriction(packageManifest);
            this.tracing.LeaveService(restriction);
            return restriction;
        }

        /// <summary>
        /// Checks if the specified file is a package restriction file.
        /// </summary>
        /// <param name="file">File to check.</param>
        /// <returns>Returns <c>true</c> if the specified file is a package restriction file.</returns>
        public bool IsPackagesRestrictionsFile(FileSystemInfo file)
        {
            this.tracing.EnterService(file);
            bool result = PackagesRestriction.IsPackagesRestrictionsFile(file);
            this.tracing.LeaveService(result);
            return result;
        }

        /// <summary>
        /// Returns the version of a package restriction file.
        /// </summary>
        /// <param name="file">File to check.</param>
        /// <returns>Returns version of a package restriction file.</returns>
        public Version GetPackagesRestrictionsFileVersion(FileSystemInfo file)
        {
            this.tracing.EnterService(file);
            Version result = this.packagesRestrictions.GetPackagesRestrictionsFileVersion(file);
            this.tracing.LeaveService(result);
            return result;
        }

        /// <summary>
        /// Event to inform observers about changes of package restrictions.
        /// </summary>
        public event EventHandler PackagesRestrictionsChanged;

        public bool IsOfflinePackage(PackageManifest packageManifest)
        {
            this.tracing.EnterService(packageManifest);
            var result = this.offlinePackages.IsOfflinePackage(packageManifest);
            this.tracing.LeaveService(result);
            return result;
        }

        /// <summary>
        /// Checks if the specified file is a offline package file.
        /// </summary>
        /// <param name="file">File to check.</param>
        /// <returns>Returns <c>true</c> if the specified file is a offline package file.</returns>
        public bool IsOfflinePackagesFile(FileSystemInfo file)
        {
            this.tracing.EnterService(file);
            var result = OfflinePackages.IsOfflinePackagesFile(file);
            this.tracing.LeaveService(result);
            return result;
        }

        /// <summary>
        /// Returns the version of a offline package file.
        /// </summary>
        /// <param name="file">File to check.</param>
        /// <returns>Returns version of a offline package file.</returns>
        public Version GetOfflinePackagesFileVersion(FileSystemInfo file)
        {
            this.tracing.EnterService(file);
            var result = this.offlinePackages.GetOfflinePackagesFileVersion(file);
            this.tracing.LeaveService(result);
            return result;
        }

        /// <summary>
        /// Returns the signature of a offline package file.
        /// </summary>
        public string GetSignatureData(FileInfo offlinePackagesFile)
        {
            this.tracing.EnterService(offlinePackagesFile);
            var result = this.offlinePackages.GetSignatureData(offlinePackagesFile);
            this.tracing.LeaveService(result);
            return result;
        }

        /// <summary>
        /// Applies the offline package file's include and exclude entries to the given names, in
        /// order: includes append missing names and excludes remove names that are present. For
        /// example, input [A] with entries Include B then Exclude A gives [B], and a later entry
        /// can undo an earlier one for the same name. A null input makes ToList throw
        /// ArgumentNullException.
        /// </summary>
        public IEnumerable<string> GetProductNamesGdcSupport(IEnumerable<string> productNames)
        {
            this.tracing.EnterService(productNames);
            var list = productNames.ToList();

            foreach (var gdcSupportProductName in this.offlinePackages.GdcSupportProductNames)
            {
                if (gdcSupportProductName.Mode == Mode.Include && !list.Contains(gdcSupportProductName.ProductName))
                {
                    list.Add(gdcSupportProductName.ProductName);
                }

                if (gdcSupportProductName.Mode == Mode.Exclude && list.Contains(gdcSupportProductName.ProductName))
                {
                    list.Remove(gdcSupportProductName.ProductName);
                }
            }

            this.tracing.LeaveService(list);
            return list;
        }

        /// <summary>
        /// Forwards to the offline helper's check of an installed file, without the tracing used by
        /// the other members.
        /// </summary>
        public bool IsOfflinePackageFileProperlyInstalled(FileInfo file)
        {
            return this.offlinePackages.IsInstalledOfflinePackagesFileValid(file);
        }

        /// <summary>
        /// Restrictions are reset immediately, whereas offline packages and safety devices are
        /// first refreshed when the program reports it is initialized. From then on, every change
        /// in installed packages resets all three. Reading ModuleRepository here can trigger
        /// service injection.
        /// </summary>
        public void StartUp()
        {
            this.packagesRestrictions.Reset();
            this.ModuleRepository.InstalledPackagesChanged += (sender, args) =>
                {
                    this.ResetPackagesRestrictions();
                };
            SystemManager.ProgramInitialized += (sender, args) =>
                {
                    this.offlinePackages.Reset();
                    this.safetyDevices = new SafetyDevices();
                };
            this.ModuleRepository.InstallingPackage += this.ModuleRepositoryOnInstallingPackage;
        }

        /// <summary>
        /// The getter injects services on demand while no repository has been set, so StartUp can
        /// reach the repository even if the container has not yet filled the property.
        /// </summary>
        [Microsoft.Practices.Unity.Dependency]
        public IModuleRepository ModuleRepository
        {
            get
            {
                if (this.moduleRepository == null)
                {
                    SystemManager.InjectServices(this);
                }

                return this.moduleRepository;
            }

            set
            {
                this.moduleRepository = value;
            }
        }

        private IModuleRepository moduleRepository;

        /// <summary>
        /// Copies the delegate to a local first, so a handler removed between the null check and
        /// the call cannot cause a NullReferenceException.
        /// </summary>
        private void OnPackagesRestrictionsChanged()
        {
            var handler = this.PackagesRestrictionsChanged;
            if (handler != null)
            {
                handler(this, new EventArgs());
            }
        }

        /// <summary>
        /// Rebuilds every helper before raising the event, so listeners that query restrictions,
        /// offline packages or safety devices see the new state.
        /// </summary>
        private void ResetPackagesRestrictions()
        {
            this.packagesRestrictions.Reset();
            this.offlinePackages.Reset();
            this.safetyDevices = new SafetyDevices();
            this.OnPackagesRestrictionsChanged();
        }

        /// <summary>
        /// A non-null message from the restriction helper means the package is not allowed: the
        /// install is cancelled and the message is passed back through the event arguments. A null
        /// message lets installation continue.
        /// </summary>
        private void ModuleRepositoryOnInstallingPackage(object sender, PackageInstallEventArgs packageInstallEventArgs)
        {
            PackageManifest packageManifest = packageInstallEventArgs.PackageManifest;
            var message = this.packagesRestrictions.OnInstallingPackage(packageManifest);

            if (message != null)
            {
                packageInstallEventArgs.Cancel = true;
                packageInstallEventArgs.Message = message;
            }
        }

        #region ISafe device interface

        /// <summary>
        /// Creates the helper on first use, so support queries work even before program
        /// initialization has built one.
        /// </summary>
        bool ISafetyDevices.IsSafetyDeviceSupported(string encodedType, HostApplication application)
        {
            if (this.safetyDevices == null)
            {
                this.safetyDevices = new SafetyDevices();
            }

            return this.safetyDevices != null && this.safetyDevices.IsSupported(encodedType, application);
        }

        /// <summary>
        /// Uses the same lazy creation as IsSafetyDeviceSupported, then forwards the call with
        /// tracing.
        /// </summary>
        bool ISafetyDevices.IsValidFile(FileSystemInfo file)
        {
            this.tracing.EnterService(file);
            if (this.safetyDevices == null)
            {
                this.safetyDevices = new SafetyDevices();
            }

            var result= this.safetyDevices.IsValidFile(file);
            this.tracing.LeaveService(result);
            return result;
        }

        Version ISafetyDevices.GetFileVersion(FileSystemInfo file)
        {
            this.tracing.EnterService(file);
            if (this.safetyDevices == null)
            {
                this.safetyDevices = new SafetyDevices();
            }

            var result = this.safetyDevices.GetFileVersion(file);
            this.tracing.LeaveService(result);
            return result;
        }

        string ISafetyDevices.GetSignatureData(FileInfo file)
        {
            this.tracing.EnterService(file);
            if (this.safetyDevices == null)
            {
                this.safetyDevices = new SafetyDevices();
            }

            var result = this.safetyDevices.GetSignatureData(file);
            this.tracing.LeaveService(result);
            return result;
        }

        /// <summary>
        /// Untraced counterpart that also makes sure the helper exists before checking an installed
        /// safety-devices file.
        /// </summary>
        public bool IsSafetyDevicesFileProperlyInstalled(FileInfo file)
        {
            if (this.safetyDevices == null)
            {
                this.safetyDevices = new SafetyDevices();
            }

            return this.safetyDevices.IsInstalledSafetyDevicesFileValid(file);
        }

        #endregion
    }
}
