namespace Lanrovel.Implementations.Packages
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.IO;
    using System.Linq;
    using Engineering;
    using Engineering.Customization.Contracts.Services;
    using Engineering.Lpk;
    using Engineering.Lpk.Manifest;
    using Engineering.PackageDictionaries.Dictionary;
    using Engineering.PackageManagement.Contracts.Model;
    using Engineering.PackageManagement.Contracts.Services;
    using Engineering.PackageManagement.Contracts.Services.Strategies;
    using Lanrovel.SystemManagement.Utilities;

    /// <summary>
    /// The local repository of installed packages. It lives in the package repository folder of
    /// the customization: the dictionary of installed packages and the stored package files are
    /// kept there, and the install strategy of each package puts its modules below that folder.
    /// </summary>
    [Component]
    internal class ModuleRepository : IModuleRepository
    {
        private readonly object syncRoot = new object();
        private readonly ITracing tracing = SystemManager.GetTracing(typeof(ModuleRepository));
        private PackageDictionary installedPackages;

        public event EventHandler InstalledPackagesChanged;

        public event EventHandler<PackageInstallEventArgs> InstallingPackage;

        private static IPackageManager PackageManager => SystemManager.GetService<IPackageManager>();

        private static IPackageRepository PackageRepository => SystemManager.GetService<IPackageRepository>();

        public DirectoryInfo GlobalInstallationFolder => SystemManager.GetService<ICustomization>()?.GetPackageRepositoryDirectory();

        public PackageDictionary InstalledPackagesDictionary
        {
            get
            {
                lock (this.syncRoot)
                {
                    if (this.installedPackages == null)
                    {
                        var folder = GlobalInstallationFolder;
                        if (folder == null)
                        {
                            throw new InvalidOperationException("No package repository folder is given by the customization.");
                        }

                        if (PackageRepository.DictionaryExists(folder))
                        {
                            this.installedPackages = PackageRepository.LoadDictionary(folder);
                        }
                        else
                        {
                            folder.Create();
                            PackageRepository.WriteDictionary(PackageRepository.CreateDictionary(), folder);
                            this.installedPackages = PackageRepository.LoadDictionary(folder);
                        }
                    }

                    return this.installedPackages;
                }
            }
        }

        public PackageDictionary GetInstalledPackagesDictionary(bool allPackages)
        {
            var restrictions = SystemManager.GetService<IPackagesRestrictions>();
            return allPackages || restrictions == null ? InstalledPackagesDictionary : restrictions.GetFilteredDictionary(InstalledPackagesDictionary);
        }

        public Engineering.IReadOnlyCollection<PackageManifest> GetInstallablePackages(PackageDictionary dictionary)
        {
            var filterProvider = SystemManager.GetService<IPackagesFilterProvider>();
            var installed = InstalledPackagesDictionary;
            var result = dictionary.PackageManifests.Where(p => !installed.Contains(p) && (filterProvider == null || filterProvider.IsValidPackage(p)));
            return new Engineering.ReadOnlyCollection<PackageManifest>(result.ToList());
        }

        public string InstallPackage(FileInfo packageFile, string installationSource)
        {
            LPK package;
            try
            {
                package = PackageManager.OpenPackage(packageFile);
            }
            catch (Exception ex)
            {
                this.tracing.Exception(ex);
                return ex.Message;
            }

            return package == null ? string.Format(CultureInfo.InvariantCulture, "The package {0} cannot be opened.", packageFile.FullName) : InstallPackage(package, installationSource);
        }

        public string InstallPackage(LPK package, string installationSource)
        {
            var manifest = package.PackageManifest;
            var installingArgs = new PackageInstallEventArgs(manifest);
            InstallingPackage?.Invoke(this, installingArgs);
            if (installingArgs.Cancel)
            {
                return installingArgs.Message ?? string.Format(CultureInfo.InvariantCulture, "Installing {0} was cancelled.", manifest);
            }

            var strategy = PackageStrategyManager.GetStrategy(manifest);
            if (strategy == null)
            {
                return string.Format(CultureInfo.InvariantCulture, "No install strategy for the package content '{0}'.", manifest.Content);
            }

            var state = strategy.GetInstallationState(package);
            if (state != null && !state.IsInstallable)
            {
                return state.Message ?? string.Format(CultureInfo.InvariantCulture, "The package {0} cannot be installed.", manifest);
            }

            lock (this.syncRoot)
            {
                var dictionary = InstalledPackagesDictionary;
                var previous = dictionary.GetPackage(manifest.Id);
                if (previous != null)
                {
                    RemoveInstalledPackage(dictionary, previous);
                }

                var root = GlobalInstallationFolder;
                long size = 0;
                foreach (var module in manifest.Modules)
                {
                    var file = strategy.InstallModule(package, module, root);
                    if (file == null || !file.Exists)
                    {
                        return string.IsNullOrEmpty(strategy.ErrorMessage) ? string.Format(CultureInfo.InvariantCulture, "The module {0} cannot be installed.", module.Name) : strategy.ErrorMessage;
                    }

                    size += file.Length;
                }

                manifest.SetInstallationInfo(DateTime.Now, installationSource, size);
                PackageRepository.AddPackage(dictionary, package, string.Format(CultureInfo.InvariantCulture, "{0}_{1}.lpk", manifest.IdString, manifest.Version));
            }

            InstalledPackagesChanged?.Invoke(this, EventArgs.Empty);
            return null;
        }

        public void RemovePackages(IEnumerable<PackageManifest> packages)
        {
            lock (this.syncRoot)
            {
                var dictionary = InstalledPackagesDictionary;
                foreach (var package in packages.ToList())
                {
                    var installed = dictionary.GetPackage(package);
                    if (installed != null)
                    {
                        RemoveInstalledPackage(dictionary, installed);
                    }
                }

                PackageRepository.WriteDictionary(dictionary, GlobalInstallationFolder);
            }

            InstalledPackagesChanged?.Invoke(this, EventArgs.Empty);
        }

        public FileInfo GetModuleFile(PackageManifest package, string moduleName)
        {
            var installed = InstalledPackagesDictionary.GetPackage(package) ?? package;
            var module = installed.GetModule(moduleName);
            var strategy = PackageStrategyManager.GetStrategy(installed);
            return module == null || strategy == null ? null : strategy.GetModuleFile(installed, module, GlobalInstallationFolder);
        }

        public InstallationState GetInstallationState(LPK package)
        {
            var strategy = PackageStrategyManager.GetStrategy(package.PackageManifest);
            if (strategy == null)
            {
                return new InstallationState { IsInstallable = false, Message = string.Format(CultureInfo.InvariantCulture, "No install strategy for the package content '{0}'.", package.PackageManifest.Content) };
            }

            var state = strategy.GetInstallationState(package);
            var installed = InstalledPackagesDictionary.GetPackage(package.PackageManifest);
            if (installed != null && state.InstalledPackage == null && installed.Version == package.PackageManifest.Version)
            {
                state.IsInstalled = true;
                state.InstalledPackage = installed;
            }

            return state;
        }

        public string GetDisplayName(PackageManifest packageManifest)
        {
            var strategy = PackageStrategyManager.GetStrategy(packageManifest);
            return strategy != null ? strategy.GetDisplayName(packageManifest) : packageManifest.PackageName.Text;
        }

        /// <summary>
        /// Removes the modules and the stored package file of an installed package and takes it
        /// out of the dictionary, which is written again.
        /// </summary>
        private void RemoveInstalledPackage(PackageDictionary dictionary, PackageManifest installed)
        {
            var root = GlobalInstallationFolder;
            var strategy = PackageStrategyManager.GetStrategy(installed);
            if (strategy != null)
            {
                foreach (var module in installed.Modules)
                {
                    strategy.RemoveModule(installed, module, root);
                }
            }

            var packageFile = PackageRepository.GetPackageFile(dictionary, installed);
            if (packageFile != null)
            {
                packageFile.Attributes = FileAttributes.Normal;
                packageFile.Delete();
            }

            dictionary.Remove(installed);
            PackageRepository.WriteDictionary(dictionary, root);
        }
    }
}
