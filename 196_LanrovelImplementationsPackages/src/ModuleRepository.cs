/*
 * Keeps the installed packages of the customization's package repository folder: a dictionary of
 * manifests that is loaded lazily from that folder, one stored package file per package, and
 * module files that each package's install strategy places. Installing runs the InstallingPackage
 * handlers, asks the strategy whether the package can be installed, and removes any installed
 * package with the same id. It then installs each module and adds the package to the dictionary
 * through the package repository service. Installs, removals and dictionary writes hold syncRoot,
 * and InstalledPackagesChanged is raised after the lock is released. Import preparation runs on
 * worker threads, and the preparer started last is kept so it can be cancelled.
 */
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
    using Engineering.Ldp;
    using Engineering.PackageDictionaries.DictionaryView;
    using Lanrovel.Implementations.Packages.Model;

    /// <summary>
    /// The local repository of installed packages. It lives in the package repository folder of
    /// the customization: the dictionary of installed packages and the stored package files are
    /// kept there, and the install strategy of each package puts its modules below that folder.
    /// </summary>
    [Component]
    internal class ModuleRepository : IModuleRepository
    {
        /// <summary>
        /// Guards the lazy load of installedPackages and every install, removal and dictionary
        /// write. A C# lock is reentrant, so code that already holds it can still read
        /// InstalledPackagesDictionary, which takes the lock again.
        /// </summary>
        private readonly object syncRoot = new object();
        private readonly ITracing tracing = SystemManager.GetTracing(typeof(ModuleRepository));
        /// <summary>
        /// Null until InstalledPackagesDictionary first loads it. After that the same instance is
        /// changed in place and written back to the folder.
        /// </summary>
        private PackageDictionary installedPackages;
        /// <summary>
        /// The preparer that StartPrepareImport started last; CancelPrepareImport can only reach
        /// this one.
        /// </summary>
        private ImportPreparerBase importPreparer;

        public event EventHandler InstalledPackagesChanged;

        public event EventHandler<PackageInstallEventArgs> InstallingPackage;

        /// <summary>
        /// Looked up from SystemManager on every access rather than cached.
        /// </summary>
        private static IPackageManager PackageManager => SystemManager.GetService<IPackageManager>();

        private static IPackageRepository PackageRepository => SystemManager.GetService<IPackageRepository>();

        /// <summary>
        /// Null when no customization service is registered; InstalledPackagesDictionary then
        /// throws.
        /// </summary>
        public DirectoryInfo GlobalInstallationFolder => SystemManager.GetService<ICustomization>()?.GetPackageRepositoryDirectory();

        public PackageDictionary InstalledPackagesDictionary
        {
            get
            {
                lock (this.syncRoot)
                {
                    // The dictionary is loaded only once. Later reads return the cached instance
                    // even if the file on disk changes in the meantime.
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
                            // On a first run the folder and an empty dictionary file are created,
                            // and that file is then loaded, so the cached instance always comes
                            // from disk.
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
            // With allPackages false and a restrictions service registered, callers get the
            // filtered dictionary; otherwise they get the full one.
            return allPackages || restrictions == null ? InstalledPackagesDictionary : restrictions.GetFilteredDictionary(InstalledPackagesDictionary);
        }

        public Engineering.IReadOnlyCollection<PackageManifest> GetInstallablePackages(PackageDictionary dictionary)
        {
            var filterProvider = SystemManager.GetService<IPackagesFilterProvider>();
            var installed = InstalledPackagesDictionary;
            // A package is installable when the installed dictionary does not contain it and, if a
            // filter provider exists, the filter accepts it. ToList copies the result, so later
            // changes to the dictionary do not alter the returned collection.
            var result = dictionary.PackageManifests.Where(p => !installed.Contains(p) && (filterProvider == null || filterProvider.IsValidPackage(p)));
            return new Engineering.ReadOnlyCollection<PackageManifest>(result.ToList());
        }

        /// <summary>
        /// Returns null on success and an error message otherwise. Errors from opening the file are
        /// traced and their message is returned instead of thrown.
        /// </summary>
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
            // Handlers may set Cancel and Message. A cancelled install returns before anything on
            // disk or in the dictionary changes.
            InstallingPackage?.Invoke(this, installingArgs);
            if (installingArgs.Cancel)
            {
                return installingArgs.Message ?? string.Format(CultureInfo.InvariantCulture, "Installing {0} was cancelled.", manifest);
            }

            // The strategy is chosen by the manifest's content; without one nothing is installed.
            var strategy = PackageStrategyManager.GetStrategy(manifest);
            if (strategy == null)
            {
                return string.Format(CultureInfo.InvariantCulture, "No install strategy for the package content '{0}'.", manifest.Content);
            }

            // A null state counts as installable; only a state that reports itself not installable
            // stops the install here.
            var state = strategy.GetInstallationState(package);
            if (state != null && !state.IsInstallable)
            {
                return state.Message ?? string.Format(CultureInfo.InvariantCulture, "The package {0} cannot be installed.", manifest);
            }

            lock (this.syncRoot)
            {
                var dictionary = InstalledPackagesDictionary;
                // Reinstalling or updating: any installed package with the same id is removed
                // first, including its modules and stored file, before the new modules are placed.
                var previous = dictionary.GetPackage(manifest.Id);
                if (previous != null)
                {
                    RemoveInstalledPackage(dictionary, previous);
                }

                var root = GlobalInstallationFolder;
                long size = 0;
                // size is the sum of the module file lengths; two modules of 1,000 and 2,500 bytes
                // give 3,500. The first module that yields no existing file ends the install with
                // the strategy's message or a generic one. By then the previous version has
                // already been removed, and the new manifest is not added.
                foreach (var module in manifest.Modules)
                {
                    var file = strategy.InstallModule(package, module, root);
                    if (file == null || !file.Exists)
                    {
                        return string.IsNullOrEmpty(strategy.ErrorMessage) ? string.Format(CultureInfo.InvariantCulture, "The module {0} cannot be installed.", module.Name) : strategy.ErrorMessage;
                    }

                    size += file.Length;
                }

                // The installation time is taken in local time.
                manifest.SetInstallationInfo(DateTime.Now, installationSource, size);
                // An id string "abc" with version "1.2" gives "abc_1.2.lpk". PreparePackageExport
                // falls back to the same pattern when the dictionary knows no file for a package.
                var storedName = string.Format(CultureInfo.InvariantCulture, "{0}_{1}.lpk", manifest.IdString, manifest.Version);
                try
                {
                    PackageRepository.AddPackage(dictionary, package, storedName);
                }
                catch (InvalidOperationException)
                {
                    // A package read for an import is opened read-only and cannot be saved: its
                    // modules are stored in a writable copy with the same manifest.
                    var tempDirectory = new DirectoryInfo(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N")));
                    // The copy's module files are exported into this folder. It is deleted in
                    // finally whether AddPackage succeeds or throws.
                    tempDirectory.Create();
                    try
                    {
                        PackageRepository.AddPackage(dictionary, CreateWritableCopy(package, tempDirectory), storedName);
                    }
                    finally
                    {
                        tempDirectory.Delete(true);
                    }
                }
            }

            // Raised outside the lock, so handlers that call back into the repository do not run
            // while syncRoot is held. It is not raised on any early return.
            InstalledPackagesChanged?.Invoke(this, EventArgs.Empty);
            return null;
        }

        public void RemovePackages(IEnumerable<PackageManifest> packages)
        {
            lock (this.syncRoot)
            {
                var dictionary = InstalledPackagesDictionary;
                // ToList takes a snapshot of the input first, so an enumeration over the
                // dictionary itself is not changed while it is being read. Packages that are not
                // installed are skipped, yet the dictionary is written and the event is raised
                // even when nothing was removed.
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
            // A manifest that is not installed is used as given, so the strategy can still work
            // out where its module would lie. The result is null when the manifest has no such
            // module or no strategy handles its content.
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
            // If the strategy reports no installed package but the dictionary holds the same
            // version, the state is marked installed with that entry. A different installed
            // version leaves the state as the strategy gave it.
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
            // Without a strategy the manifest's own package name is shown.
            return strategy != null ? strategy.GetDisplayName(packageManifest) : packageManifest.PackageName.Text;
        }

        /// <summary>
        /// Installs as the two-argument form does. The dictionary file is written by every
        /// install (the package repository writes it when it adds the package), so
        /// updatePackageDictionaryFile asks for nothing more.
        /// </summary>
        public string InstallPackage(FileInfo packageFile, bool updatePackageDictionaryFile, string installationSource)
        {
            // updatePackageDictionaryFile is ignored here and in the LPK overload.
            return InstallPackage(packageFile, installationSource);
        }

        public string InstallPackage(LPK package, bool updatePackageDictionaryFile, string installationSource)
        {
            return InstallPackage(package, installationSource);
        }

        /// <summary>
        /// Removes the packages one by one on a worker thread, reporting the share removed.
        /// </summary>
        public System.Threading.Tasks.Task RemovePackagesAsync(IEnumerable<PackageManifest> packages, IProgress<ProgressBase> progress)
        {
            // The list is copied before the task starts. For 4 packages the reports are 0, 25, 50
            // and 75, each made before that package is removed, and then 100. An empty list
            // reports only 100, and the division never runs. Each RemovePackages call locks,
            // writes the dictionary and raises the change event on its own.
            var list = packages.ToList();
            return System.Threading.Tasks.Task.Run(() =>
            {
                for (int i = 0; i < list.Count; i++)
                {
                    progress?.Report(new ProgressValue(i * 100 / list.Count, list[i].PackageName?.Text));
                    RemovePackages(new[] { list[i] });
                }

                progress?.Report(new ProgressValue(100));
            });
        }

        /// <summary>
        /// Lists the installed packages with the file each is exported to in the destination: the
        /// stored package file's name, or the package name with .mdxf for motor data exchange.
        /// </summary>
        public IPackageExportList PreparePackageExport(PackageDictionary dictionary, IEnumerable<PackageManifest> packages, DirectoryInfo destination, ExportFormat exportFormat)
        {
            var exportList = new PackageExportList { ExportFormat = exportFormat };
            foreach (var package in packages)
            {
                // A manifest that is not installed is exported under its own name and id.
                var installed = dictionary.GetPackage(package) ?? package;
                string fileName = exportFormat == ExportFormat.MotorDataExchange
                    ? installed.PackageName.Text + ".mdxf"
                    : dictionary.GetPackageFileInfo(installed)?.Name ?? string.Format(CultureInfo.InvariantCulture, "{0}_{1}.lpk", installed.IdString, installed.Version);
                exportList.Add(installed, new FileInfo(Path.Combine(destination.FullName, fileName)));
            }

            return exportList;
        }

        /// <summary>
        /// Writes the stored package file of an installed package to the export file.
        /// </summary>
        public void ExportPackage(PackageManifest packageManifest, FileInfo packageFile, PackageDictionaryView dictionaryView)
        {
            // Only packages recorded in the installed dictionary have a stored file;
            // dictionaryView is not used.
            var storedFile = PackageRepository.GetPackageFile(InstalledPackagesDictionary, packageManifest);
            if (storedFile == null)
            {
                throw new PackageManagementException(packageManifest.Id, string.Format(CultureInfo.InvariantCulture, "The package file of {0} is not in the repository.", packageManifest.PackageName.Text));
            }

            packageFile.Directory?.Create();
            // The export file is overwritten if it exists. Refresh updates packageFile so that it
            // reports the new file's existence and length.
            storedFile.CopyTo(packageFile.FullName, true);
            packageFile.Refresh();
        }

        /// <summary>
        /// Writes the motor description of an installed motor package (its first module, a device
        /// description package) as a motor data exchange file.
        /// </summary>
        public void ExportMotorDataExchangeFile(PackageManifest packageManifest, FileInfo packageFile, PackageDictionaryView dictionaryView)
        {
            var installed = InstalledPackagesDictionary.GetPackage(packageManifest) ?? packageManifest;
            // The first module is taken as the device description package. A package without
            // modules, or one whose module file is missing, throws.
            var ldpFile = installed.Modules.Count > 0 ? GetModuleFile(installed, installed.Modules[0].Name) : null;
            if (ldpFile == null || !ldpFile.Exists)
            {
                throw new PackageManagementException(packageManifest.Id, string.Format(CultureInfo.InvariantCulture, "The motor description of {0} is not installed.", packageManifest.PackageName.Text));
            }

            var tempDirectory = new DirectoryInfo(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N")));
            tempDirectory.Create();
            try
            {
                var ldp = new LDP();
                ldp.Open(ldpFile.FullName, FileAccess.Read);
                // Only the first main document is exported as an LXD structure into the temporary
                // folder, then read and converted. The folder is deleted in finally, also when the
                // conversion throws.
                var structure = ldp.ExportLXDFileStructure(ldp.GetMainDocumentNames()[0], tempDirectory.FullName);
                ldp.Close();
                var lxd = new DorsaVo.LXDReader().Read(structure.MainDocumentPath);
                packageFile.Directory?.Create();
                SelleVik.Mdxf.MotorLxd2MdxfConverter.Convert(lxd).Save(packageFile.FullName);
            }
            finally
            {
                tempDirectory.Delete(true);
            }
        }

        /// <summary>
        /// Takes an imported package dictionary view as the repository's view file.
        /// </summary>
        public bool InstallPackageDictionaryView(FileInfo viewFile)
        {
            // Returns false, copying nothing, when the file is missing.
            if (viewFile == null || !viewFile.Exists)
            {
                return false;
            }

            var target = GlobalInstallationFolder.AddFileName(FileNames.DictionaryViewFileName);
            // When the view file already is the target, compared by path ignoring case, it is not
            // copied onto itself.
            if (!string.Equals(viewFile.FullName, target.FullName, StringComparison.OrdinalIgnoreCase))
            {
                viewFile.CopyTo(target.FullName, true);
            }

            return true;
        }

        public void UpdatePackageDictionaryFile()
        {
            lock (this.syncRoot)
            {
                // Writes the cached dictionary as it is in memory.
                PackageRepository.WriteDictionary(InstalledPackagesDictionary, GlobalInstallationFolder);
            }
        }

        /// <summary>
        /// Reads the package files of a folder on a worker thread and hands the result to
        /// onCompleteAction.
        /// </summary>
        public void StartPrepareImport(DirectoryInfo importDirectory, bool includeSubFolders, Action<IPrepareImportResult> onCompleteAction)
        {
            StartPrepareImport(new ImportPreparer(importDirectory, includeSubFolders, onCompleteAction));
        }

        /// <summary>
        /// Reads the packages of a packages archive, unpacked into temporaryDirectory, on a worker
        /// thread and hands the result to onCompleteAction.
        /// </summary>
        public void StartPrepareImport(FileInfo packagesZipFileInfo, DirectoryInfo temporaryDirectory, Action<IPrepareImportResult> onCompleteAction)
        {
            StartPrepareImport(new PackagesZipImportPreparer(packagesZipFileInfo, temporaryDirectory, onCompleteAction));
        }

        public void CancelPrepareImport()
        {
            this.importPreparer?.Cancel();
        }

        private void StartPrepareImport(ImportPreparerBase preparer)
        {
            // The preparer started before is replaced, not cancelled, so CancelPrepareImport can
            // no longer reach it. DoPrepare runs on the thread pool.
            this.importPreparer = preparer;
            System.Threading.Tasks.Task.Run(() => preparer.DoPrepare());
        }

        private static LPK CreateWritableCopy(LPK package, DirectoryInfo tempDirectory)
        {
            // The copy shares the manifest. Each module is exported into tempDirectory and added
            // under its name and version, and ToList takes a snapshot of the module list first.
            var copy = new LPK(package.PackageManifest);
            foreach (var module in package.Modules.ToList())
            {
                copy.AddModule(package.ExportModuleFile(module, tempDirectory), module.Name, module.Version);
            }

            return copy;
        }

        /// <summary>
        /// Removes the modules and the stored package file of an installed package and takes it
        /// out of the dictionary, which is written again.
        /// </summary>
        private void RemoveInstalledPackage(PackageDictionary dictionary, PackageManifest installed)
        {
            var root = GlobalInstallationFolder;
            var strategy = PackageStrategyManager.GetStrategy(installed);
            // Without a strategy the module files stay where they are, while the stored file and
            // the dictionary entry are still removed.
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
                // The read-only attribute is cleared first, because deleting a read-only file
                // through FileInfo.Delete throws.
                packageFile.Attributes = FileAttributes.Normal;
                packageFile.Delete();
            }

            dictionary.Remove(installed);
            // Written after each removal, so RemovePackages writes the file once per removed
            // package and once more at the end.
            PackageRepository.WriteDictionary(dictionary, root);
        }
    }
}
